using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Progress of the save: story position, difficulty, resources, the current battle and the
    /// battle scripts already seen.
    /// </summary>
    public class GameData
    {
        public int chapter;
        // 1 law, 2 chaos, 3 true, 4 gameover.
        public int route;
        // 0 normal, 1 ADV mode.
        public int gameMode;
        public bool fix;
        public int clear;
        public int chaos;
        public int progress;
        public int difficulty;
        public int difficulty2;
        public bool weakening;
        public MissionDataSet missionData;
        public WeekTimeData weekTime = new WeekTimeData();
        public BattleData battleData = new BattleData();
        public ScriptLog scripts = new ScriptLog();

        // [0] gold, [1] ether.
        public List<int> resource = DataSetDef.SetInitialize(2, 0);
    }

    public class WeekTimeData
    {
        public int time;
    }

    /// <summary>
    /// The battle to fight: stage field and point (-1 random), enemy party (index into the
    /// enemy party master), round, and result (0 undecided, -1 won, 1 wiped out).
    /// </summary>
    public class BattleData
    {
        public string field;
        public int point = DataSetDef.NONINDEX;
        public int enemyData;
        public int round;
        public int result;
    }

    /// <summary>
    /// Battle script ids already seen.
    /// </summary>
    public class ScriptLog
    {
        public List<int> seen = new List<int>();

        public bool this[int id]
        {
            get { return seen.Contains(id); }
            set
            {
                if (!value)
                {
                    seen.Remove(id);
                }
                else if (!seen.Contains(id))
                {
                    seen.Add(id);
                }
            }
        }
    }
}
