namespace DataSet
{
    public class UnitDataSet
    {
    }

    public class LDUnitDataSet
    {
    }
}
