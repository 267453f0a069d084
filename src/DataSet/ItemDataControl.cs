using System;
using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Every item of the save, one entry per master item.
    /// </summary>
    public class ItemDataControl
    {
        public List<ItemData> items = new List<ItemData>();

        public ItemData GetItem(string id)
        {
            return items.Find(a => a.id == id);
        }

        /// <summary>
        /// The item that a crest or equipment unit stands for (by the unit master id).
        /// </summary>
        public ItemData GetItemUDS(string id)
        {
            return GetItem(id);
        }

        public ItemData Find(Predicate<ItemData> match)
        {
            return items.Find(match);
        }

        /// <summary>
        /// Brings derived item values up to date for the given ids (every item when none).
        /// </summary>
        public void SetIteValue(params string[] ids)
        {
            UnitDataControl udc = UserDataSet.Save.unitData;
            foreach (ItemData item in items)
            {
                if (ids != null && ids.Length > 0 && System.Array.IndexOf(ids, item.id) < 0)
                {
                    continue;
                }
                if (item.number > 0 || item.COUNTDE > 0)
                {
                    item.open = true;
                }
                if (!item.open)
                {
                    continue;
                }
                // A crest or equipment unit is usable once its item was obtained.
                UnitData ud = udc.GetSoushinDic(item.id) ?? udc.GetEquipDic(item.id);
                if (ud != null && ud.release == -1)
                {
                    ud.release = 0;
                }
            }
        }
    }
}
