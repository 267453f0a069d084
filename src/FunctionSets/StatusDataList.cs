using System.Collections.Generic;

namespace FunctionSets
{
    public class StatusDataList : List<StatusData>
    {
    }
}
