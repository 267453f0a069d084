namespace FunctionDataSets
{
    public class ItemDataFunction : FunctionDataSetBase
    {
        public void AddNumber(string id, int n)
        {
            throw new System.NotImplementedException();
        }

        public void AddNumberDE(string id, int n = 1)
        {
            throw new System.NotImplementedException();
        }

        public void UseNumber(string id, int n)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveNumber(string id, int n)
        {
            throw new System.NotImplementedException();
        }

        public bool CheckOpen(string id)
        {
            throw new System.NotImplementedException();
        }

        public bool CheckNumber(string id)
        {
            throw new System.NotImplementedException();
        }
    }
}
