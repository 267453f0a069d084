namespace DataSet
{
    /// <summary>
    /// A heroine's save data.
    /// </summary>
    public class HeroineData
    {
        public string advId;
        public bool scenarioSelectable;
        public string lastScenario = string.Empty;
        public string lastSpawnScenario = string.Empty;
        public bool joinedAdv;

        // The n-th master record of this heroine.
        public HeroineDataSet SetStatusData(int n)
        {
            return LDHeroineDataSet.Instance.FindAll(a => a.advId == advId)[n];
        }
    }
}
