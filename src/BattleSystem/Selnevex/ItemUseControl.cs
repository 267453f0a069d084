using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class ItemUseControl : MonoBehaviour
    {
    }
}
