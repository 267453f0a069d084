using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Unit master row: characters, crests (companions), equipment and enemies.
    /// </summary>
    public class UnitDataSet
    {
        public int index;
        public string id;
        public string name;
        public string memo;
        public string type;
        public string image;
        public string comment;
        public string tribe;
        public string size;
        public string entryComm;
        public int job;
        public int ai;
        public int mother;
        public List<int> divine = new List<int>();
        public AbilityBase basic = new AbilityBase();
        public AbilityBase statusGrowth = new AbilityBase();
        public List<int> attribute = DataSetDef.SetInitialize(DataSetDef.STR_ATTRIBUTE.Count, 0);
        public List<int> resist = new List<int>();
        public List<AbilityData> ability = new List<AbilityData>();
        public List<ActiveSlot> active = new List<ActiveSlot>();
    }

    /// <summary>
    /// A passive ability of a unit: its display value grows by growth per level above 1.
    /// </summary>
    public class AbilityData
    {
        public string id;
        public int power;
        public int growth;

        public int GetDispVal(int level)
        {
            return power + growth * (level - 1);
        }
    }

    /// <summary>
    /// An active skill slot: skill id and level.
    /// </summary>
    public class ActiveSlot
    {
        public string id;
        public int level;
    }

    public class LDUnitDataSet : LDDataSetBase<LDUnitDataSet, UnitDataSet>
    {
    }
}
