namespace DataSet
{
    public class ItemData
    {
    }
}
