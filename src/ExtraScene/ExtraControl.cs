namespace ExtraScene
{
    public static class ExtraControl
    {
        // Which replay list the extra (recollection) menu shows.
        public static ExtraMode Extramode;
    }
}
