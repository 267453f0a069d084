public static class FloatExtensions
{
    public static float Sqrt(this float f)
    {
        return (float)System.Math.Sqrt(f);
    }
}
