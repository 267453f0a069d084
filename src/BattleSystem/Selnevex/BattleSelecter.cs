using DataSet;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The test-battle selector on "SelectorCanvas": which unit goes into each player slot.
    /// </summary>
    public class BattleSelecter : MonoBehaviour
    {
        public LDUnitDataSet LDunitDataSet;
        public int playerPartyCurrent = -1;
        public bool initializeEnd;
        public bool reseter;
        public Toggle toggleTestUnit;

        public void AddUnitData(int location, int unitIndex)
        {
            throw new System.NotImplementedException();
        }

        public void PlayerSetting()
        {
            throw new System.NotImplementedException();
        }
    }
}
