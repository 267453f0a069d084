/*
 * Tests the unit, party, division, item and status functions reached through F on the battle save,
 * checking the fields they change in U. Items become open and counted as they are added, units are
 * released or unset as divisions join and leave the party, levels are set through experience, and
 * battle status is scaled by per-mille rates. Each test mutates the shared save and reads the
 * result back through Div, Number and the Party property.
 */
using System.Collections.Generic;
using DataSet;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The unit, party, status and item functions the jobs rest on, on the battle save (party
    /// 0, 2, 3, 5, 11; unit 4 not joined).
    /// </summary>
    public class PartyUnitItemTests : FunctionTestBase
    {
        /// <summary>
        /// The player's party in the loaded save; every call reads it again, so it always reflects
        /// the current U.
        /// </summary>
        private static PartyData Party
        {
            get { return U.partys.player; }
        }

        [Fact]
        public void ItemsOpenWhenObtainedAndCrestsAndEquipmentAreReleased()
        {
            // An unknown id such as x9999 is neither open nor counted, and g2002 is not open
            // before it is obtained.
            Assert.False(F.itemDataF.CheckOpen("g2002") || F.itemDataF.CheckOpen("x9999") || F.itemDataF.CheckNumber("x9999"));
            F.itemDataF.AddNumberDE("g2002", 2);
            // Adding two g2002 through AddNumberDE sets both the stock number and COUNTDE to 2.
            // The matching companion record is left at release 0.
            Assert.Equal((2, 2, 0), (Number("g2002"), U.itemData.GetItem("g2002").COUNTDE, U.unitData.GetSoushinDic("g2002").release));
            Assert.True(F.itemDataF.CheckOpen("g2002") && F.itemDataF.CheckNumber("g2002"));

            // Subtracting 5 from i0001 leaves it at 0, not below. The item stops counting as held
            // but stays open.
            F.itemDataF.AddNumber("i0001", -5);
            Assert.Equal(0, Number("i0001"));
            Assert.False(F.itemDataF.CheckNumber("i0001"));
            Assert.True(F.itemDataF.CheckOpen("i0001"));
        }

        // Unit n is "c10nn": joining sets it released; leaving the party leaves it released.
        [Fact]
        public void CharactersJoinLeaveAndAreLevelled()
        {
            Assert.Equal("c1004", U.unitData.player[4].id);
            Assert.False(F.unitDataF.CheckRelease(4) || F.unitDataF.CheckNotSet("c1004") || F.unitDataF.CheckNotSet("c1003"));
            // Asked for slot 2, division 4 ends at slot 5 of the division list. Its unit is
            // released with standby 0.
            F.partyDataF.SetPartyData(Party, 2, Div(4), -1);
            Assert.Equal((5, 1, 0), (Party.division.IndexOf(Div(4)), U.unitData.player[4].release, U.unitData.player[4].standby));
            Assert.True(F.unitDataF.CheckRelease(4));
            F.partyDataF.SetPartyData(Party, 0, Div(4), -1);
            // Setting the division again into slot 0 records legion 5 on it. Removing it from the
            // party resets legion to -1 and marks c1004 as unset.
            Assert.Equal(5, Div(4).legion);
            F.partyDataF.RemovePartyData(Party, Div(4));
            Assert.True(F.unitDataF.CheckNotSet("c1004"));
            Assert.Equal(-1, Div(4).legion);

            // A level is set through its experience, lower ones too, and the stats follow.
            F.unitDataF.SetLevelPlayer("c1000", 12);
            int hp = Div(0).hp.max;
            F.unitDataF.SetLevelPlayer("c1000", 2);
            Assert.Equal((2, F.calcStatusF.GetExp(2)), (F.unitDataF.GetLevelPlayer("c1000"), F.unitDataF.GetExpPlayer("c1000")));
            // Going from level 12 to level 2 drops 10 levels, so the division's HP maximum falls
            // by 10 times the unit's HP growth.
            Assert.Equal(hp - 10 * U.unitData.player[0].unitDatas.statusGrowth.hp, Div(0).hp.max);
        }

        [Fact]
        public void PartySlotsSwapWithinThePartyAndDivisionsExchangeTheirUnits()
        {
            // Swaps party slots 1 and 4: slot 1 then holds division 11, slot 4 holds division 2,
            // and division 11 records legion 1.
            F.partyDataF.SetPartyData(1, 4);
            Assert.Equal((11, 2, 1), (Party.division[1].index, Party.division[4].index, Div(11).legion));
            // A target slot past the division count leaves slot 0 holding the same division
            // object.
            F.partyDataF.SetPartyData(0, DataSetDef.PARTYDATA_DIVISION + 5);
            Assert.Same(Div(0), Party.division[0]);

            UnitData guard = Div(0).units[1];
            UnitData sword = Div(0).units[5];
            UnitData rod = Div(2).units[5];
            // The leads stay with their own divisions while the other five slots are exchanged
            // whole. Division 0 gets division 2's equipment and nothing else, and moved units
            // point at their new division.
            F.partyDataF.ExchangeDivs(0, 2);
            Assert.Equal(new List<UnitData> { U.unitData.player[0], null, null, null, null, rod }, Div(0).units);
            Assert.Equal(new List<UnitData> { U.unitData.player[2], guard, null, null, null, sword }, Div(2).units);
            Assert.Same(Div(2), guard.DIVISION);
        }

        [Fact]
        public void HpMpUpkeepLevelAverageAndTheActionGauge()
        {
            Div(0).hp.now = 1;
            Div(1).hp.now = 0;
            // FullHPMP(true, false) refills HP only for divisions still alive, so division 1 at 0
            // HP stays at 0. InitHPMP then refills it as well.
            F.partyDataF.FullHPMP(true, false);
            Assert.Equal((Div(0).hp.max, 0), (Div(0).hp.now, Div(1).hp.now));
            F.partyDataF.InitHPMP();
            Assert.Equal(Div(1).hp.max, Div(1).hp.now);
            Div(0).hp.barrier = 5;
            Div(0).hp.CompBack();
            F.partyDataF.SubPerHPMP(1.5, 0);
            // After the barrier is set and a back value taken, InitHPMPGauge leaves HP at its
            // maximum, the barrier at 0 and backNow at NONINDEX.
            F.partyDataF.InitHPMPGauge();
            Assert.Equal((Div(0).hp.max, 0, DataSetDef.NONINDEX), (Div(0).hp.now, Div(0).hp.barrier, Div(0).hp.backNow));

            F.unitDataF.SetLevelPlayer("c1011", 10);
            // The expected average assumes four party divisions at level 5 and division 11 raised
            // to level 10: (20 + 10) / 5 = 6 in integer division.
            Assert.Equal((5 * 4 + 10) / 5, F.partyDataF.GetLevelAverage(Party, true));
            // For three entries with the indices {0, 2}, the gauge additions come back as 100,
            // 150, 100.
            Assert.Equal(new List<int> { 100, 150, 100 }, F.partyDataF.CalcAddGauge(Party, Div(0), null, 3, new List<int> { 0, 2 }));
        }

        [Fact]
        public void BattleStatsScaleTheBaseByTheLeadsRatesWhichTheBaseCalculationDrops()
        {
            DivisionData shin = Div(0);
            int pow = shin.status.pow;
            // GetStatus returns eight values in this order: pow, def, tec, mnd, HP max, MP max, HP
            // now, MP now.
            List<int> st = F.calcStatusF.GetStatus(shin);
            Assert.Equal(new List<int> { pow, shin.status.def, shin.status.tec, shin.status.mnd, shin.hp.max, shin.mp.max, shin.hp.now, shin.mp.now }, st);

            shin.units[0].work.statusCoeff.pow = 300;
            shin.units[0].work.statusCoeffAC.pow = 200;
            shin.units[0].work.statusCoeff.def = -5000;
            F.calcStatusF.RefreshStatusBattle(shin);
            // The rates are per mille. Pow coefficients of 300 and 200 give 1000 + 300 + 200 =
            // 1500, so pow becomes pow * 3 / 2. A def coefficient of -5000 stops at a rate of 10,
            // and the untouched tec stays at 1000.
            Assert.Equal((1500, pow * 3 / 2, 10, 1000), (shin.work.statusRate.pow, shin.status.pow, shin.work.statusRate.def, shin.work.statusRate.tec));

            shin.hp.now = 50;
            // The base recalculation with these flags drops the battle rates, returning pow to its
            // base. HP now stays at 50 while MP now is set to its maximum.
            F.calcStatusF.CalcPartyStatus(new List<PartyData> { Party }, false, false, true, true);
            Assert.Equal((pow, 50, shin.mp.max), (shin.status.pow, shin.hp.now, shin.mp.now));
        }

        [Fact]
        public void ADivisionsAttributesAreThoseOfItsUnitsAddedUp()
        {
            // シン has 10 fire, his crest g2000 5 fire; the crest g2001 has 5 water.
            Assert.Equal(new List<int> { 15, 0, 0, 0, 0, 0, 0 }, Div(0).attribute);
            F.itemDataF.AddNumberDE("g2001");
            // Adding g2001 in slot 2 and removing g2000 from slot 1 leaves the lead's 10 fire and
            // the new crest's 5 water.
            F.divisionDataF.SetUnit(Div(0), 0, 2, U.unitData.GetSoushinDic("g2001"));
            F.divisionDataF.RemoveUnit(Div(0), 0, 1);
            Assert.Equal(new List<int> { 10, 5, 0, 0, 0, 0, 0 }, Div(0).attribute);
        }

        [Fact]
        public void BattleStartReadiesTheSkillsAndCrestsGainABattleEach()
        {
            ActiveSkillData slash = U.activeSkill.skills[Div(0).units[5].activeIndex[1]];
            slash.charge = 2;
            slash.recast = 2;
            slash.mpRate = 3;
            // At battle start, charge goes from 2 to 0 and mpRate from 3 to 1, while recast keeps
            // its value 2. The null second party is accepted.
            F.partyDataF.ActiveSkillBattleStart(new[] { Party, null });
            Assert.Equal((0, 2, 1), (slash.charge, slash.recast, slash.mpRate));

            UnitData guard = U.unitData.GetSoushinDic("g2000");
            // With experience one short of level 2, one battle's gain lifts the crest to level 2.
            // The division's HP maximum then rises by the crest's HP growth.
            guard.levelData.exp = F.calcStatusF.GetExp(2) - 1;
            int hp = Div(0).hp.max;
            F.partyDataF.AddExpSoushin(Party);
            Assert.Equal(2, guard.LEVEL);
            Assert.Equal(hp + guard.unitDatas.statusGrowth.hp, Div(0).hp.max);
        }
    }
}
