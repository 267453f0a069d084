/*
 * Tests the skill checks of SkillsControlFunction against the skill lists of the party, the lead
 * unit and the crest unit of division 0. Each test appends SkillBase entries with Give, asks a
 * check or a removal function, then inspects the lists or the returned skill. The checks differ in
 * where they search and in what they need: party skills need count and execActive, lead skills are
 * found as they stand, and AB skills need count or useCount left per division.
 */
using System.Collections.Generic;
using DataSet;
using SkillConfig;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Skill checks (SkillsControlFunction) on the battle save's party: シン leads division 0
    /// with the crest g2000 in slot 1.
    /// </summary>
    public class SkillChecksTests : FunctionTestBase
    {
        /// <summary>
        /// The player's party, read afresh from U on each use.
        /// </summary>
        private static PartyData Party
        {
            get { return U.partys.player; }
        }

        /// <summary>
        /// Builds a skill with the given id, power, count and useCount, appends it to the list and
        /// returns it. Tests can then remove it or change its counters.
        /// </summary>
        private static SkillBase Give(SkillsControl sc, string id, int count = 1, int useCount = 1, int power = 0)
        {
            SkillBase sb = new SkillBase { id = id, power = power };
            sb.count = count;
            sb.useCount = useCount;
            sc.skill.Add(sb);
            return sb;
        }

        /// <summary>
        /// Skill list of division 0's lead unit; Crest below is the same list of its slot-1 unit.
        /// </summary>
        private static SkillsControl Lead
        {
            get { return Div(0).units[0].skills.skills; }
        }

        private static SkillsControl Crest
        {
            get { return Div(0).units[1].skills.skills; }
        }

        // Job: which side holds a skill, through the party, the lead and the other units.
        [Fact]
        public void ASkillIsFoundOnThePartyTheLeadOrAnotherUnit()
        {
            Assert.False(F.skillsControlF.CheckFly(Party, Div(0)));
            // AB002 on the crest counts for division 0 only. Division 2 does not fly through it.
            SkillBase fly = Give(Crest, "AB002");
            Assert.True(F.skillsControlF.CheckFly(Party, Div(0)));
            Assert.False(F.skillsControlF.CheckFly(Party, Div(2)));
            Crest.skill.Remove(fly);
            SkillBase sc = Give(Party.skills.skills, "SC011");
            // SC011 on the party is found only when the party is passed. With it passed, any
            // division, here 2, flies.
            Assert.True(F.skillsControlF.CheckFly(null, Div(0)) == false && F.skillsControlF.CheckFly(Party, Div(2)));
            Party.skills.skills.skill.Remove(sc);
            Give(Lead, "SC011");
            Assert.True(F.skillsControlF.CheckFly(null, Div(0)));
        }

        [Fact]
        public void PartySkillsNeedCountAndActiveWhileDivisionSkillsGoByTheirABCounters()
        {
            // SC011 on a crest is not one of the ids other units are searched for.
            Give(Crest, "SC011");
            Assert.False(F.skillsControlF.CheckFly(null, Div(0)));
            // A party skill with count 0 is not found, and with count 1 it is still ignored while
            // execActive is false.
            SkillBase party = Give(Party.skills.skills, "SC012", 0);
            Assert.False(F.skillsControlF.CheckHide(Party, Div(2)));
            party.count = 1;
            party.execActive = false;
            Assert.False(F.skillsControlF.CheckHide(Party, Div(2)));
            // In a division only AB skills are counted: per division, while count or useCount is left.
            Give(Lead, "SC012", 0).execActive = false;
            Assert.True(F.skillsControlF.CheckHide(null, Div(0)));
            // AB003 with count 0 but one use left counts for division 0, whose crest holds it, and
            // not for division 2.
            SkillBase ab = Give(Crest, "AB003", 0, 1);
            Assert.True(F.skillsControlF.CheckHide(null, Div(2)) == false && F.skillsControlF.CheckHide(null, Div(0)));
            Lead.skill.RemoveAll(a => a.id == "SC012");
            // The counters are tied to division 0 first, so setting useCount to 0 there leaves the
            // skill with nothing left.
            ab.SetCountUseCountIndex(Div(0));
            ab.useCount = 0;
            Assert.False(F.skillsControlF.CheckHide(null, Div(0)));
        }

        // The capture check looks for SE002 on the party and on the lead.
        [Fact]
        public void EachEffectCheckUsesItsOwnIdOnPartyAndLead()
        {
            // SC031 does not satisfy the SE002 check, while CheckSC031 finds it on the lead
            // without a party.
            Give(Lead, "SC031");
            Assert.False(F.skillsControlF.CheckSE002(Party, Div(0)));
            Give(Lead, "SE002");
            Assert.True(F.skillsControlF.CheckSE002(Party, Div(0)));
            Give(Party.skills.skills, "SE004");
            // SE004 on the party is found for division 2 as well.
            Assert.True(F.skillsControlF.CheckSE004(Party, Div(2)));
            Assert.True(F.skillsControlF.CheckSC031(null, Div(0)));
        }

        [Fact]
        public void UseCountersRunDownPerDivisionAndEndTheSkill()
        {
            SkillBase cover = Give(Crest, "AB011", 1, 2);
            SkillBase sb;
            // The out parameter returns the exact skill object found, so SubUseCount acts on the
            // crest's entry.
            Assert.True(F.skillsControlF.CheckYobou(Party, Div(0), out sb));
            Assert.Same(cover, sb);
            F.skillsControlF.SubUseCount(sb, Div(0));
            Assert.True(F.skillsControlF.CheckYobou(Party, Div(0), out sb));
            // Subtracting 5 from the one remaining use does not go below zero. Count and useCount
            // end at 0 and execActive is cleared, so the check fails.
            F.skillsControlF.SubUseCount(sb, Div(0), 5);
            Assert.False(F.skillsControlF.CheckYobou(Party, Div(0), out sb));
            Assert.Equal((0, 0, false), (cover.count, cover.useCount, cover.execActive));

            // Invincibility on the lead needs a use left too.
            SkillBase muteki = Give(Lead, "SC028", 1, 0);
            Assert.False(F.skillsControlF.CheckMuteki(Party, Div(0), out sb));
            muteki.SetCountUseCountIndex(Div(0));
            muteki.useCount = 1;
            Assert.True(F.skillsControlF.CheckMuteki(Party, Div(0), out sb));
        }

        [Fact]
        public void BarrierSkillsGoOnlyWithTheBarrier()
        {
            // Power scales per mille: 4000 * 250 / 1000 = 1000.
            Assert.Equal(1000, F.skillsControlF.CalcBarrierSkillPower(4000, 250));
            Give(Lead, "SC029");
            Div(0).hp.barrier = 30;
            // With barrier 30 the SC029 entry stays, and it is removed only once the barrier is 0.
            F.skillsControlF.DelBarrierSkillAll(Div(0));
            Assert.Single(Lead.GetSkillId("SC029"));
            Div(0).hp.barrier = 0;
            F.skillsControlF.DelBarrierSkillAll(Div(0));
            Assert.Empty(Lead.GetSkillId("SC029"));

            // Against a listed barrier only a stronger power gets through, and strips it.
            Give(Lead, "SC029", power: 300);
            List<UnitData> units;
            List<DivisionData> divs;
            // Against SC029 with power 300, an attack of 200 returns no units. An attack of 400
            // returns division 0 and removes the skill from the lead.
            F.skillsControlF.CheckBarrierSkill(new List<UnitData> { Div(0).units[0] }, null, out units, out divs, "SC029", 200);
            Assert.Empty(units);
            F.skillsControlF.CheckBarrierSkill(new List<UnitData> { Div(0).units[0] }, null, out units, out divs, "SC029", 400);
            Assert.Same(Div(0), Assert.Single(divs));
            Assert.Empty(Lead.GetSkillId("SC029"));
        }

        [Fact]
        public void SkillsAreStrippedEverywhereOrUpToThePowerOfAnErase()
        {
            Give(Party.skills.skills, "SC025");
            Give(Lead, "AB009");
            Give(Crest, "SC025");
            Give(Crest, "AB009");
            Give(Crest, "AB010");
            Div(0).units[1].work.CalcAB001[0] = 5;
            // Every AB009 and SC025 is removed from the party, the lead and the crest, while the
            // unlisted AB010 remains.
            F.skillsControlF.DelSkillsRate(Party, Div(0), 1000, -1, "AB009", "SC025");
            Assert.Empty(Party.skills.skills.skill);
            Assert.Empty(Lead.skill);
            Assert.Equal(new List<string> { "AB010" }, Crest.skill.ConvertAll(a => a.id));

            // SA008 erases AB010 and SC skills from the end, at most pow per list; SC028 stays, AB001
            // is no target.
            Give(Lead, "SC028");
            Give(Lead, "SC030");
            Give(Lead, "SC005");
            Give(Lead, "AB001");
            UnitData atk = Div(2).units[0];
            // With pow 1 each list loses one entry from its end: SC005 from the lead, skipping
            // AB001, and AB010 from the crest. The attacker is marked with flgDelSkill.
            F.skillsControlF.ProcSA008(atk, new List<SkillsControl> { Lead, Crest }, 1);
            Assert.Equal(new List<string> { "SC028", "SC030", "AB001" }, Lead.skill.ConvertAll(a => a.id));
            Assert.Empty(Crest.skill);
            Assert.True(atk.work.flgDelSkill);
            // With pow 2 only SC030 is still erasable on the lead, so the list ends as SC028,
            // AB001.
            F.skillsControlF.ProcSA008(atk, new List<SkillsControl> { Lead }, 2);
            Assert.Equal(new List<string> { "SC028", "AB001" }, Lead.skill.ConvertAll(a => a.id));
        }
    }
}
