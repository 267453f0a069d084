using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The cursor over the targeted enemy.
    /// </summary>
    public class TargetMarkControl : MonoBehaviour
    {
        public bool isMove;

        public void Switch(bool sw)
        {
            gameObject.SetActive(sw);
            if (!sw) { isMove = false; }
        }

        public void MoveStart()
        {
            isMove = true;
        }
    }
}
