namespace DataSet
{
    /// <summary>
    /// The six stats, used for base values, growth and modifiers.
    /// </summary>
    public class AbilityBase
    {
        public int hp;
        public int mp;
        public int pow;
        public int def;
        public int tec;
        public int mnd;

        public void Init()
        {
            hp = 0;
            mp = 0;
            pow = 0;
            def = 0;
            tec = 0;
            mnd = 0;
        }
    }
}
