/*
 * Plain field holder for one skill entry; value is an int array, null until assigned.
 */
namespace FunctionSets
{
    public class StatusSkillData
    {
        public string id;
        public string name;
        public string comment;
        public string image;
        public string header;
        public string icon;
        public int index;
        public int[] value;
    }
}
