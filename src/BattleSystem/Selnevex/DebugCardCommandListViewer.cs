/*
 * Declares an empty MonoBehaviour; as a component it adds no behaviour.
 */
using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class DebugCardCommandListViewer : MonoBehaviour
    {
    }
}
