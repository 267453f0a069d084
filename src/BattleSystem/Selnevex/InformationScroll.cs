/*
 * Shows one explanation string on a TextMeshPro label: Init replaces whatever is shown with the
 * given text, and ClearText blanks it.
 */
using TMPro;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The explanation line under the menu.
    /// </summary>
    public class InformationScroll : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;

        public void Init(string str)
        {
            text.text = str;
        }

        /// <summary>
        /// Empties the label without hiding it, so the line stays in place with no text.
        /// </summary>
        public void ClearText()
        {
            text.text = string.Empty;
        }
    }
}
