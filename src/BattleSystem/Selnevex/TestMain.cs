using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Debug actions for BattleExec.CreateActionTagList(int, int).
    /// </summary>
    public class TestMain : MonoBehaviour
    {
        public List<ActionCode> CreateActionTagCode(int c, int s)
        {
            throw new System.NotImplementedException();
        }
    }
}
