using DataSet;
using FunctionDataSets;

namespace SkillConfig.Effect
{
    /// <summary>
    /// Recovery (SB001 heal, SB002 revive, SB003 MP): its power goes into the target's
    /// modifier list, which the recovery rule reads; the amount is stored as negative damage.
    /// </summary>
    public class RecoveryEffect : CommandEffect
    {
        public RecoveryEffect(BattleSkillWork.BTLCommand com, int effIndex) : base(com, effIndex)
        {
        }

        protected override void ExecTarget(BattleCalcFunction bcf, BattleSkillWork.BTLDefData bd, int j)
        {
            bool flgMp = id == "SB003";
            BattleSkillWork work = bd.def.units[0].work;
            work.ClearSelect(id);
            Apply(bd.def, work);
            int val = bcf.CalcRecovery(com, effIndex, j, flgMp, false);
            if (flgMp) { bd.damageMP[0] = -val; }
            else { bd.damageHP[0] = -val; }
        }
    }
}
