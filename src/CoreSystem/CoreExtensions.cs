namespace CoreSystem
{
    public static class CoreExtensions
    {
        /// <summary>
        /// True for null, and for a UnityEngine.Object that has been destroyed.
        /// </summary>
        public static bool IsNull(this object o)
        {
            if (o is UnityEngine.Object uo)
            {
                return uo == null;
            }
            return o == null;
        }
    }
}
