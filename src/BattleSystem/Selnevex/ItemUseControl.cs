/*
 * Builds the battle item window's rows from the saved item list. CreateUseItem destroys the
 * previous rows, then instantiates itemPrefab under parent for each qualifying item and hands it
 * the item and ctrl through UseItemPrefabControl.SetItem. ShowWindow only activates window and
 * does not rebuild, so CreateUseItem must run first for the rows to match the current items.
 */
using System.Collections.Generic;
using DataSet;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The item window of the battle menu.
    /// </summary>
    public class ItemUseControl : MonoBehaviour
    {
        [SerializeField] private BattleControl ctrl;
        [SerializeField] private GameObject window;
        [SerializeField] private GameObject parent;
        [SerializeField] private GameObject itemPrefab;

        public int currentItem;
        public List<GameObject> prefabList = new List<GameObject>();

        /// <summary>
        /// Rebuilds the rows: one for each consumable item (one with an active skill) the player
        /// holds.
        /// </summary>
        public void CreateUseItem()
        {
            foreach (GameObject g in prefabList)
            {
                // A row destroyed elsewhere compares as false in Unity, so it is not destroyed
                // twice.
                if (g)
                {
                    Destroy(g);
                }
            }
            prefabList.Clear();
            // The old rows are gone, so the selection returns to the first row.
            currentItem = 0;

            foreach (ItemData item in UserDataSet.Save.itemData.items)
            {
                // Items with flags other than 2 never get a row, whatever their count.
                if (item.number <= 0 || item.datas == null || item.datas.flags != 2)
                {
                    continue;
                }
                GameObject g = Instantiate(itemPrefab, parent.transform);
                g.GetComponent<UseItemPrefabControl>().SetItem(item, ctrl);
                prefabList.Add(g);
            }
            Debug.Log("使用アイテム数：" + prefabList.Count);
        }

        public void ShowWindow()
        {
            window.SetActive(true);
        }
    }
}
