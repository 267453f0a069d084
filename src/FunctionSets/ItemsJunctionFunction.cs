using System.Collections.Generic;
using DataSet;

namespace FunctionSets
{
    /// <summary>
    /// Item sides of the status sheets.
    /// </summary>
    public class ItemsJunctionFunction
    {
        /// <summary>
        /// The sheet of an item (null for none): id, name, image and rarity as rank. The status
        /// sheets ask with mode 0 and no extra.
        /// </summary>
        public StatusData GetData(ItemData item, int mode, object extra)
        {
            if (item == null)
            {
                return null;
            }
            StatusData ret = new StatusData();
            ret.id = item.id;
            ret.name = item.name;
            ret.image = item.datas.image;
            ret.rank = item.rare;
            return ret;
        }

        /// <summary>
        /// The player divisions that have the unit of this item set.
        /// </summary>
        public List<DivisionData> GetCharaSetItem(string itemId)
        {
            return UserDataSet.Save.divisions.player.FindAll(a => FunctionDataSet.Instance.divisionDataF.CheckSetItem(a, itemId));
        }

        /// <summary>
        /// [0] the MP cost and [1] the recast turns of an active skill.
        /// </summary>
        public List<int> GetActiveSkillMPRecast(ActiveSkillData asd)
        {
            return new List<int> { asd.mp, asd.datas.recast.cost };
        }
    }
}
