namespace DataSetDefine
{
    /// <summary>Active skill category: 0 is a normal (physical) attack.</summary>
    public enum AttackType
    {
        NORMAL = 0,
    }
}
