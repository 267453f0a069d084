using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// The save's units: characters (player, unit n is "c10nn"), crests (soushin), equipment
    /// (equip) and the enemies of the current battle.
    /// </summary>
    public class UnitDataControl
    {
        public List<UnitData> player = new List<UnitData>();
        public List<UnitData> soushin = new List<UnitData>();
        public List<UnitData> equip = new List<UnitData>();

        [JsonIgnore]
        public List<UnitData> enemy = new List<UnitData>();

        /// <summary>
        /// The candidate list per division slot: [0] characters, [1]-[4] crests, [5] equipment.
        /// </summary>
        [JsonIgnore]
        public List<List<UnitData>> udcList
        {
            get { return new List<List<UnitData>> { player, soushin, soushin, soushin, soushin, equip }; }
        }

        public UnitData GetPlayerDic(string charId)
        {
            return player.Find(a => a.id == charId);
        }

        public UnitData GetSoushinDic(string id)
        {
            return soushin.Find(a => a.id == id);
        }

        public UnitData GetEquipDic(string itemId)
        {
            return equip.Find(a => a.id == itemId);
        }
    }
}
