using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// An item in the save: number held, whether it was ever obtained (open), and for crests and
    /// equipment the count obtained (COUNTDE).
    /// </summary>
    public class ItemData
    {
        public string id;
        public int number;
        public bool open;
        public int COUNTDE;

        [JsonIgnore]
        public ItemDataSet datas;

        [JsonIgnore]
        public string name
        {
            get { return datas.name; }
        }

        [JsonIgnore]
        public int rare
        {
            get { return datas.rare; }
        }

        [JsonIgnore]
        public int costDE
        {
            get { return datas.costDE; }
        }
    }
}
