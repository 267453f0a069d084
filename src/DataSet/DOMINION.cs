namespace DataSet
{
    /// <summary>
    /// Dominion numbers (DivisionData.dominion).
    /// </summary>
    public static class DOMINION
    {
        public const int PLAYER = 0;
    }
}
