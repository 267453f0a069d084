using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One side's special gauge. The values run from the value before the change to the value
    /// after it; the last one stays shown.
    /// </summary>
    public class SpecialGaugeControl : MonoBehaviour
    {
        public List<float> values = new List<float>();

        public void SetValues(List<float> list, int side)
        {
            values = list;
            Debug.Log("奥義ゲージ[" + side + "]：" + string.Join("/", list));
        }
    }
}
