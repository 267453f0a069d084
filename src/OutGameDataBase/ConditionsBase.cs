using CoreSystem;

namespace OutGameDataBase
{
    /// <summary>
    /// Base of the condition classes that decide whether a master record may be offered.
    /// </summary>
    public abstract class ConditionsBase
    {
        // Resolved on every access, so they follow the current save (the store the node events write).
        protected UserDataSet _userData
        {
            get { return UserDataSet.Save; }
        }

        protected DataFlagSet _Flg
        {
            get { return GameDataSaveSet.Instance.userControlDataSet.Flg; }
        }

        public abstract bool GetConditions(object id);
    }
}
