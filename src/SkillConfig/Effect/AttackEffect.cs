using System.Collections.Generic;
using DataSet;
using DataSetDefine;
using FunctionDataSets;

namespace SkillConfig.Effect
{
    /// <summary>
    /// SA001 attack: for every target of its effect slot it rolls hit, critical, block and
    /// resist and fills the damage, the extra damage per attribute, the follow-up damage and the
    /// counter. A target an invincibility or guard negated takes nothing.
    /// </summary>
    public class AttackEffect : CommandEffect
    {
        public AttackEffect(BattleSkillWork.BTLCommand com, int effIndex) : base(com, effIndex)
        {
        }

        protected override void ExecTarget(BattleCalcFunction bcf, BattleSkillWork.BTLDefData bd, int j)
        {
            bcf.AddExecId(bd, id);
            if (bd.CHECKDELNegateSkill) { return; }
            if (!bcf.CheckHit(com, effIndex, j))
            {
                bd.checkMiss[0] = 1;
                return;
            }
            bd.ListCri[0] = bcf.CheckCR(com, effIndex, j);
            bd.ListBlo[0] = bcf.CheckBlock(com, effIndex, j);
            bd.ListRes[0] = bcf.CheckRegistry(com, effIndex, j);
            bcf.CalcDamageAtk(com, effIndex, j);
            bcf.CalcDamageDef(com, effIndex, j);
            List<int> dam = bcf.CalcDamage(com, effIndex, j, true, 0, 1);
            bd.damageHP[0] = dam[(int)BattleParam.RetDefDamage.DAMAGE];
            // The second slot is the MP the hit takes (insulate and drain).
            bd.damageMP[0] = dam[(int)BattleParam.RetDefDamage.RECOVERY_HP];
            bd.damageSub[0] = bcf.ExtraDamageSE(com, effIndex, j, bd.damageHP[0]);
            bd.damageAdd[0] = bcf.ProcAddDamage(com.pdatk, com.atk, bd.damageHP[0]);
            com.hits++;
            if (!com.hitMembers.Contains(bd.def.legion)) { com.hitMembers.Add(bd.def.legion); }
            if (!com.divSA001.Contains(bd.def)) { com.divSA001.Add(bd.def); }
            if (bd.tarParty != null && !com.parSA001.Contains(bd.tarParty)) { com.parSA001.Add(bd.tarParty); }
            bd.damageCounter.Add(bcf.ProcCounter(com.pdatk, com.pddef, com.atk, bd.def));
        }
    }
}
