using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Active skill master row. effect holds up to ACTIVESKILLDATASET_EFFECT effect slots.
    /// </summary>
    public class ActiveSkillDataSet
    {
        public string id;
        public string name;
        public string card;
        public string header;
        public string icon;
        public string comment;
        public int mp;
        public int speed;
        public int range;
        public int category;
        public int type;
        public int classification;
        public int target;
        public int count;
        public int displayTarget;
        public RecastData recast = new RecastData();
        public List<int> attribute = DataSetDef.SetInitialize(DataSetDef.STR_ATTRIBUTE.Count, 0);
        public List<SkillData> effect = new List<SkillData>();
        public List<string> voice = new List<string>();
        public List<string> fx1 = new List<string>();
        public List<string> fx2 = new List<string>();
        public string fx3;
        public List<string> sound1 = new List<string>();
        public List<string> sound2 = new List<string>();
        public string sound3;
    }

    /// <summary>
    /// Recast of a skill: turns to wait after use.
    /// </summary>
    public class RecastData
    {
        public int cost;
    }

    /// <summary>
    /// One effect slot of an active skill: the effect id (its first two letters pick the handler),
    /// power and accuracy with their growth per skill level.
    /// </summary>
    public class SkillData
    {
        public string id;
        public string name;
        public int scope;
        public int power;
        public int accuracy;
        public List<int> growth = DataSetDef.SetInitialize(2, 0);

        /// <summary>
        /// [0] power and [1] accuracy at the given skill level.
        /// </summary>
        public List<int> GetPower(int level)
        {
            return new List<int> { power + level * growth[0], accuracy + level * growth[1] };
        }
    }

    public class LDActiveSkillDataSet : LDDataSetBase<LDActiveSkillDataSet, ActiveSkillDataSet>
    {
    }
}
