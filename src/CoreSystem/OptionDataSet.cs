namespace CoreSystem
{
    public class OptionDataSet
    {
    }
}
