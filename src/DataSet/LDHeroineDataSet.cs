using System.Collections.Generic;

namespace DataSet
{
    public class LDHeroineDataSet : List<HeroineDataSet>
    {
        public static LDHeroineDataSet Instance;
    }
}
