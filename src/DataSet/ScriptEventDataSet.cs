namespace DataSet
{
    /// <summary>
    /// A line of battle dialogue: script id, type (0 before, 1 after a win, 2 after a loss), side
    /// and speaker.
    /// </summary>
    public class ScriptEventDataSet
    {
        public int id;
        public int type;
        public int side;
        public string name;
        public string image;
        public string voice;
        public string text;
    }

    public class LDScriptEventDataSet : LDDataSetBase<LDScriptEventDataSet, ScriptEventDataSet>
    {
    }
}
