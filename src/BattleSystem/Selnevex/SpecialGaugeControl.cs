using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class SpecialGaugeControl : MonoBehaviour
    {
    }
}
