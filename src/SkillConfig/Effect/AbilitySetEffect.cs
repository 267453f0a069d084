using DataSet;

namespace SkillConfig.Effect
{
    /// <summary>SA modifiers of an active skill: they strengthen the unit using the skill.</summary>
    public class AbilitySetEffect : SkillBase
    {
        public override void execCalac()
        {
            if (execActive && from != null)
            {
                Apply(from.DIVISION, from.work);
            }
        }
    }
}
