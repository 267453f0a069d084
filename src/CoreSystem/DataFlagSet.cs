using System.Collections.Generic;

namespace CoreSystem
{
    /// <summary>
    /// String-keyed flags and values (bool, string, ...).
    /// </summary>
    public class DataFlagSet : Dictionary<string, object>
    {
    }
}
