/*
 * Fills a UI Dropdown with selectable character units and passes the chosen one to BattleSelecter.
 * Start finds the selector on SelectorCanvas. Dataset then copies its unit table and starts Init,
 * which rebuilds the options with a placeholder at index 0, so unitNumbers[k] belongs to option k
 * + 1. OnValueChanged records the choice and a scroll row. CallBackClick clicks the Dropdown and
 * starts ChangePosition to scroll the list to that row.
 */
using CoreSystem;
using DataSet;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    public class UnitSelector : MonoBehaviour
    {
        public BattleSelecter battleStarter;
        public int location;
        public TextMeshProUGUI number;

        private int armyNumber;
        private List<int> unitNumbers;
        private LDUnitDataSet unitDataSet;
        /// <summary>
        /// Height of one list row. ChangePosition sets the list's y to posion * ysize, so row 14
        /// gives 280.
        /// </summary>
        private float ysize = 20f;
        private int posion;

        private Coroutine coroutine;

        // Start is called before the first frame update
        public void Start()
        {
            battleStarter = GameObject.Find("SelectorCanvas").GetComponent<BattleSelecter>();
        }

        public void Dataset()
        {
            unitDataSet = battleStarter.LDunitDataSet;


            StartCoroutine(Init());
        }

        public IEnumerator Init()
        {
            // With no current player party, Init ends at once and leaves the options and location
            // untouched.
            if(battleStarter.playerPartyCurrent == -1)
            {
                yield break;
            }

            location = battleStarter.playerPartyCurrent;

            Debug.Log("[" + location + "]初期化：" + unitDataSet);

            // Options are rebuilt only after this yield, whose condition reads
            // battleStarter.initializeEnd.
            yield return new WaitForSecondsSkipFunc(-1f, () => { return !battleStarter.initializeEnd; });

            GetComponent<Dropdown>().options.Clear();
            unitNumbers = new List<int>();
            GetComponent<Dropdown>().options.Add(new Dropdown.OptionData("選択してください"));

            for (int i = 0; i < unitDataSet.Count; i++)
            {
                // With the test toggle on, only units whose memo is テスト用 pass. In every case only
                // units of type キャラクター are listed.
                if (battleStarter.toggleTestUnit.isOn && unitDataSet[i].memo != "テスト用")
                {
                    continue;
                }

                if (unitDataSet[i].type != "キャラクター")
                {
                    continue;
                }

                // Pads the index to three digits, so index 7 reads [007] followed by the name.
                GetComponent<Dropdown>().options.Add(new Dropdown.OptionData(string.Format("[{0:000}]{1}", unitDataSet[i].index, unitDataSet[i].name)));

                unitNumbers.Add(unitDataSet[i].index);
            }

            // When reseter is set, the selection returns to the placeholder. RefreshShownValue
            // updates the caption either way.
            if (battleStarter.reseter)
            {
                GetComponent<Dropdown>().value = 0;
            }
            GetComponent<Dropdown>().RefreshShownValue();

            yield break;
        }



        public void SetNumber()
        {
            // Uses a two-digit format, so location 3 shows as 03.
            number.text = location.ToString("00");
        }

        public void OnChangeArmyNumber()
        {


        }

        public void OnValueChanged(int result)
        {
            Debug.Log("--OnValueChanged(" + result + ")");
            // Option 0 is the placeholder, so choosing it changes nothing, not even posion.
            if (result == 0)
            {
                return;
            }

            battleStarter.AddUnitData(location, unitNumbers[result - 1]);

            // Row to scroll the list to, capped at Count - 6 and never below 0. With 20 options,
            // value 10 gives 10, and 15 through 19 give 14.
            posion = GetComponent<Dropdown>().value <= GetComponent<Dropdown>().options.Count - 7 ? GetComponent<Dropdown>().value : System.Math.Max(GetComponent<Dropdown>().options.Count - 6, 0);
            battleStarter.PlayerSetting();


        }

        public void CallBackClick()
        {
            PointerEventData returnPointerData = new PointerEventData(EventSystem.current);
            returnPointerData.button = PointerEventData.InputButton.Left;
            
            // Sends a synthetic left click to this object, which the Dropdown handles like a real
            // click.
            ExecuteEvents.Execute(gameObject, returnPointerData, ExecuteEvents.pointerClickHandler);

            if(!coroutine.IsNull())
            {
                // A coroutine started by name is stopped by name, so the earlier ChangePosition
                // ends before a new one starts.
                StopCoroutine("ChangePosition");
                coroutine = null;
            }
            coroutine = StartCoroutine("ChangePosition");
            
        }

        public IEnumerator ChangePosition()
        {
            while (true)
            {
                // 親コンテンツ取得
                GameObject content;
                // Polls once per frame until an object named Content exists. If none ever appears,
                // the loop runs until the coroutine is stopped.
                if ((content = GameObject.Find("Content")) != null)
                {
                    content.transform.localPosition = new Vector3(content.transform.localPosition.x, posion * ysize, content.transform.localPosition.z);
                    Debug.Log(content.gameObject.name + ".localPosition=" + content.transform.localPosition);

                    break;
                }

                yield return null;
            }

            Debug.Log("コルーチン終了");
            yield break;
        }
    }
}
