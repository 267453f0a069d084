namespace DataSetDefine
{
    /// <summary>Value of BTLDefData.RUNNegateSkill when an invincibility skill took the hit.</summary>
    public enum NegateSkill
    {
        RunNegate = 2,
    }
}
