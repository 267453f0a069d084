using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class CardCommandControl : MonoBehaviour
    {
    }
}
