namespace CoreSystem
{
    public class SystemDataSet
    {
    }
}
