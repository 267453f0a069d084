namespace DataSet
{
    public class ActiveSkillData
    {
    }
}
