using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class ParticlePlayer : MonoBehaviour
    {
    }
}
