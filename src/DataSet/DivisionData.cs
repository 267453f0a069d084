namespace DataSet
{
    public class DivisionData
    {
    }
}
