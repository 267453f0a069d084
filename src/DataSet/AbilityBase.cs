namespace DataSet
{
    public class AbilityBase
    {
    }
}
