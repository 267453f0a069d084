using System.Collections.Generic;
using DataSet;

namespace FunctionDataSets
{
    public class CalcStatusFunction : FunctionDataSetBase
    {
        public void CalcStatusBase(DivisionData dd, bool recalc, bool flg = false)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// [pow, def, tec, mnd, hpMax, mpMax, hpNow, mpNow], the order BattleExec and
        /// SkillEffectInformation read.
        /// </summary>
        public List<int> GetStatus(DivisionData dd)
        {
            List<int> status = new List<int>();
            status.Add(dd.status.pow);
            status.Add(dd.status.def);
            status.Add(dd.status.tec);
            status.Add(dd.status.mnd);
            status.Add(dd.hp.max);
            status.Add(dd.mp.max);
            status.Add(dd.hp.now);
            status.Add(dd.mp.now);

            return status;
        }

        public int GetExp(int level)
        {
            throw new System.NotImplementedException();
        }

        public void RefreshStatusBattle(DivisionData dd)
        {
            throw new System.NotImplementedException();
        }

        public void CalcStatusBattle2(DivisionData dd)
        {
            throw new System.NotImplementedException();
        }

        public void CalcPartyStatus(List<PartyData> pds, bool a, bool b, bool c, bool d)
        {
            throw new System.NotImplementedException();
        }
    }
}
