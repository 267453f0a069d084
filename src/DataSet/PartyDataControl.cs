using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// The player's party and the enemy parties of the current battle (DivisionData.partyIndex
    /// indexes enemy).
    /// </summary>
    public class PartyDataControl
    {
        public PartyData player = new PartyData();

        [JsonIgnore]
        public List<PartyData> enemy = new List<PartyData>();
    }
}
