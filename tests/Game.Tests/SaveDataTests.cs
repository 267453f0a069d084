/*
 * Tests building the new-game save from the master data and writing a save slot to disk and
 * loading it back. GameDatas.Boot() builds a fresh save in UserDataSet.Save, while Boot(path)
 * loads a written file. The second test points the save folder at a temporary directory through an
 * environment variable and restores it afterwards.
 */
using System;
using System.IO;
using CoreSystem;
using DataSet;
using Xunit;

namespace Game.Tests
{
    public class SaveDataTests
    {
        [Fact]
        public void NewGameSaveJoinsUnitsDivisionsAndPartyToTheMasterData()
        {
            GameDatas.Boot();
            UserDataSet save = UserDataSet.Save;

            // One character and one division per character row, character n being c10nn.
            Assert.Equal(19, save.unitData.player.Count);
            Assert.Equal(19, save.divisions.player.Count);
            Assert.Equal("c1018", save.unitData.player[18].id);

            DivisionData lead = save.partys.player.division[0];
            // The party, the division list and the unit list share the same objects rather than
            // copies. The lead division also shares its work object with its lead unit.
            Assert.Same(save.divisions.player[0], lead);
            Assert.Same(save.unitData.player[0], lead.units[0]);
            Assert.Same(save.unitData.GetEquipDic("e4000"), lead.units[5]);
            Assert.Same(lead, lead.units[0].DIVISION);
            Assert.Same(lead.units[0].work, lead.work);
            Assert.Equal(0, lead.legion);
            Assert.Null(save.partys.player.division[1]);

            // Every owned skill sits at its own index and knows its master row.
            for (int k = 0; k < save.activeSkill.skills.Count; k++)
            {
                Assert.Equal(k, save.activeSkill.skills[k].index);
                Assert.NotNull(save.activeSkill.skills[k].datas);
            }
            Assert.Equal("A0001", save.activeSkill.skills[lead.units[5].activeIndex[0]].datas.id);
            // Every player unit has a script row with the same name, counted by matching names in
            // both directions.
            Assert.Equal(save.unitData.player.Count, LDUnitScriptDataSet.Instance.FindAll(a => save.unitData.player.Exists(u => u.unitDatas.name == a.name)).Count);
        }

        [Fact]
        public void SaveIsWrittenToItsSlotInTheSaveFolderAndLoadsBack()
        {
            // A new GUID folder under the temp path keeps each run's slot files apart.
            string dir = Path.Combine(Path.GetTempPath(), "game-save-test-" + Guid.NewGuid().ToString("N"));
            // The previous value of the variable is kept so the finally block can put it back,
            // even if it was unset.
            string before = Environment.GetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE);
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, dir);
            try
            {
                GameDatas.Boot();
                UserDataSet save = UserDataSet.Save;
                save.itemData.GetItem("i0001").number = 4;
                // Putting division 2 into party slot 3 is what makes the loaded save report legion
                // 3 for it. Legion is therefore restored from party placement.
                save.partys.player.division[3] = save.divisions.player[2];
                // Places companion g2002, by its index, into slot 1 of division 0.
                save.divisions.SetDivs(0, 0, 0, 1, save.unitData.GetSoushinDic("g2002").index);
                GameDataSaveSet.Instance.userControlDataSet.Flg["lastMainScenario"] = "s0101";
                GameDataSaveSet.Instance.advDataControlUser.SetSceneLog("S_s0001;saveTagControl;");

                // Slot 103 is written as slot103.json in the folder named by the variable.
                GameDatas.Instance.SaveUserDatasCall(103, "thumsave/autosaveimage_103.jpg");

                string path = Path.Combine(dir, "slot103.json");
                Assert.True(File.Exists(path));
                GameDatas.Boot(path);
                save = UserDataSet.Save;

                // A load through Boot(path) sets GameDatas.isLoaded. The finally block clears it
                // so later tests do not start as a resumed load.
                Assert.True(GameDatas.isLoaded);
                Assert.Equal(4, save.itemData.GetItem("i0001").number);
                Assert.Same(save.divisions.player[2], save.partys.player.division[3]);
                Assert.Equal(3, save.divisions.player[2].legion);
                Assert.Equal("g2002", save.divisions.player[0].units[1].id);
                Assert.Equal("s0101", (string)GameDataSaveSet.Instance.userControlDataSet.Flg["lastMainScenario"]);
                Assert.True(GameDataSaveSet.Instance.advDataControlUser.CheckSceneLog("S_s0001;saveTagControl;"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, before);
                GameDatas.isLoaded = false;
                if (Directory.Exists(dir))
                {
                    // Removes the temp folder recursively, including the written slot file.
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
