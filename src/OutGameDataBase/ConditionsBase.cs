namespace OutGameDataBase
{
    public class ConditionsBase
    {
        public virtual bool GetConditions(object id)
        {
            return true;
        }
    }
}
