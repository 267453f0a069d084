namespace CoreSystem.RootManager
{
    /// <summary>
    /// The root manager's save labels and branch overrides.
    /// </summary>
    public class RootManagerSaveNode
    {
        public string SaveName = string.Empty;
        public string SaveSubName = string.Empty;
        // Names a branch the next branching node follows (ChkRMode sets "isRMode").
        public string over = string.Empty;
        // Slot 0 names the branch a branching node follows when over does not apply.
        public string[] overflag = { string.Empty };
    }
}
