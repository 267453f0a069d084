/*
 * Tests the story graph and its event handlers. Story nodes run through Run and choices are taken
 * through Choose on the shared root, and the event class ev is called directly for scenario ends,
 * party changes, levels, progress and autosaves. Results are read from the game data, flags,
 * heroine records, the node log, the dialog notices and the written save slots. In these tests a
 * run returns true where the flow stops for a choice or a battle and false where it runs through.
 */
using System;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.RootManager;
using DataSet;
using ExtraScene;
using Xunit;

namespace Game.Tests
{
    public class StoryFlowTests : StoryTestBase
    {
        // Job 1: the graph's values go out (ParameterSetter) and come back (ParameterGetter).
        [Fact]
        public void GraphParametersGoOutToTheGraphAndComeBack()
        {
            U.gameData.chapter = 3;
            // Chapter 3 is sent into the graph, and the ending node's own chapter 7 comes back
            // into the game data.
            Assert.False(Run("LawRoute"));
            // LawRoute sets route 1, so ChkRoute takes law; LawEnding sets chapter 7.
            Assert.Equal(1, U.gameData.route);
            Assert.Contains("node Ending/LawEnding", log.ToString());
            Assert.Equal(7, U.gameData.chapter);
        }

        [Fact]
        public void AGraphValueTheNodeDoesNotSetComesBackUnchanged()
        {
            U.gameData.chapter = 3;
            U.gameData.route = 2;
            // RouteSet stops at its law/chaos choice, and the chapter and route it does not set
            // keep their values 3 and 2.
            Run("RouteSet");
            Assert.Equal(new List<string> { "law", "chaos" }, root.choices);
            Assert.Equal(3, U.gameData.chapter);
            Assert.Equal(2, U.gameData.route);
        }

        // Job 2: za0501h closes the other heroines and chains ending s1306e, whose end takes law.
        [Fact]
        public void ScenarioEndRunsItsCaseAndRecordsTheLastScenario()
        {
            foreach (var id in new[] { "a", "b", "c" })
            {
                Hero(id).scenarioSelectable = true;
            }
            // All three heroines start selectable, and only a stays so after za0501h. The chained
            // ending takes law, which sets route 1, records the ending's song in the BGM log, and
            // stores send as the last main scenario.
            Assert.False(Run("za0501h"));
            Assert.True(Hero("a").scenarioSelectable);
            Assert.False(Hero("b").scenarioSelectable || Hero("c").scenarioSelectable);
            Assert.Equal("za0501h", Hero("a").lastScenario);
            Assert.Contains("node Ending/s1306e", log.ToString());
            Assert.Equal("law", root.savenode.overflag[0]);
            Assert.Equal(1, U.gameData.route);
            Assert.Contains("tn06_song02", SystemDataSet.Save.advDataControl.bgmLog);
            Assert.Equal("send", Flg["lastMainScenario"]);
        }

        [Fact]
        public void RecruitingScenarioAddsTheUnitWithItsEquipmentOnlyOnce()
        {
            // The first end releases unit 3, puts it in the party with e4033 in its equipment slot
            // and posts the join notice.
            ev.EndAdv("s0003");
            Assert.True(F.unitDataF.CheckRelease(3));
            Assert.True(InParty(3));
            Assert.Same(U.unitData.GetEquipDic("e4033"), U.divisions.player[3].units[5]);
            Assert.True(Notice("セレスが仲間になりました。"));
            Assert.Equal("s0003", Flg["lastMainScenario"]);

            GameDataSaveSet.Instance.userControlDataSet.DialogQueue.Clear();
            // With the queue cleared, a second end of s0003 posts no notice again.
            ev.EndAdv("s0003");
            Assert.False(Notice("セレスが仲間になりました。"));
        }

        [Fact]
        public void LeavingScenarioTakesTheUnitOutUnlessTheRosterIsFixed()
        {
            ev.EndAdv("s0104");
            Assert.True(InParty(11));
            U.gameData.fix = true;
            // While fix is set, s0113 leaves unit 11 in the party; once fix is cleared the same
            // end takes it out with a notice.
            ev.EndAdv("s0113");
            Assert.True(InParty(11));
            U.gameData.fix = false;
            ev.EndAdv("s0113");
            Assert.False(InParty(11));
            Assert.True(Notice("アルバートが離脱しました。"));
        }

        [Fact]
        public void ScenarioEndGivesItemsAndFlagsAndNothingInRecollection()
        {
            // s0000 grants p7000 and s5069; s0201 turns on the heroine event flag and makes
            // heroine b selectable.
            ev.EndAdv("s0000");
            Assert.True(F.itemDataF.CheckNumber("p7000") && F.itemDataF.CheckNumber("s5069"));
            ev.EndAdv("s0201");
            Assert.True((bool)Flg["openIndeviScenario"]);
            Assert.True(Hero("b").scenarioSelectable);

            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = true;
            // In recollection mode s0004 grants nothing and does not overwrite the last main
            // scenario.
            ev.EndAdv("s0004");
            Assert.False(F.itemDataF.CheckOpen("g2005"));
            Assert.Equal("s0201", Flg["lastMainScenario"]);
        }

        [Fact]
        public void LastScenarioGoesToTheMainFlagOrToTheHeroineByPrefix()
        {
            // A y prefix goes to the heroine's lastScenario and a v prefix to lastSpawnScenario,
            // both keyed by the second letter. Any other id goes to the main flag.
            ev.EndAdv("yb0101");
            ev.EndAdv("vd0101");
            ev.EndAdv("t0001");
            Assert.Equal("yb0101", Hero("b").lastScenario);
            Assert.Equal("vd0101", Hero("d").lastSpawnScenario);
            Assert.Equal("t0001", Flg["lastMainScenario"]);
            // A name under two characters throws before any case runs.
            Assert.Throws<ArgumentOutOfRangeException>(() => ev.EndAdv("s"));
        }

        // Job 3: in recollection mode skipRMode; is skipped and EoS; returns to Special/rootnode.
        [Fact]
        public void RecollectionSkipsMarkedTagsAndEndsAtTheSpecialRoot()
        {
            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = true;
            // The scene is still logged as read, but the last main scenario is not set to s0001.
            Assert.False(Run("s0001"));
            Assert.Equal("rootnode", root.GetCurrentNode().Name);
            Assert.Contains("skip skipRMode;", log.ToString());
            Assert.True(DefaultNodeEventClass.checkSceneLog("s0001"));
            Assert.Equal("", Flg["lastMainScenario"]);
        }

        // The start's mode word replays the named scene in recollection: it ends at Special/rootnode
        // before the scene's calls (s0102's event autosave).
        [Fact]
        public void StartWithAModeWordReplaysTheSceneInRecollection()
        {
            // The arguments story, h, s0102 select mode H. Since the replay ends at the root, slot
            // 110 is never written.
            Assert.Equal(0, StoryStart.Run(new[] { "story", "h", "s0102" }));
            Assert.Equal(ExtraMode.H, ExtraControl.Extramode);
            Assert.Equal("rootnode", RootManager.Instance.GetCurrentNode().Name);
            Assert.Null(Slot(110));
        }

        [Fact]
        public void EndOfSceneTagReturnsByTheExtraMode()
        {
            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = true;
            ExtraControl.Extramode = ExtraMode.H;
            // In mode H the end-of-scene tag returns to the root.
            Run("s0002");
            Assert.Equal("rootnode", root.GetCurrentNode().Name);

            // ETC returns on EoE; only, so EoS; passes and the scene goes on.
            ExtraControl.Extramode = ExtraMode.ETC;
            // Under ETC, s0005 runs on into Main/s0006, while yb0101 returns to the root.
            Run("s0005");
            Assert.Contains("node Main/s0006", log.ToString());
            Run("yb0101");
            Assert.Equal("rootnode", root.GetCurrentNode().Name);
        }

        [Fact]
        public void MissionResetAndReturnEndAndOtherTags()
        {
            U.mapData.mapstate = DataSet.MapData.MapState.StWait;
            // The map state starts at StWait so that the reset to first is visible.
            Assert.True(Run("MissionSelect"));
            // osystem's returnEnd; leads to SubEnd, which goes back to the mission choice.
            Assert.True(Choose("osystem"));
            Assert.Equal(DataSet.MapData.MapState.first, U.mapData.mapstate);
            Assert.Contains("node Main/SubEnd", log.ToString());
            Assert.DoesNotContain("node Main/MissionClear", log.ToString());
            // Any other tag passes its result through and the flow goes on.
            Assert.True(Run("s0006"));
            Assert.Contains("node Main/PrologueEnd", log.ToString());
        }

        // Job 4: ChkRoute picks the branch of the route.
        [Fact]
        public void RouteBranchFollowsTheRoute()
        {
            U.gameData.route = 3;
            // Route 3 takes the TrueEnding branch without stopping.
            Assert.False(Run("RouteBranch"));
            Assert.Contains("node Ending/TrueEnding", log.ToString());
        }

        [Fact]
        public void RouteBranchWaitsForAChoiceInRecollection()
        {
            U.gameData.route = 3;
            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = true;
            // In recollection the branch offers all four endings instead of following route 3.
            Assert.True(Run("RouteBranch"));
            Assert.Equal(new List<string> { "law", "chaos", "true", "gameover" }, root.choices);
        }

        [Fact]
        public void GameOverTakesTheGameOverBranch()
        {
            // Defeat sets route 4, stores gameover as the branch taken, and stops on the GameOver
            // node.
            Assert.False(Run("Defeat"));
            Assert.Equal(4, U.gameData.route);
            Assert.Equal("gameover", root.savenode.overflag[0]);
            Assert.Equal("GameOver", root.GetCurrentNode().Name);
        }

        [Fact]
        public void RecollectionCheckLeavesByTheIsRModeBranch()
        {
            // Outside recollection PrologueEnd stops in Chapter1. In recollection it leaves by
            // isRMode back to the root.
            Assert.True(Run("PrologueEnd"));
            Assert.Contains("node Main/Chapter1", log.ToString());
            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = true;
            Assert.False(Run("PrologueEnd"));
            Assert.Equal("isRMode", root.savenode.over);
            Assert.Equal("rootnode", root.GetCurrentNode().Name);
        }

        // Job 5: autosaves write their slots under the names SetSaveName and rpgname give.
        [Fact]
        public void AutosavesWriteTheirSlotsUnderTheirNames()
        {
            // Chapter1 writes slot 101 with its chapter name and thumbnail.
            Run("Chapter1");
            Assert.Equal("１章 入学編", (string)Slot(101)["saveName"]);
            Assert.Equal("thumsave/autosaveimage_101.jpg", (string)Slot(101)["thumb"]);

            // rpgname(102) sets the save node's sub name. The event, mission and end autosaves
            // then write slots 110, 109 and 108 with their own sub names.
            ev.rpgname(102);
            ev.EventAutoSave();
            Assert.Equal("Event Battle Start", (string)Slot(110)["saveSubName"]);
            Assert.Equal("防塵布の素材収集", root.savenode.SaveSubName);
            ev.MissionAutoSave();
            Assert.Equal("Quest Clear", (string)Slot(109)["saveSubName"]);
            ev.endAutoSave();
            Assert.Equal("Game Clear", (string)Slot(108)["saveSubName"]);
        }

        [Fact]
        public void NoSaveIsWrittenOrRenamedUntilTheNodeALoadResumesAtHasEnded()
        {
            // With isLoaded set, the autosave, the rename and the first Chapter1 run write
            // nothing. Only the second run of Chapter1 writes slot 101.
            GameDatas.isLoaded = true;
            ev.rpgname(102);
            ev.MissionAutoSave();
            Run("Chapter1");
            Assert.Null(Slot(101));
            Assert.Null(Slot(109));
            Assert.Equal("", root.savenode.SaveSubName);
            Run("Chapter1");
            Assert.Equal("１章 入学編", (string)Slot(101)["saveName"]);
        }

        [Fact]
        public void ChapterSixSplitsItsSlotByRouteAndAdvModePrefixesTheName()
        {
            U.gameData.chapter = 6;
            U.gameData.route = 2;
            // Chapter 6 on route 2 writes slot 107 with the 106c thumbnail, while route 1 writes
            // slot 106. gameMode 1 adds the ADV mode prefix to the name.
            ev.ActAutoSave();
            Assert.Equal("thumsave/autosaveimage_106c.jpg", (string)Slot(107)["thumb"]);
            Assert.Equal("６章 混沌編", (string)Slot(107)["saveName"]);
            U.gameData.route = 1;
            U.gameData.gameMode = 1;
            ev.ActAutoSave();
            Assert.Equal("ＡＤＶモード６章 開闢編", (string)Slot(106)["saveName"]);
            // A chapter without a name saves with an empty sub name.
            U.gameData.chapter = 8;
            ev.ActAutoSave();
            Assert.Equal("", (string)Slot(108)["saveSubName"]);
        }

        // Job 6: skipping the prologue marks its scenes read and gives its rewards.
        [Fact]
        public void PrologueSkipMarksTheScenesReadAndGivesTheRewards()
        {
            Assert.True(root.Run(root.start));
            // Taking skip marks s0001 to s0006 read, releases unit 3 with e4033, opens g2005 and
            // g2009, and moves the main flag to s0101.
            Assert.True(Choose("skip"));
            foreach (var scene in new[] { "s0001", "s0002", "s0003", "s0004", "s0005", "s0006" })
            {
                Assert.True(DefaultNodeEventClass.checkSceneLog(scene));
            }
            Assert.True(F.unitDataF.CheckRelease(3));
            Assert.Same(U.unitData.GetEquipDic("e4033"), U.divisions.player[3].units[5]);
            Assert.True(F.itemDataF.CheckOpen("g2005") && F.itemDataF.CheckOpen("g2009"));
            Assert.Equal("s0101", Flg["lastMainScenario"]);
        }

        // Job 7: a heroine joins the map party, leaves the party and returns with the shared level.
        [Fact]
        public void PartyUpkeepCalledFromTheGraph()
        {
            F.unitDataF.SetLevelPlayer("c1000", 12);
            // Heroine a's unit 4 is released with standby 0 and copies the lead's experience.
            // Placing it in party slot 6 lets ya0301 take it out.
            Run("ya0101");
            Assert.True(Hero("a").joinedAdv);
            Assert.Equal((0, 1), (U.unitData.player[4].standby, U.unitData.player[4].release));
            Assert.Equal(U.unitData.player[0].levelData.exp, U.unitData.player[4].levelData.exp);
            F.partyDataF.SetPartyData(U.partys.player, 6, U.divisions.player[4], -1);

            Run("ya0301");
            Assert.False(InParty(4));
            F.unitDataF.SetLevelPlayer("c1000", 15);
            // ya0302 brings unit 4 back at the lead's new level 15.
            Run("ya0302");
            Assert.True(InParty(4));
            Assert.Equal(15, F.unitDataF.GetLevelPlayer("c1004"));
        }

        // Unit 18 joining by UnitIn or CheckChara gets its own stats refreshed for its level.
        [Fact]
        public void UnitEighteenJoiningIsRefreshed()
        {
            UnitData ud = U.unitData.player[18];
            F.itemDataF.AddNumber("e4138", 1);
            // Experience for level 10 gives basic HP plus 9 growth steps after UnitIn. Setting
            // release to -1 lets CheckChara refresh it again at level 20, with 19 steps.
            ud.levelData.exp = F.calcStatusF.GetExp(10);
            ev.UnitIn();
            Assert.True(InParty(18));
            Assert.Equal(ud.unitDatas.basic.hp + ud.unitDatas.statusGrowth.hp * 9, ud.statusList[0].hp);

            ud.release = -1;
            ud.levelData.exp = F.calcStatusF.GetExp(20);
            ev.CheckChara();
            Assert.Equal(ud.unitDatas.basic.hp + ud.unitDatas.statusGrowth.hp * 19, ud.statusList[0].hp);
        }

        [Fact]
        public void LevelAndProficiencyAreRaisedToTheHigherLeadNeverLowered()
        {
            F.unitDataF.SetLevelPlayer("c1000", 10);
            F.unitDataF.SetLevelPlayer("c1001", 15);
            F.unitDataF.SetLevelPlayer("c1002", 20);
            F.unitDataF.SetLevelPlayer("c1003", 5);
            // c1002 at 20 stays at 20, since the level is never lowered. c1003 at 5 is raised to
            // 15, the higher of c1000 at 10 and c1001 at 15.
            ev.Lvset("c1002");
            ev.Lvset("c1003");
            Assert.Equal((20, 15), (F.unitDataF.GetLevelPlayer("c1002"), F.unitDataF.GetLevelPlayer("c1003")));

            F.unitDataF.SetProficiencyPlayer("c1000", 30);
            F.unitDataF.SetProficiencyPlayer("c1001", 20);
            // Proficiency follows the same rule, taking max(30, 20) = 30, and SetProficiency also
            // lifts c1001 from 20 to 30.
            ev.Proficiencyset("c1003");
            Assert.Equal(30, F.unitDataF.GetProficiencyPlayer("c1003"));
            ev.SetProficiency();
            Assert.Equal(30, F.unitDataF.GetProficiencyPlayer("c1001"));
        }

        [Fact]
        public void MapPartyJoinIsBlockedWhileUnitsAreUnchangingExceptForTypeFour()
        {
            Flg["unitUnchanging"] = true;
            // With unitUnchanging set, heroine a is marked joined but unit 4 keeps standby -1. The
            // v call still sets unit 18 to standby 0.
            ev.AddSlgUnit("a");
            ev.AddSlgUnit("v");
            Assert.True(Hero("a").joinedAdv);
            Assert.Equal(-1, U.unitData.player[4].standby);
            Assert.Equal(0, U.unitData.player[18].standby);
        }

        [Fact]
        public void GroupLeaveTakesTheFourOutAndRegroupBringsThemBack()
        {
            foreach (var n in new[] { 5, 7, 8, 9 })
            {
                F.partyDataF.SetPartyData(U.partys.player, n, U.divisions.player[n], -1);
            }
            // Group 99 takes out units 5, 7, 8 and 9 with one notice, and UnitInSo brings unit 5
            // back.
            ev.RemoveUnit(99);
            Assert.False(InParty(5) || InParty(7) || InParty(8) || InParty(9));
            Assert.True(Notice("ソニア達４人が離脱しました。"));
            ev.UnitInSo();
            Assert.True(InParty(5));
        }

        // s0102's event battle runs as the battle start runs it; the win goes on to MissionClear,
        // whose autosave holds the battle's gold, ether and exp.
        [Fact]
        public void EventBattleWonGoesOnToTheClearSaveWithItsRewards()
        {
            Assert.True(Run("s0102"));
            Assert.Equal("EventBattle", root.GetCurrentNode().Name);
            // A fixed seed makes the battle, and so the saved gold 540, ether 40 and lead exp 115,
            // repeatable.
            UnityEngine.Random.InitState(7);
            Assert.True(BattleScene.Build().Run(() => null));
            Assert.True(root.EndBattle());
            var user = Slot(109)["user"];
            Assert.Equal(new[] { 540, 40 }, user["gameData"]["resource"].ToObject<int[]>());
            Assert.Equal(115, (int)user["unitData"]["player"][0]["levelData"]["exp"]);
        }

        // Job 8: a node named MissionClear adds progress for a mission with comments.
        [Fact]
        public void MissionClearAddsProgress()
        {
            // The s0102 record carries comments, so clearing it adds 4 to progress before slot 109
            // is written.
            U.gameData.missionData = DataSet.LDMissionDataSet.Instance.Find(a => a.display == "s0102");
            Run("MissionClear");
            Assert.Equal(4, U.gameData.progress);
            // Its autosave holds that progress.
            Assert.Equal(4, (int)Slot(109)["user"]["gameData"]["progress"]);
        }

        [Fact]
        public void ProgressIsSetInTensAddedAndTakenWithoutFloor()
        {
            // SetProgress counts in tens, so 3 gives 30. Adding 5 and taking 40 gives -5, and no
            // floor applies.
            ev.SetProgress(3);
            Assert.Equal(30, U.gameData.progress);
            ev.PlusProgress(5);
            ev.Exit(40);
            Assert.Equal(-5, U.gameData.progress);
            // A mission with no comments adds nothing, so progress stays at -5.
            U.gameData.missionData = new DataSet.MissionDataSet { comments = new string[0] };
            ev.MissionClear();
            Assert.Equal(-5, U.gameData.progress);
        }
    }
}
