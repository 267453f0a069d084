using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The result window: gold, ether, each unit's experience, level-up and proficiency, and the
    /// items found. It stays open until a click.
    /// </summary>
    public class BattleResultControl : MonoBehaviour
    {
        public bool isShow;
        public List<string> lines = new List<string>();

        public IEnumerator Initialize(ResultCode code)
        {
            lines = new List<string>();
            lines.Add("ゴールド +" + code.gold);
            lines.Add("エーテル +" + code.ether);
            foreach (ResultCode.ResultUnitDatas u in code.units)
            {
                // exp holds the start fraction, 1.0 per level gained, then the end fraction.
                int gained = u.exp.Count - 2;
                lines.Add(string.Format("[{0}] Lv{1}{2} EXP +{3} ({4:0.000} -> {5:0.000}) 習熟度 {6} -> {7}",
                    u.index, u.level, u.levelUp ? " -> Lv" + (u.level + gained) + " LEVEL UP" : string.Empty, u.gainExp,
                    u.exp[0], u.exp[u.exp.Count - 1], u.proficiency[0], u.proficiency[1]));
            }
            foreach (ResultCode.ResultTreasureDatas t in code.treasure)
            {
                lines.Add(string.Format("入手 {0} x{1} (rare {2})", t.name, t.number, t.rare));
            }
            isShow = true;
            gameObject.SetActive(true);
            foreach (string l in lines) { Debug.Log("戦闘結果：" + l); }
            yield return null;
            yield return new CoreSystem.WaitForSecondsSkipFunc(-1, () => !Input.anyKeyDown);
            isShow = false;
            gameObject.SetActive(false);
            Debug.Log("戦闘結果を閉じる");
        }
    }
}
