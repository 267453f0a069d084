namespace SkillConfig
{
    public class SkillDataControl
    {
    }
}
