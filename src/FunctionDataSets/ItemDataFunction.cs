using DataSet;

namespace FunctionDataSets
{
    /// <summary>
    /// Item stock of the save. Crest and equipment units take their item's stock while set in a
    /// division.
    /// </summary>
    public class ItemDataFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Adds n (negative takes away, not below 0); an item once held counts as opened.
        /// </summary>
        public void AddNumber(string id, int n)
        {
            ItemData item = _user.itemData.GetItem(id);
            item.number = item.number + n < 0 ? 0 : item.number + n;
            _user.itemData.SetIteValue(id);
        }

        /// <summary>
        /// Crests and equipment: also counts them as obtained (COUNTDE), which releases their unit.
        /// </summary>
        public void AddNumberDE(string id, int n = 1)
        {
            ItemData item = _user.itemData.GetItem(id);
            item.COUNTDE += n;
            AddNumber(id, n);
        }

        /// <summary>
        /// Takes stock when the item's unit is set in a division.
        /// </summary>
        public void UseNumber(string id, int n)
        {
            _user.itemData.GetItem(id).number -= n;
        }

        /// <summary>
        /// Gives the stock back when the item's unit is taken out of a division.
        /// </summary>
        public void RemoveNumber(string id, int n)
        {
            _user.itemData.GetItem(id).number += n;
        }

        /// <summary>
        /// Whether the item was ever obtained.
        /// </summary>
        public bool CheckOpen(string id)
        {
            ItemData item = _user.itemData.GetItem(id);
            return item != null && item.open;
        }

        /// <summary>
        /// Whether the item is held now.
        /// </summary>
        public bool CheckNumber(string id)
        {
            ItemData item = _user.itemData.GetItem(id);
            return item != null && item.number > 0;
        }
    }
}
