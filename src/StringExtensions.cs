public static class StringExtensions
{
    /// <summary>
    /// True for null and for "".
    /// </summary>
    public static bool IsEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }
}
