using System.Collections;
using DataSet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One skill card of the member whose command is being chosen. The card object is this
    /// object's parent, which carries the Button.
    /// </summary>
    public class CardCommandControl : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI mpText;

        private BattleControl ctrl;
        public int index;
        public ActiveSkillData skill;
        public int level;

        private Button button { get { return transform.parent.GetComponent<Button>(); } }

        public void SetInitialize(InformationScroll explanation, BattleControl ctrl, int index)
        {
            this.ctrl = ctrl;
            this.index = index;
        }

        public IEnumerator CreateCard(PartyData pd, DivisionData dd, ActiveSkillData asd, int level)
        {
            skill = asd;
            this.level = level;
            nameText.text = asd.datas.name;
            mpText.text = asd.mp.ToString();
            Debug.Log("カード[" + index + "]：" + asd.datas.name + " MP" + asd.mp + (Usable ? string.Empty : " (charge " + asd.charge + " / recast " + asd.recast + ")"));
            yield break;
        }

        /// <summary>
        /// A card can be played once its skill has neither charge nor recast left.
        /// </summary>
        private bool Usable { get { return skill.charge == 0 && skill.recast == 0; } }

        public void SetButtonInteractable()
        {
            button.interactable = Usable;
        }

        /// <summary>
        /// The card's click.
        /// </summary>
        public void OnClick()
        {
            if (!button.interactable || !button.enabled)
            {
                Debug.Log("カード選択不可：" + skill.datas.name);
                return;
            }
            ctrl.SelectCard(this);
        }

        public void CancelSelsectAlly()
        {
            ctrl.CancelCard();
        }
    }
}
