using System.Collections.Generic;
using DataSet;

namespace FunctionSets
{
    public class ItemsJunctionFunction
    {
        public StatusData GetData(ItemData item, int mode, object extra)
        {
            throw new System.NotImplementedException();
        }

        public List<DivisionData> GetCharaSetItem(string itemId)
        {
            throw new System.NotImplementedException();
        }

        public List<int> GetActiveSkillMPRecast(ActiveSkillData asd)
        {
            throw new System.NotImplementedException();
        }
    }
}
