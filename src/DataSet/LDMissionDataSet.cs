using System.Collections.Generic;

namespace DataSet
{
    public class LDMissionDataSet : List<MissionDataSet>
    {
        public static LDMissionDataSet Instance;
    }
}
