namespace DataSet
{
    /// <summary>
    /// Passive skill master row; active is the icon suffix.
    /// </summary>
    public class PassiveDataSet
    {
        public string id;
        public string name;
        public string comment;
        public string active;
    }

    public class LDPassiveDataSet : LDDataSetBase<LDPassiveDataSet, PassiveDataSet>
    {
    }
}
