/*
 * Keeps two voice lines for each of five situations, each array starting as two null entries to
 * fill.
 */
namespace FunctionSets
{
    /// <summary>
    /// Two voice lines per situation.
    /// </summary>
    public class StatusVoiceData
    {
        public string[] inDungeon = new string[2];
        public string[] events = new string[2];
        public string[] treasure = new string[2];
        public string[] camp = new string[2];
        public string[] goal = new string[2];
    }
}
