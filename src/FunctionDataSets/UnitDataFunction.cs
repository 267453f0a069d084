using DataSet;

namespace FunctionDataSets
{
    /// <summary>
    /// The player's characters: unit number n is unitData.player[n], whose id is "c10nn".
    /// </summary>
    public class UnitDataFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Whether character n has joined (released, as DivisionDataFunction.SetUnit reads it).
        /// </summary>
        public bool CheckRelease(int n)
        {
            return _user.unitData.player[n].release != -1;
        }

        /// <summary>
        /// True for a character that has joined but whose division is not in the party.
        /// </summary>
        public bool CheckNotSet(string charId)
        {
            UnitData ud = _user.unitData.GetPlayerDic(charId);
            return ud.release != -1 && !_user.partys.player.division.Contains(ud.DIVISION);
        }

        public int GetLevelPlayer(string charId)
        {
            return _user.unitData.GetPlayerDic(charId).LEVEL;
        }

        /// <summary>
        /// Sets the level (lower ones too) through the experience of that level, then the stats.
        /// </summary>
        public void SetLevelPlayer(string charId, int level)
        {
            UnitData ud = _user.unitData.GetPlayerDic(charId);
            ud.levelData.exp = _funcDS.calcStatusF.GetExp(level);
            ud.GetStatusRefresh(ud.dominion);
        }

        public int GetExpPlayer(string charId)
        {
            return _user.unitData.GetPlayerDic(charId).levelData.exp;
        }

        public int GetProficiencyPlayer(string charId)
        {
            return _user.unitData.GetPlayerDic(charId).proficiency;
        }

        public void SetProficiencyPlayer(string charId, int proficiency)
        {
            _user.unitData.GetPlayerDic(charId).proficiency = proficiency;
        }
    }
}
