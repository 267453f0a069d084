using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class StatusControl : MonoBehaviour
    {
    }
}
