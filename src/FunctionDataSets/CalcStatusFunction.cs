using System.Collections.Generic;
using DataSet;

namespace FunctionDataSets
{
    /// <summary>
    /// A division's stats: the sum of the base stats (statusList[0]) of the units in its slots,
    /// in battle scaled by the lead's status rates. Its attributes and resistances are those of
    /// its units' master rows added up.
    /// </summary>
    public class CalcStatusFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Sets status, the HP/MP maxima, attribute and resist from the units. recalc (before a
        /// match) fills HP and MP; otherwise they are only kept within the new maxima. flgUnits
        /// first recomputes each unit's base stats from its level.
        /// </summary>
        public void CalcStatusBase(DivisionData dd, bool recalc, bool flgUnits = false)
        {
            if (flgUnits)
            {
                foreach (UnitData ud in dd.units)
                {
                    if (ud != null && ud.index > DataSetDef.NONINDEX)
                    {
                        ud.SetStatusList();
                    }
                }
            }

            AbilityBase sum = SumStatus(dd);
            dd.status.pow = sum.pow;
            dd.status.def = sum.def;
            dd.status.tec = sum.tec;
            dd.status.mnd = sum.mnd;
            dd.hp.max = sum.hp;
            dd.mp.max = sum.mp;

            SetNow(dd.hp, recalc);
            SetNow(dd.mp, recalc);

            DataSetDef.SetList2Val(dd.attribute, dd.attribute.Count, 0, DataSetDef.ENUM_SETPOWVAL.代入);
            DataSetDef.SetList2Val(dd.resist, dd.resist.Count, 0, DataSetDef.ENUM_SETPOWVAL.代入);
            for (int pos = 0; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                if (dd.CheckUnits(pos))
                {
                    DataSetDef.SetList2List(dd.attribute, dd.units[pos].unitDatas.attribute, DataSetDef.ENUM_SETPOWVAL.加算);
                    DataSetDef.SetList2List(dd.resist, dd.units[pos].unitDatas.resist, DataSetDef.ENUM_SETPOWVAL.加算);
                }
            }
        }

        /// <summary>
        /// [pow, def, tec, mnd, hpMax, mpMax, hpNow, mpNow], the order BattleExec and
        /// SkillEffectInformation read.
        /// </summary>
        public List<int> GetStatus(DivisionData dd)
        {
            return new List<int> { dd.status.pow, dd.status.def, dd.status.tec, dd.status.mnd, dd.hp.max, dd.mp.max, dd.hp.now, dd.mp.now };
        }

        /// <summary>
        /// Total experience needed to reach level (the exp table).
        /// </summary>
        public int GetExp(int level)
        {
            return ExpDataSet.GetExp(level);
        }

        /// <summary>
        /// Battle stats: the base sum times the lead's status rates. A rate is 1000 (per mille) plus
        /// the coefficients the skills left in statusCoeff and statusCoeffAC, within
        /// MIN_STATUS_CORRE..MAX_STATUS_CORRE; it is kept in work.statusRate for the status panel.
        /// </summary>
        public void RefreshStatusBattle(DivisionData dd)
        {
            AbilityBase sum = SumStatus(dd);
            BattleSkillWork work = dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION].work;

            work.statusRate.pow = Rate(work.statusCoeff.pow + work.statusCoeffAC.pow);
            work.statusRate.def = Rate(work.statusCoeff.def + work.statusCoeffAC.def);
            work.statusRate.tec = Rate(work.statusCoeff.tec + work.statusCoeffAC.tec);
            work.statusRate.mnd = Rate(work.statusCoeff.mnd + work.statusCoeffAC.mnd);

            dd.status.pow = sum.pow * work.statusRate.pow / DataSetDef.RATE1000;
            dd.status.def = sum.def * work.statusRate.def / DataSetDef.RATE1000;
            dd.status.tec = sum.tec * work.statusRate.tec / DataSetDef.RATE1000;
            dd.status.mnd = sum.mnd * work.statusRate.mnd / DataSetDef.RATE1000;
        }

        /// <summary>
        /// After a death cleared the lead's work: the battle stats from the coefficients left.
        /// </summary>
        public void CalcStatusBattle2(DivisionData dd)
        {
            RefreshStatusBattle(dd);
        }

        /// <summary>
        /// Recalculates the divisions of each party (only the battle members with flgMember):
        /// battle stats with flgBattle, else the base stats; flgHP and flgMP fill HP and MP.
        /// </summary>
        public void CalcPartyStatus(List<PartyData> pds, bool flgBattle, bool flgHP, bool flgMP, bool flgMember)
        {
            foreach (PartyData pd in pds)
            {
                if (pd == null)
                {
                    continue;
                }
                int end = flgMember ? DataSetDef.PARTYDATA_BATTLEMEMBER : pd.division.Count;
                for (int i = 0; i < end && i < pd.division.Count; i++)
                {
                    DivisionData dd = pd.division[i];
                    if (dd == null || dd.index <= DataSetDef.NONINDEX)
                    {
                        continue;
                    }
                    if (flgBattle)
                    {
                        RefreshStatusBattle(dd);
                    }
                    else
                    {
                        CalcStatusBase(dd, false);
                    }
                    if (flgHP)
                    {
                        dd.hp.now = dd.hp.max;
                    }
                    if (flgMP)
                    {
                        dd.mp.now = dd.mp.max;
                    }
                }
            }
        }

        // The base stats of every occupied slot added up.
        private AbilityBase SumStatus(DivisionData dd)
        {
            AbilityBase sum = new AbilityBase();
            for (int pos = 0; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                if (!dd.CheckUnits(pos))
                {
                    continue;
                }
                AbilityBase st = dd.units[pos].statusList[0];
                sum.hp += st.hp;
                sum.mp += st.mp;
                sum.pow += st.pow;
                sum.def += st.def;
                sum.tec += st.tec;
                sum.mnd += st.mnd;
            }
            return sum;
        }

        private void SetNow(GaugeData g, bool full)
        {
            if (full || g.now > g.max)
            {
                g.now = g.max;
            }
        }

        private int Rate(int coeff)
        {
            int rate = DataSetDef.RATE1000 + coeff;
            return rate < ExtraConstants.MIN_STATUS_CORRE ? ExtraConstants.MIN_STATUS_CORRE : rate > ExtraConstants.MAX_STATUS_CORRE ? ExtraConstants.MAX_STATUS_CORRE : rate;
        }
    }
}
