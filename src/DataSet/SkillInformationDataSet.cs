namespace DataSet
{
    /// <summary>
    /// Explanation text of a skill id.
    /// </summary>
    public class SkillInformationDataSet
    {
        public string id;
        public string comment;
        // Divisor from the stored amount to the shown one (0 or 1: shown as stored).
        public int divide;
    }

    public class LDSkillInformationDataSet : LDDataSetBase<LDSkillInformationDataSet, SkillInformationDataSet>
    {
    }
}
