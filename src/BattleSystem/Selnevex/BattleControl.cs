using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The battle loop: sets up both parties, feeds the view its cues, runs the input phase, each
    /// round and the end.
    /// </summary>
    public class BattleControl : MonoBehaviour
    {
        [SerializeField] private BattleView view;
        [SerializeField] private BattleExec exec;
        [SerializeField] private UiHandler ui;
        public BattleCalc calc;

        // -1 win, 1 wiped out, 3 escape (0 while undecided)
        public int battleResult;
        public string grandScene;
        public bool isPlayDot;
        public bool isRoundBattle;
        public bool autoSkip;
        public bool isStartAuto;
        public bool isInput;
        public bool isAllySelect;

        public void NextMember()
        {
            throw new System.NotImplementedException();
        }

        public void PrevMember()
        {
            throw new System.NotImplementedException();
        }

        public void InputCancel()
        {
            throw new System.NotImplementedException();
        }
    }
}
