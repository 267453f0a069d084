namespace DataSet
{
    /// <summary>
    /// The kind of a skill effect id (Invalid for effects that are not a buff or debuff).
    /// </summary>
    public class SkillClassDataSet
    {
        public string id;
        public DataSetDef.ENUM_SKILLTYPE type;
    }

    public class LDSkillClassDataSet : LDDataSetBase<LDSkillClassDataSet, SkillClassDataSet>
    {
        /// <summary>
        /// The row of this id; an id without a row is Invalid.
        /// </summary>
        public SkillClassDataSet getClassFindId(string id)
        {
            SkillClassDataSet ret = Find(a => a.id == id);
            return ret ?? new SkillClassDataSet { id = id, type = DataSetDef.ENUM_SKILLTYPE.Invalid };
        }
    }
}
