/*
 * Gives each story test its own setup: the save-folder environment variable points at a new
 * temporary directory, the game data boots, a RootManager is built over a DefaultNodeEventClass,
 * and console output then goes into log. Dispose undoes this in reverse: it restores the console
 * and the variable, resets several static game settings and deletes the folder. The helpers run
 * nodes by name, pick choices by their text, and read user data, flags, the dialog queue and slot
 * files.
 */
using System;
using System.IO;
using CoreSystem;
using CoreSystem.RootManager;
using DataSet;
using ExtraScene;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
    /// <summary>
    /// Boots the new-game save with a save folder of its own and builds the root manager with the
    /// default node event class, as the story start does; the printed lines are kept in log.
    /// </summary>
    public abstract class StoryTestBase : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the value set
        /// before the test. Dispose writes it back, and a null here removes the variable again.
        /// </summary>
        private readonly string saveDirBefore = Environment.GetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE);
        private readonly TextWriter stdout = Console.Out;
        /// <summary>
        /// The "N" format gives a hex name with no dashes, so each instance gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "story-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter log = new StringWriter();
        protected readonly DefaultNodeEventClass ev = new DefaultNodeEventClass();
        protected readonly RootManager root;

        protected StoryTestBase()
        {
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, dir);
            GameDatas.Boot();
            root = new RootManager(ev);
            // The console is redirected last, so output from Boot and from building the
            // RootManager still goes to the real console, and log holds only lines printed during
            // the test.
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, saveDirBefore);
            // These statics outlive the instance, so they are reset here to keep one test's state
            // out of the next.
            GameDatas.isLoaded = false;
            GameDatas.debugLevel = 0;
            ExtraControl.Extramode = ExtraMode.ALL;
            // The folder may never have been created, and a recursive delete removes any save
            // files written into it.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        protected static UserDataSet U
        {
            get { return UserDataSet.Save; }
        }

        protected static FunctionDataSet F
        {
            get { return FunctionDataSet.Instance; }
        }

        protected static DataFlagSet Flg
        {
            get { return GameDataSaveSet.Instance.userControlDataSet.Flg; }
        }

        protected bool Run(string node)
        {
            return root.Run(RootManager.GetNameToGuid(node));
        }

        protected bool Choose(string choice)
        {
            // Choice text that is not in root.choices gives IndexOf -1, and that -1 is passed to
            // Choose unchanged.
            return root.Choose(root.choices.IndexOf(choice));
        }

        protected static HeroineData Hero(string advId)
        {
            // Returns null when no heroine has this advId.
            return U.heroineData.Find(a => a.advId == advId);
        }

        protected static bool InParty(int n)
        {
            return U.partys.player.division.Contains(U.divisions.player[n]);
        }

        protected static bool Notice(string text)
        {
            // Matches by prefix, so a test only needs the start of the dialog text.
            return GameDataSaveSet.Instance.userControlDataSet.DialogQueue.Exists(a => a.data.StartsWith(text));
        }

        protected static JObject Slot(int slot)
        {
            string path = GameDatas.SlotPath(slot);
            // Returns null when the slot file was never written, otherwise the parsed JSON.
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }
    }
}
