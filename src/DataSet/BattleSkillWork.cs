namespace DataSet
{
    public class BattleSkillWork
    {
        public class BTLCommand
        {
        }

        public class BTLDefDataList
        {
        }

        public class BTLDefData
        {
        }

        public class NegateSkill
        {
        }

        public class AttributeDamageList
        {
        }
    }
}
