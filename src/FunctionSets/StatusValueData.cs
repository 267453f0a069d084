/*
 * One stat's numbers as public fields, all zero until set.
 */
namespace FunctionSets
{
    public class StatusValueData
    {
        public int now;
        public int max;
        public int next;
        public int add;
        public float par;
    }
}
