/*
 * Exercises DivisionDataFunction on the battle save. It sets, removes, copies and resets the units
 * in a division's slots, checking the item stock each move returns or takes and the status, HP and
 * MP recalculated from it. As the tests use them, slot 0 holds the member itself, slots 1-4 crests
 * and slot 5 equipment. Pages of the division set are filled with SetDivs before CopyUnit reads
 * them. The last test lists active skills by readiness and checks which skill an enemy picks.
 */
using System.Collections.Generic;
using DataSet;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Formation (DivisionDataFunction) and the active skills of a division, on the battle save.
    /// </summary>
    public class FormationTests : FunctionTestBase
    {
        // Job: set a crest and equipment, take them out, copy a page onto the current one, reset.
        [Fact]
        public void SetRemoveCopyAndResetMoveStockAndRecalculate()
        {
            DivisionData shin = Div(0);
            UnitData sword = U.unitData.GetEquipDic("e4000");
            // pow before any change, the base for the sums below.
            int pow = shin.status.pow;

            // Adds one g2002 to stock so it can be set.
            F.itemDataF.AddNumberDE("g2002");
            UnitData crest = U.unitData.GetSoushinDic("g2002");
            F.divisionDataF.SetUnit(shin, 0, 2, crest);
            Assert.Same(crest, shin.units[2]);
            // Setting takes the crest's stock from 1 to 0 and sets both release and standby to 1.
            Assert.Equal((0, 1, 1), (Number("g2002"), crest.release, crest.standby));
            // pow rises by the crest's first status pow.
            Assert.Equal(pow + crest.statusList[0].pow, shin.status.pow);

            // The new equipment takes slot 5; the sword it replaces gets its stock back.
            F.itemDataF.AddNumberDE("e4001");
            UnitData spear = U.unitData.GetEquipDic("e4001");
            F.divisionDataF.SetUnit(shin, 0, 5, spear);
            Assert.Same(spear, shin.units[5]);
            // The displaced sword's stock returns to 1 and the spear's drops to 0.
            Assert.Equal((1, 0), (Number("e4000"), Number("e4001")));

            // RemoveUnit returns the index of the unit it took out.
            Assert.Equal(spear.index, F.divisionDataF.RemoveUnit(shin, 0, 5));
            // Removes every slot holding the crest's index.
            F.divisionDataF.RemoveUnitFindAll(shin, crest.index);
            Assert.Null(shin.units[5]);
            Assert.Null(shin.units[2]);
            // Both units are back in stock and the crest's standby is cleared. pow now also lacks
            // the sword, since slot 5 is empty.
            Assert.Equal((1, 1, 0), (Number("e4001"), Number("g2002"), crest.standby));
            Assert.Equal(pow - sword.statusList[0].pow, shin.status.pow);

            // Page 1 holds g2002 in slot 3 and the sword; copied onto page 0 it replaces g2000.
            U.divisions.SetDivs(0, 1, 0, 3, crest.index);
            U.divisions.SetDivs(0, 1, 0, 5, sword.index);
            List<UnitData> page;
            // The copy returns units to stock and takes the page's units from it: g2000 goes back
            // to 1, g2002 and the sword go to 0.
            List<int> displaced = F.divisionDataF.CopyUnit(shin, 1, 0, true, out page);
            // Slot 0 is blanked in the comparison so that only slots 1-5 are checked.
            Assert.Equal(new List<UnitData> { null, null, null, crest, null, sword }, new List<UnitData>(shin.units) { [0] = null });
            Assert.Equal((1, 0, 0), (Number("g2000"), Number("g2002"), Number("e4000")));
            Assert.Equal(page[3], crest);
            Assert.Equal(-1, displaced[0]);

            // Reset 1 returns the crest but keeps the sword; Reset 2 also returns the sword.
            // Afterwards pow comes from the member's own unit alone.
            F.divisionDataF.Reset(shin, 1);
            Assert.Equal((1, 0), (Number("g2002"), Number("e4000")));
            F.divisionDataF.Reset(shin, 2);
            Assert.Equal((1, 1), (Number("g2002"), Number("e4000")));
            Assert.Equal(shin.units[0].statusList[0].pow, shin.status.pow);
        }

        // Each of slots 1-5 takes two entries of the copy report; slot 5 the last two, 8 and 9.
        [Fact]
        public void CopyReportsTheDivisionAndSlotEachUnitIsTakenFrom()
        {
            DivisionData shin = Div(0);
            U.divisions.SetDivs(0, 1, 2, 1, U.unitData.GetSoushinDic("g2000").index);
            U.divisions.SetDivs(0, 1, 2, 5, U.unitData.GetEquipDic("e4000").index);
            List<UnitData> page;
            List<int> displaced = F.divisionDataF.CopyUnit(Div(2), 1, 0, false, out page);
            // Slot 1's pair, (0, 1), names division 0 and slot 1, where g2000 was taken from. Slot
            // 5's pair, (0, 5), names division 0 and slot 5. -1 pairs mark slots taken from
            // nowhere.
            Assert.Equal(new List<int> { 0, 1, -1, -1, -1, -1, -1, -1, 0, 5 }, displaced);
            // With the last argument false, shin's slot 5 still holds the sword after the copy.
            Assert.Same(U.unitData.GetEquipDic("e4000"), shin.units[5]);
        }

        [Fact]
        public void LockedUnitsSlotZeroAndBadPagesChangeNothing()
        {
            DivisionData shin = Div(0);
            List<UnitData> before = new List<UnitData>(shin.units);
            // Each of these is refused: g2002 has no stock, slot 0 cannot be set, and the page
            // DIVISIONDATA_DIVSSET is out of range. Removing from slot 0, or from slot 3 where
            // nothing is set, returns NONINDEX.
            F.divisionDataF.SetUnit(shin, 0, 2, U.unitData.GetSoushinDic("g2002"));
            F.divisionDataF.SetUnit(shin, 0, 0, U.unitData.GetPlayerDic("c1002"));
            F.divisionDataF.SetUnit(shin, DataSetDef.DIVISIONDATA_DIVSSET, 2, U.unitData.GetSoushinDic("g2000"));
            Assert.Equal(DataSetDef.NONINDEX, F.divisionDataF.RemoveUnit(shin, 0, 0));
            Assert.Equal(DataSetDef.NONINDEX, F.divisionDataF.RemoveUnit(shin, 0, 3));
            Assert.Equal(before, shin.units);

            // A NONINDEX unit empties the slot instead.
            F.divisionDataF.SetUnit(shin, 0, 1, DataSetDef.NONINDEX);
            Assert.Null(shin.units[1]);
            Assert.Equal(1, Number("g2000"));
        }

        // With crest slots 1-4 full, "first free slot" rejects the crest instead of taking the
        // empty equipment slot.
        [Fact]
        public void AFreeSlotIsSoughtAmongTheCrestSlotsOnly()
        {
            DivisionData shin = Div(0);
            // Empties slot 5 first so that an equipment slot is free.
            F.divisionDataF.RemoveUnit(shin, 0, 5);
            foreach (string id in new[] { "g2002", "g2001", "g2009", "g2005" })
            {
                F.itemDataF.AddNumberDE(id);
                // Slot 9 asks for the first free slot.
                F.divisionDataF.SetUnit(shin, 0, 9, U.unitData.GetSoushinDic(id).index, false);
            }
            // The first three crests fill slots 2-4. g2005 is refused, so its stock stays at 1.
            Assert.Equal(new List<string> { "g2000", "g2002", "g2001", "g2009", null }, shin.units.GetRange(1, 5).ConvertAll(a => a == null ? null : a.id));
            Assert.Equal(1, Number("g2005"));
        }

        [Fact]
        public void DuringAMatchHpMovesByHalfTheChangeOfMaxAndBeforeOneItFills()
        {
            DivisionData shin = Div(0);
            F.itemDataF.AddNumberDE("g2002");
            // In StWait, HP moves by half the change of max HP; for example, max rising by 40
            // raises current HP by 20.
            U.mapData.mapstate = MapData.MapState.StWait;
            shin.hp.now = 100;
            int max = shin.hp.max;
            F.divisionDataF.SetUnit(shin, 0, 2, U.unitData.GetSoushinDic("g2002"));
            Assert.True(shin.hp.max > max);
            Assert.Equal(100 + (shin.hp.max - max) / 2, shin.hp.now);

            // In the first state, removing the crest refills HP and MP to max, and HP max returns
            // to its old value.
            U.mapData.mapstate = MapData.MapState.first;
            F.divisionDataF.RemoveUnit(shin, 0, 2);
            Assert.Equal((max, shin.mp.max), (shin.hp.now, shin.mp.now));
        }

        // Job: the learned and ready skills with their levels, the EX skill, those on recast, and
        // the one an enemy picks.
        [Fact]
        public void ActiveSkillsListedByReadinessAndPickedForAnEnemy()
        {
            DivisionData shin = Div(0);
            List<int> level;
            // Indices of the learned skills, with each skill's level in level.
            List<int> all = F.divisionDataF.GetActiveSkillIndex(shin, out level);
            Assert.Equal(new List<string> { "A0001", "A0002", "A0005" }, all.ConvertAll(k => U.activeSkill.skills[k].datas.id));
            Assert.Equal(new List<int> { 1, 1, 1 }, level);
            ActiveSkillData slash = U.activeSkill.skills[all[1]];
            slash.recast = 2;
            // With the last argument true, the skill in recast is left out and appears in the
            // recast list instead.
            Assert.Equal(new List<int> { all[0], all[2] }, F.divisionDataF.GetActiveSkillIndex(shin, out level, true));
            Assert.Equal(new List<ActiveSkillData> { slash }, F.divisionDataF.GetActiveSkillsRecast(shin));
            Assert.Equal("A0006", U.activeSkill.skills[F.divisionDataF.GetActiveSkillIndexEX(shin, out level)[0]].datas.id);

            // The dragon: slot 1 when ready, else the next ready one it has the MP for.
            PartyData pd = U.SetEnemyParty(1);
            DivisionData dragon = pd.division[1];
            List<int> act = dragon.units[0].activeIndex;
            int lv;
            // Slot 1 is picked while ready. With it in recast, act[4] is picked. At 0 MP, act[0]
            // is picked. With act[0] charged, the result is 0.
            Assert.Equal(act[1], F.divisionDataF.SelectActiveSkillIndex(pd, dragon, 1, 0, 6, out lv));
            U.activeSkill.skills[act[1]].recast = 1;
            Assert.Equal(act[4], F.divisionDataF.SelectActiveSkillIndex(pd, dragon, 1, 0, 6, out lv));
            dragon.mp.now = 0;
            Assert.Equal(act[0], F.divisionDataF.SelectActiveSkillIndex(pd, dragon, 1, 0, 6, out lv));
            U.activeSkill.skills[act[0]].charge = 1;
            Assert.Equal(0, F.divisionDataF.SelectActiveSkillIndex(pd, dragon, 1, 0, 6, out lv));
        }
    }
}
