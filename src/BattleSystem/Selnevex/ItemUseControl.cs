using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The item window of the battle menu.
    /// </summary>
    public class ItemUseControl : MonoBehaviour
    {
        public int currentItem;
        public List<GameObject> prefabList = new List<GameObject>();

        public void CreateUseItem()
        {
            throw new System.NotImplementedException();
        }

        public void ShowWindow()
        {
            throw new System.NotImplementedException();
        }
    }
}
