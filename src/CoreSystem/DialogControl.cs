namespace CoreSystem
{
    public class DialogControl
    {
        /// <summary>
        /// True while a dialog is open; the battle view holds its cues meanwhile.
        /// </summary>
        public static bool isDialog;
    }
}
