using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// A division: a lead character (slot 0), up to four crests (1-4) and an equipment (5), with
    /// its formation pages, its stats and HP/MP. dominion 0 is the player side.
    /// </summary>
    public class DivisionData
    {
        public int index = DataSetDef.NONINDEX;
        public int dominion;
        public string unique;
        public int legion = DataSetDef.NONINDEX;
        public int partyIndex;
        public int order;
        public int loopSl;
        public int activeSkillPos = DataSetDef.NONINDEX;

        // Unit index per slot for each formation page ([page][slot]; NONINDEX = empty).
        public List<List<int>> divs = new List<List<int>>();

        public AbilityBase status = new AbilityBase();
        public GaugeData hp = new GaugeData();
        public GaugeData mp = new GaugeData();
        public List<int> attribute = DataSetDef.SetInitialize(DataSetDef.STR_ATTRIBUTE.Count, 0);
        public List<int> resist = DataSetDef.SetInitialize(11, 0);

        // The units of the current page, one per slot (null = empty).
        [JsonIgnore]
        public List<UnitData> units = DataSetDef.SetInitialize<UnitData>(DataSetDef.DIVISIONDATASET_UNITS, null);

        [JsonIgnore]
        public SkillConfig.SkillBase barrierSB;

        /// <summary>
        /// The lead unit's work: the same object as units[0].work.
        /// </summary>
        [JsonIgnore]
        public BattleSkillWork work
        {
            get { return units[0].work; }
        }

        /// <summary>
        /// True in the party's front row (slots 0 to PARTYDATA_BATTLEMEMBER - 1), the row that fights.
        /// </summary>
        [JsonIgnore]
        public bool flgFront
        {
            get { return legion > DataSetDef.NONINDEX && legion < DataSetDef.PARTYDATA_BATTLEMEMBER; }
        }

        [JsonIgnore]
        public bool PLAYER
        {
            get { return dominion == DOMINION.PLAYER; }
        }

        [JsonIgnore]
        public bool DEATH
        {
            get { return hp.now <= 0; }
        }

        public DivisionData()
        {
            for (int i = 0; i < DataSetDef.DIVISIONDATA_DIVSSET; i++)
            {
                divs.Add(DataSetDef.SetInitialize(DataSetDef.DIVISIONDATASET_UNITS, DataSetDef.NONINDEX));
            }
        }

        public bool CheckUnits(int pos)
        {
            return units[pos] != null && units[pos].index > DataSetDef.NONINDEX;
        }
    }
}
