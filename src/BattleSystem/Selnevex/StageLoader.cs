using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Loads the 3D stage of a battle; positions are its four stage points.
    /// </summary>
    public class StageLoader : MonoBehaviour
    {
        public List<Transform> positions;

        public string scene;

        public IEnumerator LoadStageScene(string scene)
        {
            this.scene = scene;
            Debug.Log("ステージ読込：" + scene);
            yield return null;
        }
    }
}
