namespace DataSet
{
    /// <summary>
    /// A mission master record. display is the scenario name: the graph node and scene-log name.
    /// </summary>
    public class MissionDataSet
    {
        public string ident;
        public string display;
        // The last scenario required before it (empty: none); for y/z the heroine's lastScenario.
        public string preScenario;
        // A scene that must already be seen (empty: none).
        public string openScenario;
        public string[] comments;
    }
}
