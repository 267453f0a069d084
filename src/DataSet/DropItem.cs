namespace DataSet
{
    /// <summary>
    /// An item drop: item id, name, chance (per mille) and number.
    /// </summary>
    public class DropItem
    {
        public string id;
        public string name;
        public int rate;
        public int number;

        public DropItem()
        {
        }

        public DropItem(DropItem src)
        {
            id = src.id;
            name = src.name;
            rate = src.rate;
            number = src.number;
        }
    }
}
