namespace SkillConfig.Effect
{
    public class SkillEffect
    {
    }
}
