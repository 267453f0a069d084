/*
 * Fills and refreshes one unit's status panel from StatusCode tags. MakeStatus records side and
 * num and takes the name from the division, and UpdateStatus rewrites only HP and MP. Both
 * coroutines finish in their first step. OnClick passes the stored side and num to
 * ctrl.SelectTarget, so MakeStatus must run before SetButton makes the panel clickable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One unit's status panel: name, HP and MP.
    /// </summary>
    public class StatusControl : MonoBehaviour
    {
        [SerializeField] private BattleControl ctrl;
        [SerializeField] private GameObject tipParent;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI hpText;
        [SerializeField] private TextMeshProUGUI mpText;
        [SerializeField] private Button button;

        private int side;
        private int num;

        public Transform GetTipParent { get { return tipParent.transform; } }

        public IEnumerator MakeStatus(StatusCode code, DataSet.DivisionData division)
        {
            side = code.side;
            num = code.num;
            nameText.text = division.unique;
            Set(code);
            Debug.Log("ステータス表示[" + code.side + "." + code.num + "]：" + division.unique + " HP " + hpText.text + " MP " + mpText.text);
            yield break;
        }

        public IEnumerator UpdateStatus(StatusCode code)
        {
            Set(code);
            // A life of "Death" only adds a marker to the log; the panel text stays the same.
            Debug.Log("ステータス更新[" + code.side + "." + code.num + "]：" + nameText.text + " HP " + hpText.text + " MP " + mpText.text + (code.life == "Death" ? " 戦闘不能" : string.Empty));
            yield break;
        }

        public void PlayerStatusHitEffect(ActionCode ac)
        {
            Debug.Log("被弾表示[" + name + "]");
        }

        /// <summary>
        /// The panel's click: this unit as the target of the chosen card.
        /// </summary>
        public void OnClick()
        {
            ctrl.SelectTarget(side, num);
        }

        public void SetButton(bool sw)
        {
            button.interactable = sw;
        }

        // hp and mp are [max, now].
        private void Set(StatusCode code)
        {
            // With hp = [120, 85] the text reads "85/120"; a list with fewer than two items, such
            // as an empty one left by decoding, shows a blank field.
            hpText.text = code.hp.Count > 1 ? code.hp[1] + "/" + code.hp[0] : string.Empty;
            mpText.text = code.mp.Count > 1 ? code.mp[1] + "/" + code.mp[0] : string.Empty;
        }
    }
}
