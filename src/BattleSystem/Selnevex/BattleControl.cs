using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class BattleControl : MonoBehaviour
    {
    }
}
