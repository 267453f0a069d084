using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// A unit's experience; the level follows from it through the exp table.
    /// </summary>
    public class LevelData
    {
        public int exp;
        public int rank;

        [JsonIgnore]
        public int level
        {
            get { return GetLevel(exp); }
        }

        /// <summary>
        /// The level reached with this much experience (1 at least).
        /// </summary>
        public int GetLevel(int exp)
        {
            int lv = 1;
            LDExpDataSet table = LDExpDataSet.Instance;
            for (int i = 0; i < table.Count; i++)
            {
                if (table[i].level > lv && table[i].exp <= exp)
                {
                    lv = table[i].level;
                }
            }
            return lv;
        }

        /// <summary>
        /// Progress through the current level in per mille (0 at the last level).
        /// </summary>
        public int NowExpPer()
        {
            int lv = level;
            int start = ExpDataSet.GetExp(lv);
            int next = ExpDataSet.GetExp(lv + 1);
            if (next <= start)
            {
                return 0;
            }
            return (int)((long)(exp - start) * DataSetDef.RATE1000 / (next - start));
        }
    }

    /// <summary>
    /// Exp table row: the total experience needed to reach level.
    /// </summary>
    public class ExpDataSet
    {
        public int level;
        public int exp;

        /// <summary>
        /// Total experience for level; levels past the table give the last threshold.
        /// </summary>
        public static int GetExp(int level)
        {
            int ret = 0;
            LDExpDataSet table = LDExpDataSet.Instance;
            for (int i = 0; i < table.Count; i++)
            {
                if (table[i].level <= level && table[i].exp > ret)
                {
                    ret = table[i].exp;
                }
            }
            return ret;
        }
    }

    public class LDExpDataSet : LDDataSetBase<LDExpDataSet, ExpDataSet>
    {
    }
}
