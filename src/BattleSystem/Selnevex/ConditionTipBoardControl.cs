using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// A condition tip shown over a status panel.
    /// </summary>
    public class ConditionTipBoardControl : MonoBehaviour
    {
        public void Deleted()
        {
            Destroy(gameObject);
        }
    }
}
