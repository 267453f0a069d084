namespace FunctionSets
{
    public class StatusData
    {
    }
}
