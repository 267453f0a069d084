/*
 * Tests which mission records the MissionSelect node offers as choices and what choosing one does.
 * Each test sets the flags, items, heroine switches and scene log that the conditions read, runs
 * the node, and compares root.choices with the expected ids in order. Scene log entries are
 * written through the Seen helper, and each test starts from the state StoryTestBase prepares.
 */
using System.Collections.Generic;
using CoreSystem;
using Xunit;

namespace Game.Tests
{
    public class MissionConditionsTests : StoryTestBase
    {
        /// <summary>
        /// Marks each scene as read by writing the log key "S_" + id + ";saveTagControl;". This is
        /// the same key form the scene log is checked with elsewhere, so a bare id such as "s0101"
        /// becomes "S_s0101;saveTagControl;".
        /// </summary>
        private static void Seen(params string[] scenes)
        {
            foreach (var scene in scenes)
            {
                GameDataSaveSet.Instance.advDataControlUser.SetSceneLog("S_" + scene + ";saveTagControl;");
            }
        }

        // Job 1: after the opening the first mission and the system entry are offered; the records
        // with too short an ident or an empty display never are.
        [Fact]
        public void AfterTheOpeningTheMissionsWhoseConditionsHoldAreOffered()
        {
            // The start node must be reached first so that Choose("new") has a choice to take.
            // Both calls return true here because the flow stops at a choice.
            Assert.True(root.Run(root.start));
            Assert.True(Choose("new"));
            Assert.Contains("node Main/s0101", log.ToString());
            Assert.Equal(new List<string> { "s0102", "osystem" }, root.choices);
        }

        [Fact]
        public void MainStoryNeedsItsPreviousScenarioAndIsNotOfferedOnceSeen()
        {
            // s0103 is offered only after s0101 and s0102 have been read and lastMainScenario
            // names s0102. The read s0101 and s0102 drop out of the offer.
            Flg["lastMainScenario"] = "s0102";
            F.itemDataF.AddNumber("p7000", 1);
            Seen("s0101", "s0102");
            Run("MissionSelect");
            Assert.Equal(new List<string> { "s0103", "osystem" }, root.choices);
        }

        [Fact]
        public void TableRuleAsksForTheSceneAndTheItem()
        {
            Flg["lastMainScenario"] = "s0110";
            Seen("s0110");
            // Seeing s0110 alone is not enough. Adding one p7002 afterwards is what makes s0111
            // appear on the second run of the same node.
            Run("MissionSelect");
            Assert.DoesNotContain("s0111", root.choices);
            F.itemDataF.AddNumber("p7002", 1);
            Run("MissionSelect");
            Assert.Contains("s0111", root.choices);
        }

        [Fact]
        public void HeroineScenariosNeedTheEventRunningTheHeroineSelectableAndTheOpeningScene()
        {
            Flg["lastMainScenario"] = "s0201";
            Hero("a").scenarioSelectable = true;
            Hero("c").scenarioSelectable = true;
            // While the event is not running, only the base-opening scenarios may be offered.
            Run("MissionSelect");
            Assert.Equal(new List<string> { "osystem" }, root.choices);

            Flg["openIndeviScenario"] = true;
            Run("MissionSelect");
            // With the event flag on, only ya0101 is offered, even though heroines a and c are
            // both selectable. Marking s0201 and s0211 read then turns the offer to yc0101.
            Assert.Equal(new List<string> { "ya0101", "osystem" }, root.choices);
            Seen("s0201", "s0211");
            Run("MissionSelect");
            Assert.Equal(new List<string> { "yc0101", "osystem" }, root.choices);
        }

        [Fact]
        public void WithoutTheLastScenarioFlagOnlyTheDebugEntryIsOffered()
        {
            Flg.Remove("lastMainScenario");
            Run("MissionSelect");
            Assert.Empty(root.choices);
            // A debug level of 1 adds the oDebug entry even when no mission condition holds, and
            // that entry can be chosen.
            GameDatas.debugLevel = 1;
            Run("MissionSelect");
            Assert.Equal(new List<string> { "oDebug" }, root.choices);
            Assert.True(Choose("oDebug"));
        }

        // Job 2: the chosen record is stored, startJump; leads to its node, and its end opens the
        // heroine scenarios offered next.
        [Fact]
        public void ChosenMissionIsStoredJumpsToItsNodeAndChangesTheOffer()
        {
            Flg["lastMainScenario"] = "s0111";
            Flg["openIndeviScenario"] = true;
            Seen("s0101", "s0102", "s0103", "s0110", "s0111");
            Run("MissionSelect");
            Assert.Equal(new List<string> { "s0201", "osystem" }, root.choices);

            Assert.True(Choose("s0201"));
            // The chosen record is stored as the current mission, whose display is the chosen id.
            // The flow then jumps to Mission/s0201, and its end offers the three heroine scenarios
            // ahead of osystem.
            Assert.Equal("s0201", U.gameData.missionData.display);
            Assert.Contains("node Mission/s0201", log.ToString());
            Assert.Equal(new List<string> { "ya0101", "yb0101", "yc0101", "osystem" }, root.choices);
        }
    }
}
