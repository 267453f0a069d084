namespace DataSet
{
    /// <summary>
    /// A heroine master record.
    /// </summary>
    public class HeroineDataSet
    {
        public string advId;
        // 4: may still join while the unitUnchanging flag is set.
        public int type;
        public string unitId;
        public string origin;
    }
}
