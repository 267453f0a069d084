namespace DataSetDefine
{
    public static class Skill
    {
        /// <summary>Values of BattleSkillWork.atkType: 0 physical without attribute, 1 physical with one, 2 spell.</summary>
        public enum SK001Type
        {
            Physical = 1,
            Spell = 2,
        }
    }
}
