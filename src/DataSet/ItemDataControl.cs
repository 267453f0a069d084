namespace DataSet
{
    public class ItemDataControl
    {
    }
}
