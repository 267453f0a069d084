/*
 * OnShow only writes a fixed message to the Unity debug log.
 */
using UnityEngine;

namespace CoreSystem
{
    public class OptionControl
    {
        public static void OnShow()
        {
            Debug.Log("オプション表示");
        }
    }
}
