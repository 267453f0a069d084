using UnityEngine;

namespace BattleSystem.Selnevex
{
    public class TestMain : MonoBehaviour
    {
    }
}
