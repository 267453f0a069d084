namespace DataSet
{
    public class SkillInformationDataSet
    {
    }

    public class LDSkillInformationDataSet
    {
    }
}
