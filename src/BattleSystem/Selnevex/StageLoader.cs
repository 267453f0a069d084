using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Loads the 3D stage of a battle; positions are its four stage points. Stand-in: engine scenes
    /// are not shipped, so it only logs the stage and waits a frame.
    /// </summary>
    public class StageLoader : MonoBehaviour
    {
        public List<Transform> positions;

        public IEnumerator LoadStageScene(string scene)
        {
            Debug.Log("ステージ読込：" + scene);
            yield return null;
        }
    }
}
