using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class BattleCalc : MonoBehaviour
    {
    }
}
