namespace DataSet
{
    public class PartyData
    {
    }
}
