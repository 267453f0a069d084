using System.Collections;
using DataSet;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One skill card of the member whose command is being chosen.
    /// </summary>
    public class CardCommandControl : MonoBehaviour
    {
        private InformationScroll explanation;
        private BattleControl ctrl;
        public int index;
        public ActiveSkillData skill;
        public int level;

        public void SetInitialize(InformationScroll explanation, BattleControl ctrl, int index)
        {
            this.explanation = explanation;
            this.ctrl = ctrl;
            this.index = index;
        }

        public IEnumerator CreateCard(PartyData pd, DivisionData dd, ActiveSkillData asd, int level)
        {
            throw new System.NotImplementedException();
        }

        public void SetButtonInteractable()
        {
            throw new System.NotImplementedException();
        }

        public void CancelSelsectAlly()
        {
            throw new System.NotImplementedException();
        }
    }
}
