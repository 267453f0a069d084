/*
 * Places a tooltip RectTransform at a given position, pushed inward by its own size so it stays
 * inside a 1280-wide area.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DataSet;
using static UserDataSet;

namespace BattleSystem.Selnevex
{
    public class TooltipControl : MonoBehaviour
    {
        public BattleView view;
        public TextMeshProUGUI text;

        private UnitData unitdata;

        private List<UnitData> players => Save.unitData.player;
        private List<UnitData> enemys => Save.unitData.enemy;

        public void SetPostion(Vector3 pos)
        {
            // Example with sizeDelta (300, 100): pos (100, 50) becomes (320, 100), because y is
            // raised to the height and x to the width plus 20; pos.x 1100 is at least 980, so it
            // becomes 1000.
            if(pos.y <= GetComponent<RectTransform>().sizeDelta.y) pos.y = GetComponent<RectTransform>().sizeDelta.y;
            if(pos.x <= GetComponent<RectTransform>().sizeDelta.x) pos.x = GetComponent<RectTransform>().sizeDelta.x + 20f;
            if(pos.x >= 1280f - GetComponent<RectTransform>().sizeDelta.x) pos.x = 1280f - GetComponent<RectTransform>().sizeDelta.x + 20f;
            GetComponent<RectTransform>().position = pos;
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
