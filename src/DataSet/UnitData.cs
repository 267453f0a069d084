namespace DataSet
{
    public class UnitData
    {
    }
}
