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
            throw new System.NotImplementedException();
        }
    }
}
