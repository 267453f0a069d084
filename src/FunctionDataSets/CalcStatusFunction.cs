namespace FunctionDataSets
{
    public class CalcStatusFunction : FunctionDataSetBase
    {
    }
}
