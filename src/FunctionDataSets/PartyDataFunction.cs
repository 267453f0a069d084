namespace FunctionDataSets
{
    public class PartyDataFunction : FunctionDataSetBase
    {
    }
}
