namespace FunctionDataSets
{
    public class UnitDataFunction : FunctionDataSetBase
    {
        public bool CheckRelease(int n)
        {
            throw new System.NotImplementedException();
        }

        public bool CheckNotSet(string charId)
        {
            throw new System.NotImplementedException();
        }

        public int GetLevelPlayer(string charId)
        {
            throw new System.NotImplementedException();
        }

        public void SetLevelPlayer(string charId, int level)
        {
            throw new System.NotImplementedException();
        }

        public int GetExpPlayer(string charId)
        {
            throw new System.NotImplementedException();
        }

        public int GetProficiencyPlayer(string charId)
        {
            throw new System.NotImplementedException();
        }

        public void SetProficiencyPlayer(string charId, int proficiency)
        {
            throw new System.NotImplementedException();
        }
    }
}
