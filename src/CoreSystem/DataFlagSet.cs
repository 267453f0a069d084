namespace CoreSystem
{
    public class DataFlagSet
    {
    }
}
