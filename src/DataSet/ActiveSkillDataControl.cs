using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// All owned active skills; skills[k].index == k. Units refer to them through activeIndex.
    /// </summary>
    public class ActiveSkillDataControl
    {
        public List<ActiveSkillData> skills = new List<ActiveSkillData>();

        /// <summary>
        /// The first owned skill with this master id, or null.
        /// </summary>
        public ActiveSkillData GetActiveSkill(string id)
        {
            return skills.Find(a => a.datas != null && a.datas.id == id);
        }

        /// <summary>
        /// Adds an owned skill of master id at level and returns its index.
        /// </summary>
        internal int Add(string id, int level)
        {
            ActiveSkillData asd = new ActiveSkillData();
            asd.index = skills.Count;
            asd.id = id;
            asd.level = level;
            asd.datas = LDActiveSkillDataSet.Instance.Find(a => a.id == id);
            skills.Add(asd);
            return asd.index;
        }

        /// <summary>
        /// Lowers recast by subRecast and charge by subCharge, not below limit (an index of
        /// NONINDEX or outside the list does nothing).
        /// </summary>
        public void SubRecastCharge(int index, int subRecast, int subCharge, int limit)
        {
            if (index <= DataSetDef.NONINDEX || index >= skills.Count)
            {
                return;
            }
            ActiveSkillData asd = skills[index];
            if (asd.recast > limit)
            {
                asd.recast = asd.recast - subRecast < limit ? limit : asd.recast - subRecast;
            }
            if (asd.charge > limit)
            {
                asd.charge = asd.charge - subCharge < limit ? limit : asd.charge - subCharge;
            }
        }
    }
}
