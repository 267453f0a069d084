/*
 * Drives the battle scene end to end. Open boots the game data from a save, points saving at a new
 * temporary folder, lets the test change the save and the battle options, seeds Unity's random
 * generator and builds the scene. Each test then sends words through Word and advances frames with
 * FrameDriver until the controller waits for input or ends. Log captures console output so the
 * order and content of logged battle events can be checked. Field and Text read non-public fields
 * by reflection so panel texts can be compared with the data. The save, options, sound manager and
 * Input.anyKeyDown are static, and only Open resets them, so a test that calls BattleScene.Build
 * again keeps the previous save and options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BattleSystem.Selnevex;
using CoreSystem;
using CoreSystem.SoundManager;
using DataSet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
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
        internal static BattleScene Open(string save = null, Action<UserDataSet> prepare = null, Action<BattleOption> option = null, int seed = 7)
        {
            // Each call sets the save directory to a new GUID-named folder under the temp path, so
            // saves written during one test go to a folder no other test uses.
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N")));
            // With a null save, Boot gets null and starts a new game; otherwise "battle" becomes
            // save/battle.json under AssetLoad.AssetsPath.
            GameDatas.Boot(save == null ? null : Path.Combine(AssetLoad.AssetsPath, "save", save + ".json"));
            // prepare and option run after Boot and before Build, so the scene is built from the
            // changed save and options.
            prepare?.Invoke(UserDataSet.Save);
            option?.Invoke(OptionDataSet.Save.battleOption);
            // Seeding before Build makes the random draws repeat from run to run; the default seed
            // is 7.
            UnityEngine.Random.InitState(seed);
            return BattleScene.Build();
        }

        /// <summary>
        /// Runs until the battle waits for the player (dialogue lines are clicked through).
        /// </summary>
        internal static void UntilInput(BattleScene s)
        {
            // Fails the test if the condition is not met within 5000 frames.
            Assert.True(FrameDriver.RunUntil(() =>
            {
                // A pending dialogue line is clicked through by setting anyKeyDown for the next
                // frame. The wait ends only when the controller waits for input and no line is
                // pending.
                if (s.view.isWaitUnlock) { Input.anyKeyDown = true; }
                return s.ctrl.isWaitInput && !s.view.isWaitUnlock;
            }, 5000));
        }

        /// <summary>
        /// Runs until the battle closes, clicking through whatever waits for a click.
        /// </summary>
        private static void UntilEnd(BattleScene s)
        {
            Assert.True(FrameDriver.RunUntil(() =>
            {
                // Every kind of click-wait is answered with a key press: dialogue, the result
                // plate and click mode. When a command is due instead, "auto" lets the party
                // choose. This keeps the battle moving until isEnd, and the 20000-frame cap leaves
                // room for several rounds.
                if (s.view.isWaitUnlock || s.result.isShow || s.ctrl.isWaitClick) { Input.anyKeyDown = true; }
                else if (s.ctrl.isWaitInput) { s.Word("auto"); }
                return s.ctrl.isEnd;
            }, 20000));
        }

        /// <summary>
        /// The lines the scene logs while run runs.
        /// </summary>
        internal static List<string> Log(Action run)
        {
            // Console output goes to a StringWriter while run runs. The finally restores the
            // previous writer even when an assertion inside run throws.
            TextWriter out0 = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { run(); }
            finally { Console.SetOut(out0); }
            // The captured text is split on '\n', giving one list entry per logged line.
            return new List<string>(log.ToString().Split('\n'));
        }

        // A serialized field of a scene component, as the inspector shows it.
        internal static T Field<T>(object o, string name)
        {
            // Only non-public instance fields are searched. A wrong name makes GetField return
            // null, so GetValue throws. A field of another type makes the cast throw.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// The text of a TextMeshProUGUI kept in a non-public field, such as the "hpText" of a
        /// status panel.
        /// </summary>
        internal static string Text(object o, string name)
        {
            return Field<TextMeshProUGUI>(o, name).text;
        }

        /// <summary>
        /// Drops every enemy division to 1 HP so that any hit wins. Null entries are empty enemy
        /// slots and are skipped.
        /// </summary>
        private static void Weaken(BattleScene s)
        {
            foreach (DivisionData dd in s.calc.BTL_Enemy.division) { if (dd != null) { dd.hp.now = 1; } }
        }

        /// <summary>
        /// Asserts that the scene accepted the word, with the word as the failure message. It then
        /// runs one frame so the word takes effect before the next step.
        /// </summary>
        private static void Word(BattleScene s, string word)
        {
            Assert.True(s.Word(word), word);
            FrameDriver.RunFrame();
        }

        /// <summary>
        /// Enemy data 1 selects the boss party. A gauge of 500 in the save appears as 0.5 in the
        /// player gauge's second value, while the enemy gauge stays at zero.
        /// </summary>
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
            Assert.Equal(lead.hp.now + "/" + lead.hp.max, Text(s.statusPlayer[0], "hpText"));
            Assert.False(s.statusPlayer[1].gameObject.activeSelf);
            // The boss party fills three enemy slots. Those three play Spawn and the fourth unit
            // stays inactive.
            Assert.Equal(new[] { "Spawn", "Spawn", "Spawn" }, new[] { s.unitEnemy[0].motion, s.unitEnemy[1].motion, s.unitEnemy[2].motion });
            Assert.False(s.unitEnemy[3].gameObject.activeSelf);

            // The enemy status group starts on target 0, and the target mark is shown and moving.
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
                // Every active index of slot 5 is set to NONINDEX, so member 3 is dealt no cards.
                for (int i = 0; i < third.units[5].activeIndex.Count; i++) { third.units[5].activeIndex[i] = DataSetDef.NONINDEX; }
                // Puts member 0's second card into recast for 2 rounds.
                save.activeSkill.skills[save.partys.player.division[0].units[5].activeIndex[1]].recast = 2;
            });
            UntilInput(s);
            List<int> cmd = s.exec.InputCommandList.player;
            List<int> target = s.exec.inputUnitList.player;

            Assert.Equal(4, s.ui.CardCtrls.Count);
            // Card 1 is refused because it is in recast, so member 0's command stays NONINDEX.
            Word(s, "1");
            Assert.Equal(DataSetDef.NONINDEX, cmd[0]);
            // Card 0 is accepted; the next word picks its target.
            Word(s, "0");
            // Enemy slot 4 is empty: there is no panel to click.
            Assert.False(s.Word("4"));
            // Targets enemy 2, which hands the turn to member 1. Waiting for input lets that
            // hand-over finish.
            Word(s, "2");
            UntilInput(s);
            // The stored command is skill A0001 aimed at enemy 2.
            Assert.Equal(("A0001", 2), (UserDataSet.Save.activeSkill.skills[cmd[0]].datas.id, target[0]));

            // Member 1 chooses; back returns to member 0, whose command is dropped.
            Word(s, "back");
            UntilInput(s);
            Assert.Equal(DataSetDef.NONINDEX, cmd[0]);
            // Member 0 chooses again: card 0, this time on enemy 1.
            Word(s, "0");
            Word(s, "1");
            // Member 3 holds no card and is passed over: member 4 chooses after member 2.
            for (int member = 1; member < 4; member++)
            {
                UntilInput(s);
                Word(s, "0");
                Word(s, "0");
            }
            // After the last member the controller leaves command input and enters its isInput
            // phase.
            Assert.True(FrameDriver.RunUntil(() => s.ctrl.isInput, 100));
            // Target 0 is 1 from the second choice, not the first choice of 2.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { target[0], target[1], target[2] });
            Assert.Equal(DataSetDef.NONINDEX, cmd[3]);
            Assert.True(cmd[4] > DataSetDef.NONINDEX);
        }
        [Fact]
        public void ARoundPlaysEveryActionInInitiativeOrderWithItsDamageHealingAndDeaths()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
            DivisionData lead = s.calc.BTL_Player.division[0];
            DivisionData slime = s.calc.BTL_Enemy.division[0];
            // Member 0 is at half HP so the heal has something to restore.
            lead.hp.now = lead.hp.max / 2;
            // The slime dies to the first hit.
            slime.hp.now = 1;
            // The goblin and the other slime stand the round out.
            foreach (int i in new[] { 1, 2 }) { s.calc.BTL_Enemy.division[i].hp.now = s.calc.BTL_Enemy.division[i].hp.max = 5000; }

            List<string> log = Log(() =>
            {
                // Member 0 strikes the slime, member 1 heals member 0, the others strike the goblin.
                Word(s, "0");
                Word(s, "0");
                UntilInput(s);
                // Card 2 is a heal; it switches the targeting to allies, and "0" picks member 0.
                Word(s, "2");
                Assert.True(s.ctrl.isAllySelect);
                Word(s, "0");
                for (int member = 2; member < 5; member++)
                {
                    UntilInput(s);
                    Word(s, "0");
                    // Members 2 to 4 each play card 0 on enemy 1.
                    Word(s, "1");
                }
                UntilInput(s);
            });

            // The attackers come on in the order of the initiative list.
            string order = log.Find(a => a.StartsWith("行動順："));
            // The digit just before ']' is the slot number; for example "コメント[Enemy2]" gives 2, so
            // only slots 0 to 9 parse. The side prefix chooses the party, and the division's
            // unique plus "(" is looked up in the initiative line.
            List<string> acted = log.FindAll(a => a.StartsWith("コメント[")).ConvertAll(a =>
            {
                int n = a[a.IndexOf(']') - 1] - '0';
                return (a.StartsWith("コメント[Player") ? s.calc.BTL_Player : s.calc.BTL_Enemy).division[n].unique + "(";
            });
            // Five members and the two enemies left, each with the skill it chose.
            Assert.Equal(7, acted.Count);
            // Each actor must appear later in the initiative line than the one before it. The line
            // itself is the failure message.
            for (int i = 1; i < acted.Count; i++) { Assert.True(order.IndexOf(acted[i - 1]) < order.IndexOf(acted[i]), order); }

            // The dead slime plays Dead and its unit object is deactivated.
            Assert.True(slime.DEATH);
            Assert.Equal("Dead", s.unitEnemy[0].motion);
            Assert.False(s.unitEnemy[0].gameObject.activeSelf);
            // The heal on member 0 is shown as a recovery in the log.
            Assert.Contains(log, a => a.StartsWith("回復表示[Player0]"));
            // Every member's HP panel matches the data after the round.
            for (int i = 0; i < 5; i++)
            {
                DivisionData dd = s.calc.BTL_Player.division[i];
                Assert.Equal(dd.hp.now + "/" + dd.hp.max, Text(s.statusPlayer[i], "hpText"));
            }
            Assert.Equal(s.calc.BTL_Enemy.division[1].hp.now + "/" + s.calc.BTL_Enemy.division[1].hp.max, Text(s.statusEnemy[1], "hpText"));
            // The player gauge's last value has grown above zero during the round.
            Assert.True(s.gauges[0].values[s.gauges[0].values.Count - 1] > 0f);
        }

        [Fact]
        public void AnActionShortOfMpPlaysAsSuchAndDoesNothingElse()
        {
            BattleScene s = Open();
            UntilInput(s);
            DivisionData lead = s.calc.BTL_Player.division[0];
            // 5 MP is below the cost of member 0's second card.
            lead.mp.now = 5;
            ActiveSkillData slash = UserDataSet.Save.activeSkill.skills[lead.units[5].activeIndex[1]];
            // Enemy HP of the first three slots, taken before the action for comparison.
            List<int> enemyHp = s.calc.BTL_Enemy.division.GetRange(0, 3).ConvertAll(a => a.hp.now);

            // 斬撃 costs 10.
            List<string> log = Log(() =>
            {
                Word(s, "1");
                Word(s, "0");
                UntilInput(s);
            });

            // The action is logged as unable to act and plays LackOfMP. MP is not spent, no recast
            // starts and no enemy loses HP.
            Assert.Contains(log, a => a.Contains("行動不能"));
            Assert.Equal("LackOfMP", s.unitPlayer[0].motion);
            Assert.Equal(5, lead.mp.now);
            Assert.Equal(0, slash.recast);
            Assert.Equal(enemyHp, s.calc.BTL_Enemy.division.GetRange(0, 3).ConvertAll(a => a.hp.now));
        }

        [Fact]
        public void AnAssaultChainShowsItsCutinAndAddsTheChainBonus()
        {
            // waitTime is set to 0.5.
            BattleScene s = Open("battle", option: o => o.waitTime = 0.5f);
            UntilInput(s);
            // 5000 HP keeps all three enemies alive through the round.
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }

            // 奥義 starts the chain; every other member attacks.
            List<string> log = Log(() =>
            {
                // Card 3 on enemy 0 starts the chain.
                Word(s, "3");
                Word(s, "0");
                for (int member = 1; member < 5; member++)
                {
                    UntilInput(s);
                    Word(s, "0");
                    Word(s, "0");
                }
                UntilInput(s);
            });

            FunctionDataSets.BattleCalcFunction rules = FunctionDataSet.Instance.battleCalcF;
            Assert.True(rules.flgAssaultchain);
            // One chain entry for each of the five members.
            Assert.Equal(5, rules.assaultChainList.Count);
            // Every cut-in portrait is active and shows a sprite from battlecutin/bu_. The cut-in
            // is closed again once the round ends.
            List<Image> portraits = Field<List<Image>>(s.assaultChain, "portraits");
            Assert.All(portraits, a => Assert.True(a.gameObject.activeSelf));
            Assert.All(portraits, a => Assert.StartsWith("battlecutin/bu_", a.sprite.name));
            Assert.False(s.assaultChain.isShow);
            // Five members add 5% each.
            Assert.Equal(250, rules.RATE_ASSAULTCHAIN);
            for (int i = 0; i < 5; i++) { Assert.Contains("パネル[Player" + i + "]：Bonus+25%", log); }
        }

        [Fact]
        public void EachEffectOfASkillAimsAtItsOwnTargetsSide()
        {
            BattleScene s = Open();
            UntilInput(s);
            // 斬撃 heals シン first, then strikes the slime.
            ActiveSkillData slash = UserDataSet.Save.activeSkill.skills[s.calc.BTL_Player.division[0].units[5].activeIndex[1]];
            // A JSON round trip gives the skill its own copy of its definition. The insert below
            // then changes only this copy, not the object slash.datas held before.
            slash.datas = Newtonsoft.Json.JsonConvert.DeserializeObject<ActiveSkillDataSet>(Newtonsoft.Json.JsonConvert.SerializeObject(slash.datas), AssetLoad.settings);
            // Index 0 makes the heal ATT[0] and moves the original strike, SA001, to ATT[1].
            slash.datas.effect.Insert(0, new SkillData { id = "SB001", name = "回復", scope = 10, power = 10, accuracy = 100 });

            List<string> log = Log(() =>
            {
                Word(s, "1");
                Word(s, "0");
                UntilInput(s);
            });
            // Both tags carry side=0. relative is 0 for the heal and 1 for the strike, so each
            // effect resolved the side of its own targets.
            Assert.Contains(log, a => a.StartsWith("action.タグ処理：tag[action/index=ATT[0]-Eff:SB001/side=0/relative=0/"));
            Assert.Contains(log, a => a.StartsWith("action.タグ処理：tag[action/index=ATT[1]-Eff:SA001/side=0/relative=1/"));
        }

        [Fact]
        public void AWonBattleShowsThePlateAndWritesTheRewardsIntoTheSave()
        {
            BattleScene s = Open();
            UntilInput(s);
            Weaken(s);
            UserDataSet save = UserDataSet.Save;
            // Item stock by id before the battle; ids missing here count as 0 below.
            Dictionary<string, int> stock = new Dictionary<string, int>();
            save.itemData.items.ForEach(a => stock[a.id] = a.number);
            UnitData lead = s.calc.BTL_Player.division[0].units[0];
            // resource[0] and resource[1] are the values the result plate reports as ゴールド and
            // エーテル.
            int gold = save.gameData.resource[0];
            int ether = save.gameData.resource[1];
            int exp = lead.levelData.exp;
            int level = lead.LEVEL;
            int proficiency = lead.proficiency;

            List<string> log = Log(() =>
            {
                Word(s, "0");
                Word(s, "0");
                UntilEnd(s);
            });

            // A win leaves battleData.result at -1.
            Assert.Equal(-1, save.gameData.battleData.result);
            Assert.Contains(log, a => a.Contains("戦果プレート表示"));
            Assert.Equal("-完 勝-", s.warfareText.text);
            Assert.True(save.gameData.resource[0] > gold);
            Assert.True(save.gameData.resource[1] > ether);
            Assert.True(lead.levelData.exp > exp);
            Assert.True(lead.proficiency > proficiency);
            // The plate lists exactly the differences in the save, such as "ゴールド +" followed by
            // the gold gained.
            Assert.Contains("ゴールド +" + (save.gameData.resource[0] - gold), s.result.lines);
            Assert.Contains("エーテル +" + (save.gameData.resource[1] - ether), s.result.lines);
            Assert.Contains(s.result.lines, a => a.StartsWith("[0] Lv" + level) && a.Contains("EXP +" + (lead.levelData.exp - exp)));
            // Every drop is listed on the plate as "入手 name xN" and raises that item's stock.
            foreach (DropItem d in s.calc.BTL_Player.work.com.drop)
            {
                Assert.Contains(s.result.lines, a => a.StartsWith("入手 " + d.name + " x" + d.number));
                Assert.True(save.itemData.GetItem(d.id).number > (stock.TryGetValue(d.id, out int n) ? n : 0));
            }
            // UntilEnd clicked the plate away before the battle closed.
            Assert.False(s.result.isShow);
        }

        [Fact]
        public void AKeyPressSkipsTheResultPlate()
        {
            BattleScene s = Open();
            UntilInput(s);
            Weaken(s);
            // The field name "WarfarePanle" is used as the component declares it.
            RectTransform plate = Field<GameObject>(s.view, "WarfarePanle").GetComponent<RectTransform>();
            // Auto play continues until the plate text shows the win.
            Assert.True(FrameDriver.RunUntil(() =>
            {
                if (s.ctrl.isWaitInput) { s.Word("auto"); }
                return s.warfareText.text == "-完 勝-";
            }, 5000));

            // A single key press moves the plate to its end position, x = 800.
            Input.anyKeyDown = true;
            FrameDriver.RunFrame();
            Assert.Equal(800f, plate.anchoredPosition.x);
        }

        [Fact]
        public void PreAndPostBattleLinesFollowTheScriptOption()
        {
            // Skip the lines already seen: the first battle shows both, and the win marks them.
            BattleScene s = Open(option: o => o.script = 1);
            List<string> log = Log(() =>
            {
                UntilInput(s);
                Weaken(s);
                Word(s, "0");
                Word(s, "0");
                UntilEnd(s);
            });
            Assert.Contains(log, a => a == "会話[シン]：魔物の群れだ。行くぞ！");
            Assert.Contains(log, a => a == "会話[シン]：なんとか片付いたな。");
            // The win marks script 0 as seen.
            Assert.True(UserDataSet.Save.gameData.scripts[0]);

            // The same battle again on the same save shows neither.
            UserDataSet.Save.gameData.battleData.result = 0;
            s = BattleScene.Build();
            log = Log(() =>
            {
                UntilInput(s);
                Weaken(s);
                Word(s, "0");
                Word(s, "0");
                UntilEnd(s);
            });
            Assert.DoesNotContain(log, a => a.StartsWith("会話["));
        }
        [Fact]
        public void RoundEndPlaysPreemptivePursuitAndContinuedDamageThenTheNextRound()
        {
            // アルバート strikes first (AB005), ソニア pursues (AB006), セレス's 火炎 burns (SE001).
            BattleScene s = Open("battle");
            UntilInput(s);
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }

            List<string> log = Log(() =>
            {
                // Every member plays card 0 except the third, who plays card 1; all target enemy
                // 0.
                foreach (string card in new[] { "0", "0", "1", "0", "0" })
                {
                    UntilInput(s);
                    Word(s, card);
                    Word(s, "0");
                }
                UntilInput(s);
            });

            foreach (string mode in new[] { "Preemptive", "Pursuit", "Continued" })
            {
                // The line after each mode's header for the slime holds, after its first five
                // characters, a number ending at the first space. That number must be above zero.
                int at = log.IndexOf("[0]継続処理アクション[" + mode + "]：スライムA");
                Assert.True(int.Parse(log[at + 1].Substring(5, log[at + 1].IndexOf(' ') - 5)) > 0, mode);
            }
            // One roundEndAttack tag for each of the three modes.
            Assert.Equal(3, log.FindAll(a => a == "roundEndAttack.タグ処理：tag[roundEndAttack]").Count);
            DivisionData slime = s.calc.BTL_Enemy.division[0];
            Assert.Equal(slime.hp.now + "/" + slime.hp.max, Text(s.statusEnemy[0], "hpText"));

            Assert.Contains("nextRound.タグ処理：tag[nextRound]", log);
            // The round counter has moved to 2, and four cards are dealt again.
            Assert.Equal(2, UserDataSet.Save.gameData.battleData.round);
            Assert.Equal(4, s.ui.CardCtrls.Count);
        }
        [Fact]
        public void SkipPassesThePartysRoundAndAutoChoosesForEveryMember()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }

            List<string> log = Log(() =>
            {
                // skip gives up the party's commands for the round; only enemies act.
                Word(s, "skip");
                UntilInput(s);
            });
            Assert.DoesNotContain(log, a => a.StartsWith("コメント[Player"));
            Assert.Contains(log, a => a.StartsWith("コメント[Enemy"));
            Assert.Equal(2, UserDataSet.Save.gameData.battleData.round);

            log = Log(() =>
            {
                // auto chooses for every member. Reaching round 4 means two more full rounds have
                // played.
                Word(s, "auto");
                Assert.True(FrameDriver.RunUntil(() => UserDataSet.Save.gameData.battleData.round == 4, 10000));
            });
            Assert.True(s.ctrl.isStartAuto);
            // Every member holds a chosen command.
            Assert.All(s.exec.InputCommandList.player, a => Assert.True(a > DataSetDef.NONINDEX));
            // A member on auto takes its cards in turn, not the same one every round.
            List<string> shin = log.FindAll(a => a.StartsWith("オート[0]"));
            Assert.NotEqual(shin[0], shin[1]);
        }

        [Fact]
        public void EscapeEndsTheBattleWithItsPlateAndNoRewards()
        {
            BattleScene s = Open();
            int gold = UserDataSet.Save.gameData.resource[0];
            List<string> log = Log(() =>
            {
                // An escape can fail; the party then loses its round and tries again.
                while (!s.ctrl.isEnd)
                {
                    // Waits for either a command turn or the end of the battle.
                    Assert.True(FrameDriver.RunUntil(() => s.ctrl.isWaitInput || s.ctrl.isEnd, 5000));
                    if (s.ctrl.isEnd) { break; }
                    // Answers any click-wait with "click"; otherwise it tries to escape again.
                    Word(s, s.view.isWaitUnlock || s.result.isShow || s.ctrl.isWaitClick ? "click" : "escape");
                }
            });

            // Result 3 with the "-撤 退-" plate. Gold is unchanged and no battle-result line is
            // logged.
            Assert.Equal(3, UserDataSet.Save.gameData.battleData.result);
            Assert.Equal("-撤 退-", s.warfareText.text);
            Assert.Equal(gold, UserDataSet.Save.gameData.resource[0]);
            Assert.DoesNotContain(log, a => a.StartsWith("戦闘結果："));
            Assert.Contains("会話[シン]：くっ……退くぞ！", log);
        }

        [Fact]
        public void ALostBattleShowsNoResultAndLeavesItsScriptUnseen()
        {
            BattleScene s = Open(option: o => o.script = 1);
            UntilInput(s);
            // At 1 HP for the lead, against 5000-HP enemies, auto play loses.
            s.calc.BTL_Player.division[0].hp.now = 1;
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }
            int gold = UserDataSet.Save.gameData.resource[0];

            List<string> log = Log(() => UntilEnd(s));

            // Result 1 with the "-全 滅-" plate, and no reward.
            Assert.Equal(1, UserDataSet.Save.gameData.battleData.result);
            Assert.Equal("-全 滅-", s.warfareText.text);
            Assert.Equal(gold, UserDataSet.Save.gameData.resource[0]);
            Assert.DoesNotContain(log, a => a.StartsWith("戦闘結果："));
            Assert.Contains("会話[シン]：くっ……退くぞ！", log);
            // Script 0 is not marked as seen, although the post-battle line was shown.
            Assert.False(UserDataSet.Save.gameData.scripts[0]);
        }

        [Fact]
        public void ScriptOptionTwoHidesEveryLineAndZeroShowsSeenOnes()
        {
            // Option 2 hides every line, even on the first battle.
            BattleScene s = Open(option: o => o.script = 2);
            List<string> log = Log(() =>
            {
                UntilInput(s);
                Weaken(s);
                UntilEnd(s);
            });
            Assert.DoesNotContain(log, a => a.StartsWith("会話["));

            // The battle is reset and script 0 is marked as seen. With option 0 the seen opening
            // line is shown anyway.
            UserDataSet.Save.gameData.battleData.result = 0;
            UserDataSet.Save.gameData.scripts[0] = true;
            OptionDataSet.Save.battleOption.script = 0;
            s = BattleScene.Build();
            log = Log(() => UntilInput(s));
            Assert.Contains("会話[シン]：魔物の群れだ。行くぞ！", log);
        }
        [Fact]
        public void ClickModeHoldsEachExchangeAndTheRoundEndUntilAClick()
        {
            // Click mode is on.
            BattleScene s = Open(option: o => o.click = true);
            UntilInput(s);
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }
            Word(s, "0");
            Word(s, "0");

            int clicks = 0;
            while (UserDataSet.Save.gameData.battleData.round == 1)
            {
                // Each wait is either a click-wait or the move to round 2, within 2000 frames.
                Assert.True(FrameDriver.RunUntil(() => s.ctrl.isWaitClick || UserDataSet.Save.gameData.battleData.round > 1, 2000));
                if (!s.ctrl.isWaitClick) { break; }
                // Nothing goes on without the click.
                FrameDriver.RunFrames(60);
                Assert.True(s.ctrl.isWaitClick);
                Word(s, "click");
                clicks++;
            }
            // シン's and the three enemies' exchanges, then the round's end.
            Assert.Equal(5, clicks);
        }
    }
}
