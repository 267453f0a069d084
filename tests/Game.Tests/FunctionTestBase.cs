using System;
using System.IO;
using CoreSystem;
using DataSet;

namespace Game.Tests
{
    /// <summary>
    /// Boots a shipped save (the battle save: a party of five, シン with the crest g2000 and the
    /// sword e4000) with a save folder of its own, as the game's start does.
    /// </summary>
    public abstract class FunctionTestBase : IDisposable
    {
        private readonly string saveDirBefore = Environment.GetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE);
        private readonly string dir = Path.Combine(Path.GetTempPath(), "func-test-" + Guid.NewGuid().ToString("N"));

        protected FunctionTestBase(string save = "battle.json")
        {
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, dir);
            GameDatas.Boot(Path.Combine(AssetLoad.AssetsPath, "save", save));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, saveDirBefore);
            GameDatas.isLoaded = false;
        }

        protected static UserDataSet U
        {
            get { return UserDataSet.Save; }
        }

        protected static FunctionDataSet F
        {
            get { return FunctionDataSet.Instance; }
        }

        protected static DivisionData Div(int n)
        {
            return U.divisions.player[n];
        }

        protected static int Number(string itemId)
        {
            return U.itemData.GetItem(itemId).number;
        }
    }
}
