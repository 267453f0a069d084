using UnityEngine;

namespace CoreSystem
{
    public class OptionControl
    {
        /// <summary>
        /// True while the option window is open.
        /// </summary>
        public static bool isShow;

        public static void OnShow()
        {
            Debug.Log("オプション表示");
            isShow = true;
        }
    }
}
