using System;
using System.Collections.Generic;
using System.IO;
using BattleSystem.Selnevex;
using CoreSystem;
using CoreSystem.SoundManager;
using DataSet;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene as the start builds it, driven by the words the start reads.
    /// </summary>
    public class BattleSceneTests
    {
        /// <summary>
        /// Boots the data with a save of src/Assets/save (the new-game save when null), lets the
        /// test change the save and the options, and builds the scene.
        /// </summary>
        private static BattleScene Open(string save = null, Action<UserDataSet> prepare = null, Action<BattleOption> option = null, int seed = 7)
        {
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N")));
            GameDatas.Boot(save == null ? null : Path.Combine(AssetLoad.AssetsPath, "save", save + ".json"));
            prepare?.Invoke(UserDataSet.Save);
            option?.Invoke(OptionDataSet.Save.battleOption);
            UnityEngine.Random.InitState(seed);
            return BattleScene.Build();
        }

        /// <summary>
        /// Runs until the battle waits for the player (dialogue lines are clicked through).
        /// </summary>
        private static void UntilInput(BattleScene s)
        {
            Assert.True(FrameDriver.RunUntil(() =>
            {
                if (s.view.isWaitUnlock) { Input.anyKeyDown = true; }
                return s.ctrl.isWaitInput && !s.view.isWaitUnlock;
            }, 5000));
        }

        private static void Word(BattleScene s, string word)
        {
            Assert.True(s.Word(word), word);
            FrameDriver.RunFrame();
        }

        [Fact]
        public void BattleStartRegistersTheStageAndShowsBothSides()
        {
            // The dragon (巨) of the boss party is the largest enemy; the party brings half a gauge.
            BattleScene s = Open(null, save =>
            {
                save.gameData.battleData.enemyData = 1;
                save.partys.player.gauge = 500;
            });
            UntilInput(s);

            Assert.Equal("musicaudio/bgm_boss01", SoundManager5.Instance.bgm);
            Assert.Equal(-10f, s.view.camera.transform.parent.localPosition.z);
            Assert.Equal(new List<float> { 0f, 0.5f }, s.gauges[0].values);
            Assert.Equal(new List<float> { 0f, 0f }, s.gauges[1].values);

            DivisionData lead = s.calc.BTL_Player.division[0];
            Assert.True(s.statusPlayer[0].gameObject.activeSelf);
            Assert.Equal(new List<int> { lead.hp.max, lead.hp.now }, s.statusPlayer[0].hp);
            Assert.False(s.statusPlayer[1].gameObject.activeSelf);
            Assert.Equal(new[] { "Spawn", "Spawn", "Spawn" }, new[] { s.unitEnemy[0].motion, s.unitEnemy[1].motion, s.unitEnemy[2].motion });
            Assert.False(s.unitEnemy[3].gameObject.activeSelf);

            Assert.Equal(0, s.view.statusGroupCtrlEnemy.target);
            Assert.True(s.targetMark.gameObject.activeSelf && s.targetMark.isMove);
            // A boss shows its banner and cannot be fled from.
            Assert.False(s.menuButtons[4].activeSelf);
        }

        [Fact]
        public void CommandInputDealsEachMembersCardsAndMovesOnByCardAndTarget()
        {
            // Member 3 has no card at all; member 0 cannot play 斬撃, still in its recast.
            BattleScene s = Open("battle", save =>
            {
                DivisionData third = save.partys.player.division[3];
                for (int i = 0; i < third.units[5].activeIndex.Count; i++) { third.units[5].activeIndex[i] = DataSetDef.NONINDEX; }
                save.activeSkill.skills[save.partys.player.division[0].units[5].activeIndex[1]].recast = 2;
            });
            UntilInput(s);
            List<int> cmd = s.exec.InputCommandList.player;
            List<int> target = s.exec.inputUnitList.player;

            Assert.Equal(4, s.ui.CardCtrls.Count);
            Word(s, "1");
            Assert.Equal(DataSetDef.NONINDEX, cmd[0]);
            Word(s, "0");
            // Enemy slot 4 is empty: there is no panel to click.
            Assert.False(s.Word("4"));
            Word(s, "2");
            UntilInput(s);
            Assert.Equal(("A0001", 2), (UserDataSet.Save.activeSkill.skills[cmd[0]].datas.id, target[0]));

            // Member 1 chooses; back returns to member 0, whose command is dropped.
            Word(s, "back");
            UntilInput(s);
            Assert.Equal(DataSetDef.NONINDEX, cmd[0]);
            Word(s, "0");
            Word(s, "1");
            // Member 3 holds no card and is passed over: member 4 chooses after member 2.
            for (int member = 1; member < 4; member++)
            {
                UntilInput(s);
                Word(s, "0");
                Word(s, "0");
            }
            Assert.True(FrameDriver.RunUntil(() => s.ctrl.isInput, 100));
            Assert.Equal(new[] { 1, 0, 0 }, new[] { target[0], target[1], target[2] });
            Assert.Equal(DataSetDef.NONINDEX, cmd[3]);
            Assert.True(cmd[4] > DataSetDef.NONINDEX);
        }
    }
}
