/*
 * A named List<StatusData>; the second constructor copies any sequence of sheets into it.
 */
using System.Collections.Generic;

namespace FunctionSets
{
    public class StatusDataList : List<StatusData>
    {
        public StatusDataList()
        {
        }

        public StatusDataList(IEnumerable<StatusData> list) : base(list)
        {
        }
    }
}
