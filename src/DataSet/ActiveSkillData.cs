using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// An owned active skill: its master row and its state (level, charge and recast turns).
    /// </summary>
    public class ActiveSkillData
    {
        public int index;
        public string id;
        public int level;
        public int charge;
        public int recast;
        public int mpRate = 1;

        // Per-mille changes of the recast, set by SetRecastRate and applied by SetRecast.
        public List<int> recastRate = DataSetDef.SetInitialize(DataSetDef.ACTIVESKILLDATA_RECASTADDRATE, 0);

        [JsonIgnore]
        public ActiveSkillDataSet datas;

        /// <summary>
        /// MP cost: the master cost times mpRate.
        /// </summary>
        [JsonIgnore]
        public int mp
        {
            get { return datas.mp * mpRate; }
        }

        /// <summary>
        /// Starts the recast after use: the master recast changed by the recast rates (per mille).
        /// </summary>
        public void SetRecast()
        {
            int rate = DataSetDef.RATE1000;
            for (int i = 0; i < recastRate.Count; i++)
            {
                rate += recastRate[i];
            }
            recast = datas.recast.cost * rate / DataSetDef.RATE1000;
            if (recast < 0)
            {
                recast = 0;
            }
        }

        public void SetRecastRate(List<int> rate)
        {
            recastRate = DataSetDef.SetList(DataSetDef.ListCopy(rate), DataSetDef.ACTIVESKILLDATA_RECASTADDRATE, 0);
        }
    }
}
