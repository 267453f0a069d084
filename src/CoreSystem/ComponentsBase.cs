/*
 * Base for MonoBehaviours that must implement resetting and setting control components.
 */
using UnityEngine;

namespace CoreSystem
{
    public abstract class ComponentsBase : MonoBehaviour
    {
        public abstract void ResetControlComponents();

        public abstract void SetControlComponents();
    }
}
