namespace DataSet
{
    public class UnitScriptDataSet
    {
    }

    public class LDUnitScriptDataSet
    {
    }
}
