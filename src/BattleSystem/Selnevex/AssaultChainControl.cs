using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class AssaultChainControl : MonoBehaviour
    {
    }
}
