using System.Collections.Generic;
using DataSet;
using FunctionDataSets;

namespace SkillConfig.Effect
{
    /// <summary>
    /// Recovery (SB001 heal, SB002 revive, SB003 MP): its power goes into the target's
    /// modifier list, which the recovery rule reads; the amount is stored as negative damage.
    /// </summary>
    public class RecoveryEffect : SkillBase
    {
        private BattleSkillWork.BTLCommand com;
        private int effIndex;

        public RecoveryEffect(BattleSkillWork.BTLCommand com, int effIndex)
        {
            this.com = com;
            this.effIndex = effIndex;
        }

        public override void execCalac()
        {
            if (!execActive) { return; }
            BattleCalcFunction bcf = FunctionDataSet.Instance.battleCalcF;
            bool flgMp = id == "SB003";
            List<BattleSkillWork.BTLDefData> lst = com.defDataList[effIndex].defData;
            for (int j = 0; j < lst.Count; j++)
            {
                BattleSkillWork.BTLDefData bd = lst[j];
                if (bd.def == null && bd.tarParty != null)
                {
                    List<DivisionData> members = bcf.GetBattleMember(bd.tarParty, true);
                    bd.def = members.Count > 0 ? members[0] : null;
                }
                if (bd.def == null) { continue; }
                BattleSkillWork work = bd.def.units[0].work;
                work.ClearSelect(id);
                Apply(bd.def, work);
                int val = bcf.CalcRecovery(com, effIndex, j, flgMp, false);
                if (flgMp) { bd.damageMP[0] = -val; }
                else { bd.damageHP[0] = -val; }
            }
        }
    }
}
