using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Enemy party master row: its members by legion, battle music and attribute (boss or not).
    /// </summary>
    public class EnemyPartyDataSet
    {
        public string name;
        public string music;
        public int attribute;
        public List<EnemyMemberData> member = new List<EnemyMemberData>();
    }

    /// <summary>
    /// An enemy in a party slot: unit master id (empty = no one), level and whether it is marked.
    /// </summary>
    public class EnemyMemberData
    {
        public string unitId;
        public int level;
        public bool mark;
    }

    public class LDEnemyPartyDataSet : LDDataSetBase<LDEnemyPartyDataSet, EnemyPartyDataSet>
    {
    }
}
