namespace FunctionDataSets
{
    public class UnitDataFunction : FunctionDataSetBase
    {
    }
}
