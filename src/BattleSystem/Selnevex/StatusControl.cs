using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One unit's status panel: name, HP and MP [max, now], the four stats, barrier and life.
    /// </summary>
    public class StatusControl : MonoBehaviour
    {
        [SerializeField] private BattleControl ctrl;
        [SerializeField] private GameObject tipParent;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI hpText;
        [SerializeField] private TextMeshProUGUI mpText;
        [SerializeField] private Button button;

        public List<int> status = new List<int>();
        public List<int> hp = new List<int>();
        public List<int> mp = new List<int>();
        public int barrier;
        public string life;
        public int hitEffect;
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
            Debug.Log("ステータス更新[" + code.side + "." + code.num + "]：" + nameText.text + " HP " + hpText.text + " MP " + mpText.text + (life == "Death" ? " 戦闘不能" : string.Empty));
            yield break;
        }

        public void PlayerStatusHitEffect(ActionCode ac)
        {
            hitEffect++;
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

        private void Set(StatusCode code)
        {
            status = code.status;
            hp = code.hp;
            mp = code.mp;
            barrier = code.barrier;
            life = code.life;
            hpText.text = hp.Count > 1 ? hp[1] + "/" + hp[0] : string.Empty;
            mpText.text = mp.Count > 1 ? mp[1] + "/" + mp[0] : string.Empty;
        }
    }
}
