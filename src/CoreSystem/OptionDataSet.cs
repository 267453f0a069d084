namespace CoreSystem
{
    /// <summary>
    /// Player options.
    /// </summary>
    public class OptionDataSet
    {
        public static OptionDataSet Save;

        public BattleOption battleOption = new BattleOption();
    }

    /// <summary>
    /// Battle options: auto play, click waits (seconds), effects shown, script display (0 always,
    /// 1 hide seen, 2 hide all), tooltip delay and 3D stage display.
    /// </summary>
    public class BattleOption
    {
        public bool auto;
        public int autoType;
        public bool click;
        public float clickWait;
        public float waitTime;
        public bool particle = true;
        public bool viewCutin = true;
        public bool viewPlate = true;
        public int script;
        public float tooltip;
        public bool display = true;
    }
}
