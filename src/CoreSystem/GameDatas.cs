using System;
using System.IO;
using Newtonsoft.Json;

namespace CoreSystem
{
    /// <summary>
    /// The game's data in play: boot (master data, a save, the function objects), loading a save
    /// file and saving to a slot. Save files are JSON in the save folder: the folder named by the
    /// environment variable GAME_SAVE_DIR, else "game-save" in the system temp folder.
    /// </summary>
    public class GameDatas
    {
        public static GameDatas Instance;

        // True right after a save was loaded (names and autosaves are then suppressed).
        public static bool isLoaded;

        // Above 0 offers the debug scenario.
        public static int debugLevel;

        public const string SAVE_DIR_VARIABLE = "GAME_SAVE_DIR";

        /// <summary>
        /// The shipped new-game save.
        /// </summary>
        private static string NewGamePath
        {
            get { return Path.Combine(AssetLoad.AssetsPath, "save", "newgame.json"); }
        }

        private static string SaveFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(SAVE_DIR_VARIABLE);
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "game-save") : dir;
            }
        }

        public static string SlotPath(int slot)
        {
            return Path.Combine(SaveFolder, string.Format("slot{0:000}.json", slot));
        }

        private static string SystemPath
        {
            get { return Path.Combine(SaveFolder, "system.json"); }
        }

        /// <summary>
        /// Starts the game's data: the system data and options of the save folder (new ones when
        /// there are none), the user save at savePath (the new-game save when null), then the
        /// function objects; divisions never calculated get their stats.
        /// </summary>
        public static void Boot(string savePath = null)
        {
            SystemFile sys = File.Exists(SystemPath) ? Read<SystemFile>(SystemPath) : new SystemFile();
            SystemDataSet.Save = sys.system ?? new SystemDataSet();
            OptionDataSet.Save = sys.option ?? new OptionDataSet();

            LoadUserDatas(savePath ?? NewGamePath);
            isLoaded = savePath != null;

            FunctionDataSet.Initialize();
            Instance = new GameDatas();

            foreach (DataSet.DivisionData dd in UserDataSet.Save.divisions.player)
            {
                if (dd.hp.max == 0 && dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION] != null)
                {
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(dd, true);
                }
            }
        }

        /// <summary>
        /// Makes the save file at path the save in play (UserDataSet.Save and
        /// GameDataSaveSet.Instance).
        /// </summary>
        private static void LoadUserDatas(string path)
        {
            SaveFile file = Read<SaveFile>(path);
            UserDataSet.Save = file.user ?? new UserDataSet();
            GameDataSaveSet.Instance = file.game ?? new GameDataSaveSet();
            UserDataSet.Save.Link();
        }

        /// <summary>
        /// Writes the user save to a slot file in the save folder, with the thumbnail path and the
        /// story's save labels; the system data and options go to the folder's system file.
        /// </summary>
        public void SaveUserDatasCall(int slot, string thumbPath)
        {
            SaveFile file = new SaveFile();
            file.slot = slot;
            file.thumb = thumbPath;
            if (RootManager.RootManager.Instance != null)
            {
                file.saveName = RootManager.RootManager.Instance.savenode.SaveName;
                file.saveSubName = RootManager.RootManager.Instance.savenode.SaveSubName;
            }
            file.user = UserDataSet.Save;
            file.game = GameDataSaveSet.Instance;

            SystemFile sys = new SystemFile();
            sys.system = SystemDataSet.Save;
            sys.option = OptionDataSet.Save;

            Directory.CreateDirectory(SaveFolder);
            File.WriteAllText(SlotPath(slot), JsonConvert.SerializeObject(file, Formatting.Indented));
            File.WriteAllText(SystemPath, JsonConvert.SerializeObject(sys, Formatting.Indented));
            UnityEngine.Debug.Log("Save slot " + slot + ": " + SlotPath(slot));
        }

        private static T Read<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), AssetLoad.settings);
        }

        // A slot file: its labels and the user's data.
        private class SaveFile
        {
            public int slot;
            public string thumb;
            public string saveName;
            public string saveSubName;
            public UserDataSet user;
            public GameDataSaveSet game;
        }

        // The save folder's data shared by every slot.
        private class SystemFile
        {
            public SystemDataSet system;
            public OptionDataSet option;
        }
    }
}
