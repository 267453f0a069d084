namespace DataSetDefine
{
    /// <summary>A double the battle rules can cast from float and take the square root of.</summary>
    public struct DOUBLE
    {
        private double val;

        public DOUBLE(double v)
        {
            val = v;
        }

        public double Sqrt
        {
            get { return System.Math.Sqrt(val); }
        }

        public static implicit operator DOUBLE(double v)
        {
            return new DOUBLE(v);
        }

        public static implicit operator double(DOUBLE d)
        {
            return d.val;
        }

        public override string ToString()
        {
            return val.ToString();
        }
    }
}
