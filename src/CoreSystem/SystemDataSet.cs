namespace CoreSystem
{
    /// <summary>
    /// State shared by every save: system flags and the gallery log (scenes and BGM).
    /// </summary>
    public class SystemDataSet
    {
        public static SystemDataSet Save;

        public DataFlagSet Flg = new DataFlagSet();
        public AdvDataControl advDataControl = new AdvDataControl();
    }
}
