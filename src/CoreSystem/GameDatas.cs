namespace CoreSystem
{
    /// <summary>
    /// The game's data in play: boot (master data, a save, the function objects) and saving to a
    /// slot.
    /// </summary>
    public class GameDatas
    {
        public static GameDatas Instance;

        // True right after a save was loaded (names and autosaves are then suppressed).
        public static bool isLoaded;

        // Above 0 offers the debug scenario.
        public static int debugLevel;

        /// <summary>
        /// Writes the user save to a slot file in the save folder, with the thumbnail path.
        /// </summary>
        public void SaveUserDatasCall(int slot, string thumbPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
