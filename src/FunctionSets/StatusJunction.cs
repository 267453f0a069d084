/*
 * Abstract provider of three status lists; _user re-reads the static UserDataSet.Save on every
 * access and never caches it.
 */
namespace FunctionSets
{
    public abstract class StatusJunction
    {
        public UserDataSet _user
        {
            get { return UserDataSet.Save; }
        }

        public abstract StatusDataList GetCharaStatusList();

        public abstract StatusDataList GetCharaStatusListFront();

        public abstract StatusDataList GetUnitStatusList();
    }
}
