using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// What an enemy unit (id = unit master id) gives: exp, gold, resource [gold, ether] and the
    /// item of each drop frame.
    /// </summary>
    public class DropDataSet
    {
        public string id;
        public int exp;
        public int gold;
        public List<int> resource = DataSetDef.SetInitialize(2, 0);
        public List<DropItem> drops = new List<DropItem>();
    }

    public class LDDropDataSet : LDDataSetBase<LDDropDataSet, DropDataSet>
    {
        /// <summary>
        /// The drop rows of the given unit ids, in their order; ids without a row give nothing.
        /// </summary>
        public List<DropDataSet> GetDropData(List<string> unitIds)
        {
            List<DropDataSet> ret = new List<DropDataSet>();
            foreach (string id in unitIds)
            {
                DropDataSet dds = Find(a => a.id == id);
                if (dds != null)
                {
                    ret.Add(dds);
                }
            }
            return ret;
        }
    }
}
