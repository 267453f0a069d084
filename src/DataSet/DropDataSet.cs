namespace DataSet
{
    public class DropDataSet
    {
    }

    public class LDDropDataSet
    {
    }
}
