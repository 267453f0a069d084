/*
 * Tests StatusJunctionFunction, which builds the status sheets of the party screens from the
 * battle save. The same class changes formation, companions, equipment and HP/MP on behalf of
 * those screens. Each test reads sheets or the party through sjf, then checks the divisions and
 * item stock it altered. PartyIndices turns the party's division slots into index lists so
 * formation moves can be compared as numbers.
 */
using System.Collections.Generic;
using DataSet;
using FunctionSets;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The status sheets of the party screens (StatusJunctionFunction) on the battle save.
    /// </summary>
    public class StatusSheetTests : FunctionTestBase
    {
        /// <summary>
        /// A new instance per test, as xUnit builds the class once per test.
        /// </summary>
        private readonly StatusJunctionFunction sjf = new StatusJunctionFunction();

        private static List<int> PartyIndices()
        {
            // Maps each party slot to its division index, with -1 for an empty slot.
            return U.partys.player.division.ConvertAll(a => a == null ? -1 : a.index);
        }

        // Job: the sheets of the characters and the companions, sorted and filtered; formation,
        // equipment and HP/MP changed through the junction.
        [Fact]
        public void SheetsAreBuiltFilteredAndTheFormationChangedThroughThem()
        {
            StatusDataList chara = sjf.GetCharaStatusList();
            // One sheet per party slot, with null where the slot is empty; the party fills slots 0
            // to 4, so slot 5 is null.
            Assert.Equal(DataSetDef.PARTYDATA_DIVISION, chara.Count);
            Assert.Null(chara[5]);
            StatusData shin = chara[0];
            Assert.Equal(("c1000", "シン", "faces@bf_1000:E00"), (shin.id, shin.name, shin.subimage));
            // hp.add is the division's HP maximum minus the unit's base HP.
            Assert.Equal(Div(0).hp.max - U.unitData.player[0].statusList[0].hp, shin.hp.add);
            // unitlist covers the division's slots 1 to 5, with the equipment in the last place.
            Assert.Equal(new List<string> { "g2000", null, null, null, "e4000" }, shin.unitlist.ConvertAll(a => a == null ? null : a.id));
            Assert.Equal("ブロードソード", shin.equip.name);
            Assert.Equal(("必殺", 4), (shin.skilllist[0].name, shin.activeskilllist.Count));
            Assert.StartsWith("斬撃 [ MP 10 / リキャスト 2 ]\n敵単体に<color=#FF63A1> 160 </color>%", shin.activeskilllist[1].comment);
            Assert.Equal("v1000_camp02", shin.voices.camp[1]);
            Assert.Equal(5, sjf.GetCharaStatusListFront().Count);

            F.itemDataF.AddNumberDE("g2002");
            F.itemDataF.AddNumberDE("g2005", 2);
            sjf.Setfavorite("g2002", true);
            StatusDataList units = sjf.GetUnitStatusList();
            // Companions are listed once per id in id order, even g2005 held twice.
            Assert.Equal(new List<string> { "g2000", "g2002", "g2005" }, units.ConvertAll(a => a.id));
            Assert.Equal(("守護紋の紋章", "@1;", "icon_ch_face32:icon_ch_face32_0"), (units[0].comment, units[0].tag, units[0].setcharas[0]));
            // For g2005 the crest reads now 2, max 3, next 2.
            Assert.Equal((2, 3, 2), (units[2].crest.now, units[2].crest.max, units[2].crest.next));
            // With key 0 and false, the sort order here is g2005, g2002, g2000.
            Assert.Equal(new List<string> { "g2005", "g2002", "g2000" }, sjf.GetSort(units, 0, false).ConvertAll(a => a.id));
            Assert.Equal("g2005", sjf.GetUnitStatusListTabFilter(units, 2)[0].id);
            bool[] jobs = { true, true, true, false, false };
            // Only g2002 is a favourite, so it leads the favourite filter and g2000 leads when
            // favourites are off.
            Assert.Equal("g2002", sjf.GetUnitStatusListJobFavorite(units, jobs, 2)[0].id);
            Assert.Equal("g2000", sjf.GetUnitStatusListJobFavorite(units, jobs, false)[0].id);

            // A companion moves between slots and out; the equipment is changed and taken off.
            sjf.SetCharaToUnit("c1000", "g2002", 1);
            sjf.SetCharaToUnit("c1000", "g2002", 2);
            Assert.Equal(new List<string> { "g2000", null, "g2002", null }, Div(0).units.GetRange(1, 4).ConvertAll(a => a == null ? null : a.id));
            // Taking it off returns g2002 to stock at 1.
            sjf.RemoveCharaToUnit("c1000", 2);
            Assert.Null(Div(0).units[3]);
            Assert.Equal(1, Number("g2002"));
            F.itemDataF.AddNumberDE("e4001");
            // The replaced e4000 goes back to stock when e4001 is equipped.
            sjf.SetCharaToEquip("c1000", "e4001");
            Assert.Equal(("e4001", 1), (Div(0).units[5].id, Number("e4000")));
            sjf.RemoveCharaToEquip("c1000");
            Assert.Null(Div(0).units[5]);

            sjf.SubPerHPMP(0.8, 0.5);
            // SubPerHPMP(0.8, 0.5) leaves MP at max - max / 2, and the front sheet's face changes
            // to E03.
            Assert.Equal(("faces@bf_1000:E03", Div(0).mp.max - Div(0).mp.max / 2), (sjf.GetCharaStatusListFront()[0].subimage, Div(0).mp.now));
            sjf.FullHPMP(true, false);
            // Only HP is refilled, and MP keeps its rounded-up half: for a maximum of 45 it stays
            // at 45 - 22 = 23 = 22 + 1.
            Assert.Equal((Div(2).hp.max, Div(2).mp.max / 2 + Div(2).mp.max % 2), (Div(2).hp.now, Div(2).mp.now));

            // An empty front row is closed up.
            foreach (int n in new[] { 0, 2, 3, 5, 11 })
            {
                F.partyDataF.RemovePartyData(U.partys.player, Div(n));
            }
            F.partyDataF.SetPartyData(U.partys.player, 5, Div(3), -1);
            // Division 3 in slot 5 is moved into slot 0 once the front row is empty.
            sjf.ZeroPartyToMoveChara();
            Assert.Equal(3, PartyIndices()[0]);
        }

        // Removing by unit finds the crest's slot, not the lead whose index is the same number.
        [Fact]
        public void ACrestRemovedByUnitLeavesItsSlot()
        {
            // Slot -1 means the slot is found by the companion's id; the crest leaves units[1] and
            // returns to stock.
            sjf.RemoveCharaToUnit("c1000", "g2000", -1);
            Assert.Null(Div(0).units[1]);
            Assert.Equal(1, Number("g2000"));
        }

        [Fact]
        public void DownedFrontRowsMoveBackAndAnAllDownedPartyStandsAtOneHp()
        {
            // Row 0 is downed and row 1 lives: each row moves up one, the downed row to the back.
            foreach (int n in new[] { 0, 2, 3, 5, 11 })
            {
                Div(n).hp.now = 0;
            }
            // Rows are five slots wide. Division 1 in slot 5 moves to slots 0 to 4, and the downed
            // row 0 ends at slots 15 to 19.
            F.partyDataF.SetPartyData(U.partys.player, 5, Div(1), -1);
            sjf.ZeroPartyToMoveChara2();
            Assert.Equal(new List<int> { 1, -1, -1, -1, -1 }, PartyIndices().GetRange(0, 5));
            Assert.Equal(new List<int> { 0, 2, 3, 5, 11 }, PartyIndices().GetRange(15, 5));

            // Nobody lives: the occupied rows stay and the front row gets 1 HP.
            Div(1).hp.now = 0;
            sjf.ZeroPartyToMoveChara2();
            // With every division at 0 HP, division 1 stays in front and gets 1 HP, while division
            // 0 stays at 0.
            Assert.Equal((1, 1, 0), (PartyIndices()[0], Div(1).hp.now, Div(0).hp.now));

            // Rows behind an occupied one are never counted.
            sjf.ZeroPartyToMoveChara();
            Assert.Equal(1, PartyIndices()[0]);
        }

        [Fact]
        public void ACompanionSheetShowsItsGrowthAndWhereItIsSet()
        {
            UnitData guard = U.unitData.GetSoushinDic("g2000");
            // Experience for level 3 makes pow.add two levels of growth; listidx 0 and divine {0}
            // show it set in division 0.
            guard.levelData.exp = F.calcStatusF.GetExp(3);
            StatusData sheet = sjf.GetUnitStatusListChara(null)[0];
            Assert.Equal((3, guard.unitDatas.statusGrowth.pow * 2, 0), (sheet.level.now, sheet.pow.add, sheet.listidx));
            Assert.Equal("smnb_2000", sheet.image);
            Assert.Equal(new List<int> { 0 }, sheet.divine);
            F.divisionDataF.RemoveUnit(Div(0), 0, 1);
            Assert.Empty(sjf.GetUnitStatusList()[0].setcharas);
        }
    }
}
