using DataSet;

namespace SkillConfig.Effect
{
    /// <summary>Barrier (SC029, AB013): power per mille of max HP becomes the division's barrier.</summary>
    public class BarrierEffect : SkillBase
    {
        protected override void Apply(DivisionData dd, BattleSkillWork work)
        {
            if (dd == null) { return; }
            dd.hp.barrier = FunctionDataSet.Instance.skillsControlF.CalcBarrierSkillPower(dd.hp.max, power);
            dd.barrierSB = this;
        }
    }
}
