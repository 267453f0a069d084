using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// A unit of the save: a character, a crest (companion), an equipment or an enemy. index is
    /// its position in its list; for crests and equipment id is the item id.
    /// </summary>
    public class UnitData
    {
        public int index = DataSetDef.NONINDEX;
        public string id;
        public string unique;
        public int dominion;

        // -1 locked, 0 released, 1 in use, 2 fixed join.
        public int release = -1;
        // -1 not joined, 0 free, 1 set in a deck.
        public int standby = -1;

        public int proficiency;
        public bool favorite;
        public int location = DataSetDef.NONINDEX;
        public LevelData levelData = new LevelData();

        // Index into UserDataSet.Save.activeSkill.skills per active slot; NONINDEX = not learned.
        public List<int> activeIndex = DataSetDef.SetInitialize(DataSetDef.UNITDATASET_ACTIVE, DataSetDef.NONINDEX);

        // [0] the stats at the current level.
        public List<AbilityBase> statusList = new List<AbilityBase> { new AbilityBase() };

        [JsonIgnore]
        public UnitDataSet unitDatas;

        [JsonIgnore]
        public SkillConfig.SkillDataControl skills = new SkillConfig.SkillDataControl();

        [JsonIgnore]
        public BattleSkillWork work = new BattleSkillWork();

        /// <summary>
        /// The division the unit was last set in (for a character, its own division).
        /// </summary>
        [JsonIgnore]
        public DivisionData DIVISION;

        [JsonIgnore]
        public int LEVEL
        {
            get { return levelData.level; }
        }

        /// <summary>
        /// Progress through the current level (0-1).
        /// </summary>
        [JsonIgnore]
        public float EXPLEVE
        {
            get { return levelData.NowExpPer() / (float)DataSetDef.RATE1000; }
        }

        [JsonIgnore]
        public string tribe
        {
            get { return unitDatas.tribe; }
        }

        public void SetStandbyList(int sw)
        {
            standby = sw;
        }

        /// <summary>
        /// Recomputes the base stats for the current level and, when the unit leads a division of
        /// this dominion, that division's stats.
        /// </summary>
        public void GetStatusRefresh(int dominion)
        {
            SetStatusList();

            if (DIVISION != null && DIVISION.dominion == dominion && DIVISION.units[0] == this)
            {
                FunctionDataSet.Instance.calcStatusF.CalcStatusBase(DIVISION, UserDataSet.Save.mapData.mapstate < MapData.MapState.StWait);
            }
        }

        /// <summary>
        /// statusList[0]: the master's basic stats plus growth for each level above 1.
        /// </summary>
        internal void SetStatusList()
        {
            AbilityBase st = statusList[0];
            int up = LEVEL - 1;
            st.hp = unitDatas.basic.hp + unitDatas.statusGrowth.hp * up;
            st.mp = unitDatas.basic.mp + unitDatas.statusGrowth.mp * up;
            st.pow = unitDatas.basic.pow + unitDatas.statusGrowth.pow * up;
            st.def = unitDatas.basic.def + unitDatas.statusGrowth.def * up;
            st.tec = unitDatas.basic.tec + unitDatas.statusGrowth.tec * up;
            st.mnd = unitDatas.basic.mnd + unitDatas.statusGrowth.mnd * up;
        }

        /// <summary>
        /// Takes every crest and the equipment out of the unit's division.
        /// </summary>
        public void RemoveEquipAll()
        {
            if (DIVISION == null || DIVISION.units[0] != this)
            {
                return;
            }
            int page = UserDataSet.Save.divisions.GetCurrent(DIVISION.dominion);
            for (int pos = DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                FunctionDataSet.Instance.divisionDataF.RemoveUnit(DIVISION, page, pos);
            }
        }
    }
}
