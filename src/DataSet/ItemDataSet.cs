namespace DataSet
{
    /// <summary>
    /// Item master row. flags: 1 crest or equipment (counted with AddNumberDE), 2 an item with an
    /// active skill (active.id).
    /// </summary>
    public class ItemDataSet
    {
        public string id;
        public string name;
        public string image;
        public int rare;
        public int flags;
        public int costDE;
        public ActiveSlot active = new ActiveSlot();
    }

    public class LDItemDataSet : LDDataSetBase<LDItemDataSet, ItemDataSet>
    {
    }
}
