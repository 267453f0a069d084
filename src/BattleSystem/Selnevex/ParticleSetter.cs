using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Set on each particle prefab: how the particle plays, whether it has hit, and how long the
    /// hit shakes.
    /// </summary>
    public class ParticleSetter : MonoBehaviour
    {
        public enum Lavel { Aura, Bomb, Direction, Emission, Laser, Misc, Shot, Slash, Hits }

        public Lavel lavel;
        public bool isHit;
        public float shakeDelay;
    }
}
