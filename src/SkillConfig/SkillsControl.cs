namespace SkillConfig
{
    public class SkillsControl
    {
    }
}
