namespace FunctionDataSets
{
    public class ItemDataFunction : FunctionDataSetBase
    {
    }
}
