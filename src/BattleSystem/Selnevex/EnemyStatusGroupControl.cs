using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The enemy status panels as a group: which enemy is the player's target.
    /// </summary>
    public class EnemyStatusGroupControl : MonoBehaviour
    {
        [SerializeField] private BattleView view;

        public int target;

        public void SetTargetMark()
        {
            view.ShowSpriteEnemyTarget(target);
        }
    }
}
