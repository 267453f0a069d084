using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// The divisions of each side (player: division n belongs to character n) and the formation
    /// page selected per dominion. Writing a slot of the current page also updates the division's
    /// live units.
    /// </summary>
    public class DivisionDataControl
    {
        public List<DivisionData> player = new List<DivisionData>();

        [JsonIgnore]
        public List<DivisionData> enemy = new List<DivisionData>();

        // The page in use per dominion (0 player, 1 enemy).
        public List<int> currentDivsSet = DataSetDef.SetInitialize(2, 0);

        public int GetCurrent(int dominion)
        {
            return currentDivsSet[dominion];
        }

        public void SetDivs(int dominion, int page, int divIndex, int pos, int udIndex)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Writes a slot of the current page.
        /// </summary>
        public void SetDivs(int dominion, int divIndex, int pos, int udIndex)
        {
            SetDivs(dominion, GetCurrent(dominion), divIndex, pos, udIndex);
        }

        public void SetDivs(int dominion, int page, int divIndex, List<int> slots)
        {
            for (int pos = 0; pos < slots.Count && pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                SetDivs(dominion, page, divIndex, pos, slots[pos]);
            }
        }

        /// <summary>
        /// A copy of the division's slots on the current page.
        /// </summary>
        public List<int> GetDivs(int dominion, int divIndex)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The units of a page of the division in party slot legion; an empty slot gives a unit
        /// with index NONINDEX.
        /// </summary>
        public List<UnitData> GetDivsUnitData(int dominion, int page, int legion)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Where the crest udIndex is already set on that page: [division index, slot], or null.
        /// </summary>
        public List<int> CheckSetUnitSoushin(int dominion, int page, int udIndex)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Where the equipment udIndex is already set on that page: [division index, slot], or null.
        /// </summary>
        public List<int> CheckSetUnitEquip(int dominion, int page, int udIndex)
        {
            throw new System.NotImplementedException();
        }
    }
}
