using System;
using System.Collections.Generic;
using DataSet;

namespace SkillConfig
{
    /// <summary>
    /// One skill on a unit, a division lead, a party or an active skill's ability set. Applied
    /// (execCalac) it adds its power and second value into the modifier list of its id on the
    /// works it stands on. Turns left (count) and uses left (useCount) are kept per division,
    /// since a companion unit can serve in several divisions.
    /// </summary>
    public class SkillBase
    {
        [Flags]
        public enum SkillTiming
        {
            計算 = 1,
            戦闘開始直後 = 2,
            ターン開始時 = 4,
            攻撃直後 = 8,
        }

        public enum SkillMode
        {
            Status,
            Enhance,
            Abnormal,
        }

        public enum SkillHierarchy
        {
            Passive0, Passive1, Passive2, Passive3, Passive4, Passive5, Passive6, Passive7, Passive8, Passive9,
            Active0, Active1, Active2, Active3, Active4,
            Last,
        }

        /// <summary>Most turns a timed skill can have; a count above it never runs down.</summary>
        public const int MAXCOUNT = 99;

        public string id;
        public string name;
        public SkillTiming timing;
        public SkillMode mode;
        public SkillHierarchy hierarchy;
        public bool execActive = true;
        public int power;
        public int value;
        public int countIndex = DataSetDef.NONINDEX;

        /// <summary>Turns the skill lasts when (re)applied.</summary>
        public int turn;

        // Counters per division key: [0] count, [1] useCount, [2] 1 once counted down this turn.
        private Dictionary<int, int[]> counter = new Dictionary<int, int[]>();

        protected UnitData from;
        protected List<UnitData> toUnits;
        protected List<DivisionData> toDivs;
        protected List<PartyData> toParties;

        public SkillBase()
        {
            counter.Add(DataSetDef.NONINDEX, new int[3]);
        }

        /// <summary>Sets who provides the skill and what it stands on.</summary>
        public void SetTarget(UnitData fromUnit, List<UnitData> units, List<DivisionData> divs, List<PartyData> parties)
        {
            from = fromUnit;
            toUnits = units;
            toDivs = divs;
            toParties = parties;
        }

        public int count
        {
            get { return Slot()[0]; }
            set { Slot()[0] = value; }
        }

        public int useCount
        {
            get { return Slot()[1]; }
            set { Slot()[1] = value; }
        }

        private int[] Slot()
        {
            int[] s;
            if (!counter.TryGetValue(countIndex, out s))
            {
                // A division seen for the first time starts from the skill's own counters.
                s = (int[])counter[DataSetDef.NONINDEX].Clone();
                s[2] = 0;
                counter.Add(countIndex, s);
            }
            return s;
        }

        /// <summary>Points count and useCount at the counters of dd (the skill's own with null).</summary>
        public void SetCountUseCountIndex(DivisionData dd)
        {
            countIndex = dd == null ? DataSetDef.NONINDEX : dd.dominion == DOMINION.PLAYER ? dd.index : 10000 + dd.partyIndex * 100 + dd.index;
        }

        public bool CheckUseCount()
        {
            return useCount > 0;
        }

        public void SetCount(int count, UnitData ud = null, bool flgPlayer = true)
        {
            if (ud != null)
            {
                if (flgPlayer) { SetCountUseCountIndex(ud.DIVISION); }
                else { countIndex = DataSetDef.NONINDEX; }
            }
            this.count = count;
        }

        /// <summary>Starts the turns left from the skill's duration.</summary>
        public void SetCountProc()
        {
            count = turn;
        }

        /// <summary>Ends the skill for good: it no longer counts as active.</summary>
        public void LockExecActive()
        {
            execActive = false;
        }

        public void ClearFlgCountDec()
        {
            foreach (int[] s in counter.Values) { s[2] = 0; }
        }

        /// <summary>Counts one turn down (once per turn for each division); true when it ran out.</summary>
        public bool DecCount(DivisionData dd)
        {
            if (count > MAXCOUNT) { return false; }
            if (dd != null)
            {
                SetCountUseCountIndex(dd);
                if (Slot()[2] == 1) { return count <= 0; }
                Slot()[2] = 1;
            }
            count--;
            return count <= 0;
        }

        /// <summary>The unit that provides the skill.</summary>
        public UnitData CheckFrom()
        {
            return from;
        }

        /// <summary>Applies the skill to what it stands on.</summary>
        public virtual void execCalac()
        {
            Exec(null);
        }

        /// <summary>Applies the skill to the given units, or to what it stands on when null.</summary>
        public void Exec(List<UnitData> units)
        {
            if (!execActive) { return; }
            if (units == null && toUnits != null && toUnits.Count > 0) { units = toUnits; }
            if (units != null)
            {
                foreach (UnitData u in units) { if (u != null) { Apply(u.DIVISION, u.work); } }
            }
            else if (toDivs != null && toDivs.Count > 0)
            {
                foreach (DivisionData d in toDivs) { if (d != null) { Apply(d, d.units[0].work); } }
            }
            else if (toParties != null)
            {
                foreach (PartyData p in toParties) { if (p != null) { Apply(null, p.work); } }
            }
        }

        /// <summary>Adds power and the second value into this id's modifier list of work.</summary>
        protected virtual void Apply(DivisionData dd, BattleSkillWork work)
        {
            List<int> calc = work.GetCalc(id);
            if (calc != null)
            {
                calc[0] += power;
                calc[1] += value;
            }
        }
    }
}
