namespace DataSet
{
    public class DivisionDataControl
    {
    }
}
