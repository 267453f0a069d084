namespace DataSet
{
    public class UnitDataControl
    {
    }
}
