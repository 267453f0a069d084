using UnityEngine;

namespace CoreSystem.SoundManager
{
    public class SoundManager5 : MonoBehaviour
    {
    }
}
