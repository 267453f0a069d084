using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class StageLoader : MonoBehaviour
    {
    }
}
