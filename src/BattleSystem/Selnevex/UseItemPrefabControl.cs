using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// One row of the item window.
    /// </summary>
    public class UseItemPrefabControl : MonoBehaviour
    {
        public void CancelSelsectAlly()
        {
            throw new System.NotImplementedException();
        }
    }
}
