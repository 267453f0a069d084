namespace FunctionSets
{
    public class ItemsJunctionFunction
    {
    }
}
