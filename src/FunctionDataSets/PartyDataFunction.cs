using System.Collections.Generic;
using DataSet;

namespace FunctionDataSets
{
    /// <summary>
    /// The parties: division slots (rows of five, the first row fights), HP/MP upkeep, the special
    /// gauge an action adds and the after-battle upkeep.
    /// </summary>
    public class PartyDataFunction : FunctionDataSetBase
    {
        // Special gauge (per mille of one stock) for acting, for each hit dealt and, on the side
        // acted on, for each member hit.
        private const int GAUGE_ACTION = 100;
        private const int GAUGE_HIT = 50;
        private const int GAUGE_DEFEND = 50;

        /// <summary>
        /// Puts a division in the first empty party slot from slot on (nothing when it is already
        /// in the party or no slot is free); its character counts as joined. The last argument is
        /// -1 at every call and unused.
        /// </summary>
        public void SetPartyData(PartyData pd, int slot, DivisionData dd, int x)
        {
            if (pd.division.Contains(dd))
            {
                return;
            }
            for (int k = slot; k < pd.division.Count; k++)
            {
                if (pd.division[k] == null || pd.division[k].index == DataSetDef.NONINDEX)
                {
                    SetSlot(pd, k, dd);
                    UnitData ud = dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION];
                    ud.release = 1;
                    if (ud.standby == -1)
                    {
                        ud.standby = 0;
                    }
                    return;
                }
            }
            UnityEngine.Debug.Log("SetPartyData: no free slot from " + slot + " for " + dd.unique);
        }

        /// <summary>
        /// Swaps player party slots a and b; a slot past the party leaves both as they are.
        /// </summary>
        public void SetPartyData(int a, int b)
        {
            PartyData pd = _user.partys.player;
            if (a < 0 || b < 0 || a >= pd.division.Count || b >= pd.division.Count)
            {
                return;
            }
            DivisionData da = pd.division[a];
            SetSlot(pd, a, pd.division[b]);
            SetSlot(pd, b, da);
        }

        /// <summary>
        /// Takes a division out of the party; its character stays joined.
        /// </summary>
        public void RemovePartyData(PartyData pd, DivisionData dd)
        {
            int k = pd.division.IndexOf(dd);
            if (k > DataSetDef.NONINDEX)
            {
                pd.division[k] = null;
                dd.legion = DataSetDef.NONINDEX;
            }
        }

        /// <summary>
        /// Exchanges the crests and equipment (slots 1-5 of every page) of player divisions a and b;
        /// each keeps its character. Both are then recalculated.
        /// </summary>
        public void ExchangeDivs(int a, int b)
        {
            DivisionData da = _user.divisions.player[a];
            DivisionData db = _user.divisions.player[b];
            for (int page = 0; page < DataSetDef.DIVISIONDATA_DIVSSET; page++)
            {
                for (int pos = DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
                {
                    int ua = da.divs[page][pos];
                    _user.divisions.SetDivs(DOMINION.PLAYER, page, a, pos, db.divs[page][pos]);
                    _user.divisions.SetDivs(DOMINION.PLAYER, page, b, pos, ua);
                }
            }
            bool before = _user.mapData.mapstate < MapData.MapState.StWait;
            _funcDS.calcStatusF.CalcStatusBase(da, before);
            _funcDS.calcStatusF.CalcStatusBase(db, before);
        }

        /// <summary>
        /// Fills HP and MP of every player division.
        /// </summary>
        public void InitHPMP()
        {
            foreach (DivisionData dd in _user.divisions.player)
            {
                dd.hp.now = dd.hp.max;
                dd.mp.now = dd.mp.max;
            }
        }

        /// <summary>
        /// Starts the HP/MP gauges of the party afresh: full, no barrier, no backup.
        /// </summary>
        public void InitHPMPGauge()
        {
            foreach (DivisionData dd in PartyDivisions())
            {
                dd.hp.ClearBack();
                dd.mp.ClearBack();
                dd.hp.InitBarrier();
                dd.hp.now = dd.hp.max;
                dd.mp.now = dd.mp.max;
            }
        }

        public void FullHPMP(bool flgHP, bool flgMP)
        {
            foreach (DivisionData dd in PartyDivisions())
            {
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

        /// <summary>
        /// Takes the given fraction of max HP and MP (0.1 = a tenth) from every party division, not
        /// below 0.
        /// </summary>
        public void SubPerHPMP(double subHP, double subMP)
        {
            foreach (DivisionData dd in PartyDivisions())
            {
                dd.hp.Heal(-(int)(dd.hp.max * subHP));
                dd.mp.Heal(-(int)(dd.mp.max * subMP));
            }
        }

        /// <summary>
        /// Average level of the party's characters (only the battle members with flgMember); 0
        /// for none.
        /// </summary>
        public int GetLevelAverage(PartyData pd, bool flgMember)
        {
            int end = flgMember ? DataSetDef.PARTYDATA_BATTLEMEMBER : pd.division.Count;
            int total = 0;
            int cnt = 0;
            for (int i = 0; i < end && i < pd.division.Count; i++)
            {
                if (pd.division[i] != null && pd.division[i].index > DataSetDef.NONINDEX)
                {
                    total += pd.division[i].units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION].LEVEL;
                    cnt++;
                }
            }
            return cnt == 0 ? 0 : total / cnt;
        }

        /// <summary>
        /// Special gauge an action adds (per mille): [0] the acting side for acting, [1] for the
        /// hits dealt (the caller routes it by target), [2] the side acted on for each member hit.
        /// </summary>
        public List<int> CalcAddGauge(PartyData pdatk, DivisionData atk, ActiveSkillData asd, int hits, List<int> hitMembers)
        {
            List<int> ret = DataSetDef.SetInitialize<int>(3, 0);
            ret[0] = GAUGE_ACTION;
            ret[1] = GAUGE_HIT * hits;
            ret[2] = GAUGE_DEFEND * (hitMembers == null ? 0 : hitMembers.Count);
            return ret;
        }

        /// <summary>
        /// Battle start for every division of the parties: the active skills of its skill source
        /// (the equipment of a player division that has one, else the lead) need no charging and
        /// cost their plain MP. A recast left from the last battle runs on.
        /// </summary>
        public void ActiveSkillBattleStart(PartyData[] parties)
        {
            foreach (PartyData pd in parties)
            {
                if (pd == null)
                {
                    continue;
                }
                foreach (DivisionData dd in pd.division)
                {
                    if (dd == null || dd.index <= DataSetDef.NONINDEX)
                    {
                        continue;
                    }
                    UnitData ud = dd.PLAYER && dd.CheckUnits(DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP) ? dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP] : dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION];
                    foreach (int k in ud.activeIndex)
                    {
                        if (k > DataSetDef.NONINDEX)
                        {
                            ActiveSkillData asd = _user.activeSkill.skills[k];
                            asd.charge = 0;
                            asd.mpRate = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One more battle fought for each crest set in the battle members: 1 experience each
        /// (once per crest), then its stats and its division's.
        /// </summary>
        public void AddExpSoushin(PartyData pd)
        {
            List<UnitData> done = new List<UnitData>();
            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER && i < pd.division.Count; i++)
            {
                DivisionData dd = pd.division[i];
                if (dd == null || dd.index <= DataSetDef.NONINDEX)
                {
                    continue;
                }
                foreach (UnitData ud in _funcDS.divisionDataF.GetCrest(dd))
                {
                    if (!done.Contains(ud))
                    {
                        ud.levelData.exp += 1;
                        done.Add(ud);
                    }
                }
                _funcDS.calcStatusF.CalcStatusBase(dd, false, true);
            }
        }

        // The occupied slots of the player's party.
        private List<DivisionData> PartyDivisions()
        {
            return _user.partys.player.division.FindAll(a => a != null && a.index > DataSetDef.NONINDEX);
        }

        private void SetSlot(PartyData pd, int k, DivisionData dd)
        {
            pd.division[k] = dd;
            if (dd != null)
            {
                dd.legion = k;
                dd.partyIndex = pd.index;
            }
        }
    }
}
