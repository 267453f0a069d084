/*
 * A plain List of cut-in entries, each an index plus data and type strings.
 */
using System.Collections.Generic;

namespace CoreSystem.AdvSystem
{
    public class InformationCutinQueueData
    {
        public int index;
        public string data;
        public string type;
    }

    public class InformationCutinQueueDataQueue : List<InformationCutinQueueData>
    {
    }
}
