using CoreSystem.AdvSystem;

namespace CoreSystem
{
    /// <summary>
    /// Per-save state beside UserDataSet: story flags, the dialog queue and the scene log.
    /// </summary>
    public class GameDataSaveSet
    {
        public static GameDataSaveSet Instance;

        public AdvDataControl advDataControlUser = new AdvDataControl();
        public UserControlDataSet userControlDataSet = new UserControlDataSet();
    }

    public class UserControlDataSet
    {
        public DataFlagSet Flg = new DataFlagSet();
        public InformationCutinQueueDataQueue DialogQueue = new InformationCutinQueueDataQueue();
    }
}
