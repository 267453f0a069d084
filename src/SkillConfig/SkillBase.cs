namespace SkillConfig
{
    public class SkillBase
    {
    }
}
