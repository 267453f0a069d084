namespace FunctionSets
{
    public abstract class StatusJunction
    {
        public abstract StatusDataList GetCharaStatusList();

        public abstract StatusDataList GetCharaStatusListFront();

        public abstract StatusDataList GetUnitStatusList();
    }
}
