namespace DataSet
{
    public class DropItem
    {
    }
}
