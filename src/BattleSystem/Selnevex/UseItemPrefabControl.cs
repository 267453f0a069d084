using DataSet;
using TMPro;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One row of the item window.
    /// </summary>
    public class UseItemPrefabControl : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI numberText;

        private BattleControl ctrl;

        public void SetItem(ItemData item, BattleControl ctrl)
        {
            this.ctrl = ctrl;
            nameText.text = item.name;
            numberText.text = item.number.ToString();
        }

        /// <summary>
        /// The ally choice for this item is dropped, as for a card.
        /// </summary>
        public void CancelSelsectAlly()
        {
            ctrl.CancelCard();
        }
    }
}
