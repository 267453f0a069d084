using System.Collections.Generic;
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

        // One selector per party slot, in slot order.
        [SerializeField] private List<UnitSelector> selectors;

        // The master unit index chosen for each slot (-1 none).
        private List<int> units = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER, DataSetDef.NONINDEX);

        /// <summary>
        /// Each selector is set up for its slot in turn; they fill their lists once this is done.
        /// </summary>
        private void Start()
        {
            LDunitDataSet = LDUnitDataSet.Instance;
            for (int i = 0; i < selectors.Count; i++)
            {
                playerPartyCurrent = i;
                selectors[i].Dataset();
                selectors[i].SetNumber();
            }
            playerPartyCurrent = DataSetDef.NONINDEX;
            initializeEnd = true;
        }

        /// <summary>
        /// Chooses unit unitIndex for slot location; a unit stands in one slot only.
        /// </summary>
        public void AddUnitData(int location, int unitIndex)
        {
            int old = units.IndexOf(unitIndex);
            if (old > DataSetDef.NONINDEX)
            {
                units[old] = DataSetDef.NONINDEX;
            }
            units[location] = unitIndex;
        }

        /// <summary>
        /// Puts each chosen unit's division into its slot of the player party: one already in the
        /// party changes places with the slot's division, another replaces it.
        /// </summary>
        public void PlayerSetting()
        {
            PartyData pd = UserDataSet.Save.partys.player;
            for (int k = 0; k < units.Count; k++)
            {
                if (units[k] <= DataSetDef.NONINDEX)
                {
                    continue;
                }
                DivisionData dd = UserDataSet.Save.divisions.player.Find(a => a.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION] != null && a.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION].unitDatas.index == units[k]);
                int at = pd.division.IndexOf(dd);
                if (at == k)
                {
                    continue;
                }
                if (at > DataSetDef.NONINDEX)
                {
                    FunctionDataSet.Instance.partyDataF.SetPartyData(at, k);
                }
                else
                {
                    if (pd.division[k] != null)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(pd, pd.division[k]);
                    }
                    FunctionDataSet.Instance.partyDataF.SetPartyData(pd, k, dd, DataSetDef.NONINDEX);
                }
                Debug.Log("パーティ[" + k + "]：" + dd.unique);
            }
        }
    }
}
