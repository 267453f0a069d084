using System.Collections.Generic;
using DataSet;
using FunctionDataSets;

namespace SkillConfig.Effect
{
    /// <summary>An effect slot of an action's command, run once on every target of the slot.</summary>
    public abstract class CommandEffect : SkillBase
    {
        protected BattleSkillWork.BTLCommand com;
        protected int effIndex;

        protected CommandEffect(BattleSkillWork.BTLCommand com, int effIndex)
        {
            this.com = com;
            this.effIndex = effIndex;
        }

        public override void execCalac()
        {
            if (!execActive) { return; }
            BattleCalcFunction bcf = FunctionDataSet.Instance.battleCalcF;
            List<BattleSkillWork.BTLDefData> lst = com.defDataList[effIndex].defData;
            for (int j = 0; j < lst.Count; j++)
            {
                BattleSkillWork.BTLDefData bd = lst[j];
                if (bd.def == null && bd.tarParty != null)
                {
                    // A whole side is reached through its first living member.
                    List<DivisionData> members = bcf.GetBattleMember(bd.tarParty, true);
                    bd.def = members.Count > 0 ? members[0] : null;
                }
                if (bd.def != null) { ExecTarget(bcf, bd, j); }
            }
        }

        /// <summary>The effect on bd, target j of the slot.</summary>
        protected abstract void ExecTarget(BattleCalcFunction bcf, BattleSkillWork.BTLDefData bd, int j);
    }
}
