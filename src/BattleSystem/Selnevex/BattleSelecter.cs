using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class BattleSelecter : MonoBehaviour
    {
    }
}
