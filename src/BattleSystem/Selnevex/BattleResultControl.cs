using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class BattleResultControl : MonoBehaviour
    {
    }
}
