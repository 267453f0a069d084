namespace FunctionSets
{
    public class StatusSkillData
    {
    }
}
