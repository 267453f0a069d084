using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class EnemyStatusGroupControl : MonoBehaviour
    {
    }
}
