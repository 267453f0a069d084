namespace DataSet
{
    /// <summary>
    /// Explanation text of a skill id.
    /// </summary>
    public class SkillInformationDataSet
    {
        public string id;
        public string comment;
    }

    public class LDSkillInformationDataSet : LDDataSetBase<LDSkillInformationDataSet, SkillInformationDataSet>
    {
    }
}
