using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// A stack of modal canvases (the top one takes the clicks) and a click lock.
    /// </summary>
    public class CoreModalControl : MonoBehaviour
    {
        public static CoreModalControl Instance { get; private set; }

        private List<GameObject> modals = new List<GameObject>();

        public bool isLock;

        private void Awake()
        {
            Instance = this;
        }

        public void ActiveModal(GameObject modal)
        {
            modals.Add(modal);
        }

        public void RestorModal()
        {
            if (modals.Count == 0) { return; }
            modals.RemoveAt(modals.Count - 1);
        }

        public void SetLock(bool sw)
        {
            isLock = sw;
        }
    }
}
