using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// A party: PARTYDATA_DIVISION division slots in rows of five (the first row fights), the
    /// special gauge and its stock, and the party's skills. EnemyPartyData is null for the player.
    /// </summary>
    public class PartyData
    {
        public int index;
        public string unique;

        // Division index per party slot (NONINDEX = empty); the live divisions are in division.
        public List<int> divisionIndex = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_DIVISION, DataSetDef.NONINDEX);

        // Legions in command order; [ORDER_LEADER] is the leader.
        public List<int> order = new List<int> { 0, 1, 2, 3, 4 };

        // Special gauge: per mille of one stock, and full stocks.
        public int gauge;
        public int stock;

        [JsonIgnore]
        public List<DivisionData> division = DataSetDef.SetInitialize<DivisionData>(DataSetDef.PARTYDATA_DIVISION, null);

        [JsonIgnore]
        public EnemyPartyDataSet EnemyPartyData;

        [JsonIgnore]
        public BattleSkillWork work = new BattleSkillWork();

        [JsonIgnore]
        public SkillConfig.SkillDataControl skills = new SkillConfig.SkillDataControl();

        /// <summary>
        /// True when no battle member (the first row) is alive.
        /// </summary>
        [JsonIgnore]
        public bool DEATH
        {
            get
            {
                for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
                {
                    if (division[i] != null && division[i].index > DataSetDef.NONINDEX && !division[i].DEATH)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            for (int i = 0; i < divisionIndex.Count && i < division.Count; i++)
            {
                divisionIndex[i] = division[i] == null ? DataSetDef.NONINDEX : division[i].index;
            }
        }

        public void SetGauge(int gauge, int stock)
        {
            this.gauge = gauge;
            this.stock = stock;
        }

        /// <summary>
        /// Adds stocks and then per-mille gauge (negative takes away, not below empty). Returns the
        /// fill of the gauge as fractions: before, 1 (or 0) for each stock gained (or lost), after.
        /// </summary>
        public List<float> CalcGauge(int add, int addStock = 0)
        {
            int before = stock * DataSetDef.RATE1000 + gauge;
            int after = before + addStock * DataSetDef.RATE1000 + add;
            if (after < 0)
            {
                after = 0;
            }
            List<float> ret = new List<float> { gauge / (float)DataSetDef.RATE1000 };
            for (int i = before / DataSetDef.RATE1000; i < after / DataSetDef.RATE1000; i++)
            {
                ret.Add(1f);
            }
            for (int i = after / DataSetDef.RATE1000; i < before / DataSetDef.RATE1000; i++)
            {
                ret.Add(0f);
            }
            stock = after / DataSetDef.RATE1000;
            gauge = after % DataSetDef.RATE1000;
            ret.Add(gauge / (float)DataSetDef.RATE1000);
            return ret;
        }

        /// <summary>
        /// The number of full stocks.
        /// </summary>
        public int CheckGauge()
        {
            return stock;
        }
    }
}
