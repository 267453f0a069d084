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
            DivisionData dd = GetDivision(dominion, divIndex);
            dd.divs[page][pos] = udIndex;
            if (page == GetCurrent(dominion))
            {
                SetUnits(dd, pos);
            }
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
            return DataSetDef.ListCopy(GetDivision(dominion, divIndex).divs[GetCurrent(dominion)]);
        }

        /// <summary>
        /// The units of a page of the division in party slot legion; an empty slot gives a unit
        /// with index NONINDEX.
        /// </summary>
        public List<UnitData> GetDivsUnitData(int dominion, int page, int legion)
        {
            DivisionData dd = Side(dominion).Find(a => a.legion == legion);
            List<UnitData> ret = new List<UnitData>();
            for (int pos = 0; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                ret.Add(GetUnit(dominion, pos, dd.divs[page][pos]) ?? new UnitData());
            }
            return ret;
        }

        /// <summary>
        /// Where the crest udIndex is already set on that page: [division index, slot], or null.
        /// </summary>
        public List<int> CheckSetUnitSoushin(int dominion, int page, int udIndex)
        {
            return FindSet(dominion, page, udIndex, DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN, DataSetDef.MAX_DIVISIONDATACONTROL_SOUSHIN);
        }

        /// <summary>
        /// Where the equipment udIndex is already set on that page: [division index, slot], or null.
        /// </summary>
        public List<int> CheckSetUnitEquip(int dominion, int page, int udIndex)
        {
            return FindSet(dominion, page, udIndex, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, DataSetDef.MAX_DIVISIONDATACONTROL_EQUIP);
        }

        /// <summary>
        /// Adds a division of the dominion led by unit udIndex on every page.
        /// </summary>
        public DivisionData AddDivision(int dominion, string unique, int udIndex)
        {
            DivisionData dd = new DivisionData();
            dd.index = Side(dominion).Count;
            dd.dominion = dominion;
            dd.unique = unique;
            Side(dominion).Add(dd);
            for (int page = 0; page < DataSetDef.DIVISIONDATA_DIVSSET; page++)
            {
                SetDivs(dominion, page, dd.index, DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION, udIndex);
            }
            return dd;
        }

        /// <summary>
        /// Refreshes the live units of every division from the current pages.
        /// </summary>
        public void SetUnitsAll()
        {
            foreach (DivisionData dd in player)
            {
                for (int pos = 0; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
                {
                    SetUnits(dd, pos);
                }
            }
        }

        private List<DivisionData> Side(int dominion)
        {
            return dominion == DOMINION.PLAYER ? player : enemy;
        }

        private DivisionData GetDivision(int dominion, int divIndex)
        {
            return Side(dominion)[divIndex];
        }

        // The unit a slot value stands for: a character, crest or equipment of the player, or an
        // enemy lead; null for NONINDEX or an index outside the list.
        private UnitData GetUnit(int dominion, int pos, int udIndex)
        {
            List<UnitData> list;
            if (dominion == DOMINION.PLAYER)
            {
                list = UserDataSet.Save.unitData.udcList[pos];
            }
            else
            {
                list = pos == DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION ? UserDataSet.Save.unitData.enemy : null;
            }
            return (list != null && udIndex > DataSetDef.NONINDEX && udIndex < list.Count) ? list[udIndex] : null;
        }

        private void SetUnits(DivisionData dd, int pos)
        {
            UnitData ud = GetUnit(dd.dominion, pos, dd.divs[GetCurrent(dd.dominion)][pos]);
            dd.units[pos] = ud;
            if (ud != null)
            {
                ud.DIVISION = dd;
            }
        }

        private List<int> FindSet(int dominion, int page, int udIndex, int minPos, int maxPos)
        {
            if (udIndex <= DataSetDef.NONINDEX)
            {
                return null;
            }
            foreach (DivisionData dd in Side(dominion))
            {
                for (int pos = minPos; pos <= maxPos; pos++)
                {
                    if (dd.divs[page][pos] == udIndex)
                    {
                        return new List<int> { dd.index, pos };
                    }
                }
            }
            return null;
        }
    }
}
