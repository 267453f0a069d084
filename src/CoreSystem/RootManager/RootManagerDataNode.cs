using System.Collections.Generic;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// One node of the story graph, read from the graph file.
    /// </summary>
    public class RootManagerDataNode
    {
        public string guid;
        public string group;
        public string Name;
        public int nodeModeType;
        public int sceneType;
        // Graph values this node sets (ints, as ParameterGetter expects).
        public Dictionary<string, int> set;
        public List<string> tags = new List<string>();
        // Public methods of the node event class, "Name" or "Name(arg,...)".
        public List<string> calls = new List<string>();
        public string next;
        // branch name -> port -> guid
        public Dictionary<string, Dictionary<string, string>> branches;
    }
}
