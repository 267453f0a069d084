using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class InformationScroll : MonoBehaviour
    {
    }
}
