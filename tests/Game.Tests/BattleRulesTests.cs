using System;
using System.Collections.Generic;
using System.IO;
using BattleSystem.Selnevex;
using CoreSystem;
using DataSet;
using FunctionDataSets;
using Newtonsoft.Json;
using SkillConfig;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle rules driven through BattleCalc on the battle save's party and a shipped enemy
    /// party, as the battle loop drives them.
    /// </summary>
    public class BattleRulesTests
    {
        private BattleCalc calc;

        private PartyData player { get { return calc.BTL_Player; } }
        private PartyData enemy { get { return calc.BTL_Enemy; } }
        private static BattleCalcFunction bcf { get { return FunctionDataSet.Instance.battleCalcF; } }

        /// <summary>Boots the battle save, makes enemy party enemyData and starts the battle.</summary>
        private void Start(int enemyData = 0, int seed = 3)
        {
            Environment.SetEnvironmentVariable(GameDatas.SAVE_DIR_VARIABLE, Path.Combine(Path.GetTempPath(), "rules-test-" + Guid.NewGuid().ToString("N")));
            FrameDriver.Reset();
            GameDatas.Boot(Path.Combine(AssetLoad.AssetsPath, "save", "battle.json"));
            UserDataSet.Save.SetEnemyParty(enemyData);
            calc = new GameObject("BattleCalc").AddComponent<BattleCalc>();
            calc.SetBattleParty(0);
            calc.BattleStart();
            calc.ExecCalcBattleInitSkillCalcAll();
            calc.TurnStart();
            UnityEngine.Random.InitState(seed);
        }

        /// <summary>An owned copy of a shipped active skill.</summary>
        private static ActiveSkillData Skill(string id, int level = 1)
        {
            ActiveSkillDataControl c = UserDataSet.Save.activeSkill;
            ActiveSkillData asd = new ActiveSkillData { id = id, level = level, index = c.skills.Count, datas = LDActiveSkillDataSet.Instance.Find(a => a.id == id) };
            c.skills.Add(asd);
            return asd;
        }

        /// <summary>An owned copy of a shipped active skill whose first effect has scope and id.</summary>
        private static ActiveSkillData Scoped(string id, int scope, string effectId = null)
        {
            ActiveSkillData asd = Skill(id);
            asd.datas = JsonConvert.DeserializeObject<ActiveSkillDataSet>(JsonConvert.SerializeObject(asd.datas), AssetLoad.settings);
            asd.datas.effect[0].scope = scope;
            asd.datas.effect[0].id = effectId ?? asd.datas.effect[0].id;
            return asd;
        }

        /// <summary>One action of atk with a skill on an ally (atkdef) and an enemy (def).</summary>
        private BattleCalcFunction.BTLInitiative Act(DivisionData atk, string skill, DivisionData def, DivisionData atkdef = null)
        {
            BattleCalcFunction.BTLInitiative ini = calc.AddAction(atk, atkdef ?? atk, def, Skill(skill), 1);
            Assert.True(calc.ExecAction(ini));
            return ini;
        }

        private static BattleSkillWork.BTLDefData Hit(BattleCalcFunction.BTLInitiative ini, int eff = 0, int target = 0)
        {
            return ini.atk.work.com.defDataList[eff].defData[target];
        }

        /// <summary>A skill of id put on a unit as an active skill would put it.</summary>
        private static SkillBase Give(UnitData ud, string id, int power, int useCount = 1)
        {
            SkillBase sb = new SkillBase { id = id, power = power, turn = 3, timing = SkillBase.SkillTiming.ターン開始時 };
            sb.count = 3;
            sb.useCount = useCount;
            sb.SetTarget(ud, new List<UnitData>() { ud }, null, null);
            ud.skills.skills.skill.Add(sb);
            sb.execCalac();
            return sb;
        }

        // ---- turn order ----

        [Fact]
        public void RoundIsOrderedByInitiativeWithTheAssaultChainAndADoubleAction()
        {
            Start();
            DivisionData shin = player.division[0];
            Act(shin, "A0209", enemy.division[0]);
            calc.TurnStart();
            calc.AddAction(shin, shin, enemy.division[0], Skill("A0006"), 1);
            for (int i = 1; i < 5; i++) { calc.AddAction(player.division[i], player.division[i], enemy.division[1], Skill("A0001"), 1); }
            calc.SelectEnemyCommands();
            List<BattleCalcFunction.BTLInitiative> list = calc.GetInitiative();

            // A starter (classification 1) and two type-0 attackers make a chain of every player.
            Assert.True(bcf.flgAssaultchain);
            Assert.Equal(5, bcf.assaultChainList.Count);
            // Chain members act back to back (the double action's copy aside).
            List<BattleCalcFunction.BTLInitiative> once = list.FindAll(a => a.sw < 2);
            int first = once.FindIndex(a => a.atk.PLAYER);
            for (int k = 0; k < bcf.assaultChainList.Count; k++) { Assert.Equal(bcf.assaultChainList[k], once[first + k].index); }
            // SC032 lets シン act twice in a row; the copy costs no MP.
            int s = list.FindIndex(a => a.atk == shin);
            Assert.Same(shin, list[s + 1].atk);
            Assert.Equal(2, list[s + 1].sw);
            // The unit acting twice pays three times the MP for it.
            Assert.Equal(3 * list[s].asd.datas.mp, bcf.CalcCostMp(list[s].asd, player, shin));
            Assert.Equal(3 + 6, list.Count);

            // The chain is the player's: an enemy of a member's legion hits as it would without it.
            UnityEngine.Random.InitState(5);
            int chained = Hit(Act(enemy.division[0], "A0001", shin)).damageHP[0];
            bcf.flgAssaultchain = false;
            UnityEngine.Random.InitState(5);
            Assert.Equal(chained, Hit(Act(enemy.division[0], "A0001", shin)).damageHP[0]);
        }

        [Fact]
        public void WithoutAChainActionsRunFastestFirstAndSC034WaitsForThePreviousLegion()
        {
            Start();
            for (int i = 0; i < 5; i++) { calc.AddAction(player.division[i], player.division[i], enemy.division[0], Skill("A0001"), 1); }
            List<BattleCalcFunction.BTLInitiative> list = calc.GetInitiative();
            Assert.False(bcf.flgAssaultchain);
            for (int k = 1; k < list.Count; k++) { Assert.True(list[k - 1].val >= list[k].val); }

            // Legion 3 waits (SC034): it acts right after legion 2, whatever its speed.
            Act(player.division[0], "A0210", enemy.division[0], player.division[3]);
            calc.TurnStart();
            for (int i = 0; i < 5; i++) { calc.AddAction(player.division[i], player.division[i], enemy.division[0], Skill("A0001"), 1); }
            list = calc.GetInitiative();
            int after = list.FindIndex(a => a.atk.legion == 2);
            Assert.Equal(3, list[after + 1].atk.legion);
            Assert.Equal(5, list.Count);
        }

        // ---- enemy command ----

        [Fact]
        public void EnemyPicksItsSkillByAiTypeHpBandAndGauge()
        {
            Start(1);
            DivisionData dragon = enemy.division[1];
            int index;
            int level;
            // AI 4 at full HP draws from slots 0 to 3, below half HP from 4 to 6.
            Assert.False(bcf.GetSelectCommandEnemy(enemy, dragon, out index, out level));
            Assert.Contains(UserDataSet.Save.activeSkill.skills[index].datas.id, new[] { "A0101", "A0102" });
            dragon.hp.now = dragon.hp.max * 4 / 10;
            Assert.False(bcf.GetSelectCommandEnemy(enemy, dragon, out index, out level));
            Assert.Equal("A0103", UserDataSet.Save.activeSkill.skills[index].datas.id);
            // A stock in the gauge takes the special attack and spends the stock.
            enemy.stock = 1;
            bcf.InitGaugeCount(player, enemy);
            Assert.True(bcf.GetSelectCommandEnemy(enemy, dragon, out index, out level));
            Assert.Equal(dragon.units[0].activeIndex[DataSetDef.POS_UNITDATASET_ACTIVE_EX], index);
            Assert.False(bcf.GetSelectCommandEnemy(enemy, dragon, out index, out level));
        }

        [Fact]
        public void RoutineEnemyTakesItsSkillsInTurn()
        {
            Start(1);
            DivisionData skeleton = enemy.division[0];
            List<string> used = new List<string>();
            for (int r = 0; r < 3; r++)
            {
                calc.TurnStart();
                calc.SelectEnemyCommands();
                used.Add(bcf.initiativeData.Find(a => a.atk == skeleton).asd.datas.id);
            }
            Assert.Equal(new List<string> { "A0101", "A0102", "A0101" }, used);
        }

        // ---- one action ----

        [Fact]
        public void AnActionPaysTargetsHitsDamagesAndFillsTheGauges()
        {
            Start();
            DivisionData shin = player.division[0];
            DivisionData slime = enemy.division[0];
            BattleCalcFunction.BTLInitiative ini = Act(shin, "A0002", slime);
            BattleSkillWork.BTLDefData bd = Hit(ini);

            Assert.Equal(10, ini.asd.mp);
            Assert.Same(slime, bd.def);
            Assert.Contains("SA001", bd.execId);
            Assert.True(bd.hit);
            Assert.True(bd.damageHP[0] > 0);
            Assert.Equal(0, bd.checkMiss[0]);
            Assert.Equal(new List<int> { -1 }, bd.damageCounter);
            Assert.Equal(1, shin.work.com.hits);
            Assert.NotEmpty(shin.work.com.atkGaugeScale);
            Assert.NotEmpty(shin.work.com.defGaugeScale);
            Assert.Contains(bcf.runActiveSkill, a => a.asd == ini.asd);
        }

        [Fact]
        public void DamageFollowsTheAttackersAndDefendersModifiers()
        {
            int plain = DamageWith(null, null);
            // SC042 adds to the attacker's physical damage, SC052 to the defender's guard.
            Assert.True(DamageWith("SC042", null) > plain);
            Assert.True(DamageWith(null, "SC052") < plain);
            // The defender's damage cut (AB001 300) is pierced by the attacker's SC007 150 once:
            // half of the cut is left.
            int cut = DamageWith(null, "AB001");
            int pierced = DamageWith("SC007", "AB001", 150);
            Assert.True(cut < pierced && pierced < plain);
        }

        private int DamageWith(string atkSkill, string defSkill, int atkPower = 300)
        {
            // Against the dragon, whose guard keeps the stat ratio below its cap.
            Start(1, 11);
            if (atkSkill != null) { Give(player.division[0].units[0], atkSkill, atkPower); }
            if (defSkill != null) { Give(enemy.division[1].units[0], defSkill, 300); }
            BattleSkillWork.BTLDefData bd = Hit(Act(player.division[0], "A0002", enemy.division[1]));
            Assert.True(bd.hit);
            return bd.damageHP[0];
        }

        [Fact]
        public void TauntDrawsASingleAttackAndCoverTakesItForLess()
        {
            Start();
            DivisionData goblin = enemy.division[1];
            Act(goblin, "A0201", player.division[0]);
            // Between two sides (scopes 100 to 102) the second side's taunt is found at its slot.
            int val, change;
            Assert.Equal(DataSetDef.PARTYDATA_BATTLEMEMBER + 1, bcf.CheckTargetChange(new List<PartyData> { player, enemy }, -1, -1, out val, out change));
            Assert.Equal(1, change);
            BattleCalcFunction.BTLInitiative ini = Act(player.division[0], "A0001", enemy.division[0]);
            Assert.Same(goblin, Hit(ini).def);
            Assert.Same(goblin, player.division[0].work.com.def2);

            Start();
            int full = Hit(Act(player.division[1], "A0001", enemy.division[1])).damageHP[0];
            Start();
            goblin = enemy.division[1];
            Act(goblin, "A0202", player.division[0]);
            Assert.Equal(DataSetDef.PARTYDATA_BATTLEMEMBER + 1, bcf.CheckTargetChange(new List<PartyData> { player, enemy }, -1, -1, out val, out change));
            Assert.Equal((2, 500), (change, val));
            ini = Act(player.division[1], "A0001", enemy.division[0]);
            Assert.Same(goblin, Hit(ini).def);
            Assert.Equal(500, Hit(ini).sc024Val);
            Assert.True(Hit(ini).damageHP[0] < full);
        }

        [Fact]
        public void AMissDealsNothingAndACriticalHitIsNeverBlocked()
        {
            bool miss = false;
            bool critical = false;
            Start();
            // Evasion (SC013) and block (SC002) on the target, deadly (SC005) on the attacker.
            Give(enemy.division[0].units[0], "SC013", 400);
            Give(enemy.division[0].units[0], "SC002", 300);
            Give(player.division[0].units[0], "SC005", 300);
            for (int seed = 1; seed < 100 && !(miss && critical); seed++)
            {
                UnityEngine.Random.InitState(seed);
                BattleSkillWork.BTLDefData bd = Hit(Act(player.division[0], "A0001", enemy.division[0]));
                if (!bd.hit)
                {
                    miss = true;
                    Assert.Equal(1, bd.checkMiss[0]);
                    Assert.Equal(0, bd.damageHP[0]);
                    Assert.False(bd.ListCri[0]);
                }
                else if (bd.critical)
                {
                    critical = true;
                    Assert.False(bd.block);
                    Assert.True(bd.ListCri[0]);
                }
            }
            Assert.True(miss && critical);
        }

        [Fact]
        public void ABlockOrAResistCutsTheDamage()
        {
            List<int> blocked = new List<int>();
            List<int> clean = new List<int>();
            Start();
            Give(enemy.division[1].units[0], "SC002", 300);
            for (int seed = 1; seed < 100 && (blocked.Count == 0 || clean.Count == 0); seed++)
            {
                UnityEngine.Random.InitState(seed);
                BattleSkillWork.BTLDefData bd = Hit(Act(player.division[0], "A0002", enemy.division[1]));
                if (bd.hit && !bd.critical) { (bd.block ? blocked : clean).Add(bd.damageHP[0]); }
            }
            Assert.True(blocked.Count > 0 && clean.Count > 0);
            Assert.True(blocked[0] * 3 / 2 < clean[0]);

            // A spell (category 1) can be resisted; a resisted hit is marked on its hit list.
            bool resisted = false;
            for (int seed = 1; seed < 400 && !resisted; seed++)
            {
                UnityEngine.Random.InitState(seed);
                BattleSkillWork.BTLDefData bd = Hit(Act(player.division[2], "A0003", enemy.division[1]));
                resisted = bd.resist;
                Assert.Equal(bd.resist, bd.ListRes[0]);
            }
            Assert.True(resisted);
        }

        [Fact]
        public void AHealRecoversItsPowerScaledByTheHealersSpirit()
        {
            Start();
            DivisionData aria = player.division[1];
            DivisionData celes = player.division[2];
            celes.hp.now = 10;
            BattleSkillWork.BTLDefData bd = Hit(Act(aria, "A0004", enemy.division[0], celes));
            Assert.Same(celes, bd.def);
            // (80 + 5 per level) * (1000 + 2 * spirit) / 1000, plus 0 to 9.
            int expect = LDActiveSkillDataSet.Instance.Find(a => a.id == "A0004").effect[0].GetPower(1)[0] * (1000 + aria.status.mnd * 2) / 1000;
            Assert.InRange(-bd.damageHP[0], expect, expect + 9);
        }

        [Fact]
        public void TheShieldKeepsOneHpOnceAndInvincibilityNegatesOneAttack()
        {
            Start();
            DivisionData celes = player.division[2];
            Act(player.division[1], "A0203", enemy.division[0], celes);
            int left;
            Assert.True(bcf.DecSC026(player, celes, celes.hp.now + 50, true, out left));
            Assert.Equal(celes.hp.now - 1, left);
            Assert.False(bcf.DecSC026(player, celes, celes.hp.now + 50, true, out left));

            DivisionData goblin = enemy.division[1];
            Act(goblin, "A0204", player.division[0]);
            BattleSkillWork.BTLDefData bd = Hit(Act(player.division[0], "A0001", goblin));
            Assert.Equal(2, bd.RUNNegateSkill);
            Assert.Equal(0, bd.damageHP[0]);
            Assert.Equal(0, Hit(Act(player.division[0], "A0001", goblin)).RUNNegateSkill);
        }

        [Fact]
        public void ACounterStrikesBackOnlyWhenItLands()
        {
            Start();
            DivisionData goblin = enemy.division[1];
            Act(goblin, "A0205", player.division[0]);
            BattleSkillWork.BTLDefData bd = Hit(Act(player.division[0], "A0002", goblin));
            Assert.True(bd.hit);
            Assert.True(bd.damageCounter[0] > 0);
            Assert.Same(goblin, goblin.work.com.atk);

            // The attacker's invincibility takes the counter and is spent.
            SkillBase muteki = Give(player.division[0].units[0], "SC028", 1);
            Assert.Equal(-3, bcf.ProcCounter(player, enemy, player.division[0], goblin));
            muteki.SetCountUseCountIndex(player.division[0]);
            Assert.Equal(0, muteki.useCount);
            Assert.False(muteki.execActive);
            // An invincibility with no uses left takes nothing: the counter lands.
            Give(player.division[0].units[0], "SC028", 1, 0);
            Assert.True(bcf.ProcCounter(player, enemy, player.division[0], goblin) > 0);
        }

        [Fact]
        public void AKilledTargetIsReplacedAndItsDeathWipesItsBattleWork()
        {
            Start();
            DivisionData shin = player.division[0];
            DivisionData slime = enemy.division[0];
            Give(slime.units[0], "SC042", 100);
            // A suicide skill on a unit that gave no command of its own does nothing.
            Give(slime.units[0], "SC031", 100);
            slime.hp.now = 1;
            BattleSkillWork.BTLDefData bd = Hit(Act(shin, "A0001", slime));
            // The loop applies the damage and the death, as BattleExec does.
            slime.hp.Damage(bd.damageHP[0]);
            Assert.True(slime.DEATH);
            bcf.DeathUnitProc(slime, shin);
            Assert.Equal(0, slime.work.CalcSC042[0]);
            bd = Hit(Act(shin, "A0001", slime));
            Assert.NotSame(slime, bd.def);
            Assert.False(bd.def.DEATH);
        }

        // Scope 11 hits the target and the nearest member on each side of it; SE005 draws that
        // target at random.
        [Fact]
        public void ThreeCentredTargetsAreTheTargetAndItsNeighbours()
        {
            Start();
            DivisionData shin = player.division[0];
            BattleCalcFunction.BTLInitiative ini = calc.AddAction(shin, player.division[2], enemy.division[0], Scoped("A0001", 11), 1);
            Assert.True(calc.ExecAction(ini));
            Assert.Equal(new List<int> { 2, 1, 3 }, ini.atk.work.com.defDataList[0].defData.ConvertAll(a => a.def.legion));

            Give(shin.units[0], "SE005", 1);
            ini = calc.AddAction(shin, player.division[2], enemy.division[0], Scoped("A0001", 11), 1);
            Assert.True(calc.ExecAction(ini));
            Assert.Equal(3, ini.atk.work.com.defDataList[0].defData.Count);
        }

        // A legion skill given to both sides (scope 101) goes on each side's party.
        [Fact]
        public void ALegionSkillOnBothSidesGoesOnEachParty()
        {
            Start();
            BattleCalcFunction.BTLInitiative ini = calc.AddAction(player.division[0], player.division[0], enemy.division[0], Scoped("A0210", 101), 1);
            Assert.True(calc.ExecAction(ini));
            Assert.NotNull(player.skills.skills.GetSkill("SC034"));
            Assert.NotNull(enemy.skills.skills.GetSkill("SC034"));
        }

        // ---- battle start and turn end ----

        // The battle-start suicide skills (SC031) deal their pre-damage; the pre-battle skills
        // (AB005, held by a member) are not run again.
        [Fact]
        public void BattleStartSuicideSkillsDealTheirPreDamage()
        {
            Start();
            List<int> pre = enemy.division[0].units[0].work.preDamage;
            int before = pre[0];
            bcf.ExecCalcBattleSuicideSkill(player, enemy);
            Assert.Equal(before, pre[0]);
            Give(player.division[0].units[0], "SC031", 100);
            bcf.ExecCalcBattleSuicideSkill(player, enemy);
            Assert.True(pre[0] > before);
        }

        [Fact]
        public void BattleStartAndTurnEndRunTheSkillsAndCountTheirTurns()
        {
            Start();
            DivisionData shin = player.division[0];
            DivisionData celes = player.division[2];
            DivisionData goblin = enemy.division[1];
            // Passive (AB, the lead's and the crests'), battle start (AC) and turn start (SC).
            Assert.True(celes.work.CalcAB002[0] > 0);
            Assert.True(shin.work.CalcAC001[0] > 0);
            Assert.True(shin.units[1].work.CalcAC001[0] > 0);
            Act(goblin, "A0201", player.division[0]);
            Act(shin, "A0208", enemy.division[0]);
            Act(player.division[1], "A0207", goblin);
            Act(shin, "A0206", goblin);
            int taunt = goblin.work.CalcSC023[0];
            goblin.work.ClearSC();
            calc.TurnStart();
            Assert.Equal(taunt, goblin.work.CalcSC023[0]);
            Assert.True(shin.hp.barrier > 0);

            // Turn 1: burn deals its power (at most a tenth of HP); turns run down.
            calc.TurnEnd();
            Assert.Equal(Math.Min(30, goblin.hp.now / 10), goblin.work.postDamage2[0]);
            Assert.Equal(2, goblin.units[0].skills.skills.GetSkill("SC023")[0].count);
            Assert.True(shin.hp.barrier > 0);
            Assert.Equal(0, goblin.work.switchSE010011);

            // Turn 2: the barrier of two turns is gone and the death sentence falls due.
            calc.TurnStart();
            calc.TurnEnd();
            Assert.Equal(0, shin.hp.barrier);
            Assert.Equal(1, goblin.work.switchSE010011);
            Assert.Equal(goblin.hp.now, goblin.work.postDamage2[0]);
            Assert.Null(goblin.units[0].skills.skills.GetSkill("SE010"));

            // Turn 3: the taunt of three turns ends and its value with it.
            calc.TurnStart();
            calc.TurnEnd();
            Assert.Null(goblin.units[0].skills.skills.GetSkill("SC023"));
            Assert.Equal(0, goblin.work.CalcSC023[0]);
        }

        [Fact]
        public void TheDeathCountdownDefeatsWhenItRunsOut()
        {
            Start();
            DivisionData goblin = enemy.division[1];
            Act(player.division[1], "A0207", goblin);
            Assert.Empty(bcf.DecSE010(enemy));
            List<int> dead = bcf.DecSE010(enemy);
            Assert.Equal(2, dead.Count);
            Assert.True(goblin.DEATH);
        }

        // ---- rewards and escape ----

        // The reward calls of BattleExec.CreateResultTag, in its order.
        void Rewards()
        {
            bcf.CheckDropItem(player, enemy);
            bcf.CalcBTLExp(player, enemy);
            bcf.CalcBTLProficiency(player);
            bcf.CalcBTLGold(player, enemy);
            bcf.CalcBTLResource(player, enemy);
        }

        [Fact]
        public void AWonBattleGivesDropsExperienceProficiencyGoldAndEther()
        {
            Start();
            int prof = player.division[0].units[0].proficiency;
            foreach (DivisionData dd in bcf.GetBattleMember(enemy)) { dd.hp.now = 0; }
            Rewards();
            // Two slimes and a goblin: gold 10 + 20 + 10, resource 10 + 20 + 10.
            Assert.Equal(40, player.work.addGold);
            Assert.Equal(40, player.work.addResource[0]);
            Assert.Equal(prof + UserDataSet.Save.gameData.difficulty + 1, player.division[0].units[0].proficiency);
            Assert.True(player.work.addExp[0] > 0);
            Assert.Equal(6, player.work.com.dropRate.Count);
            Assert.All(player.work.com.drop, a => Assert.True(a.number > 0));
        }

        [Fact]
        public void ExperienceFavoursMembersBelowTheEnemiesLevel()
        {
            Start();
            player.division[0].units[0].levelData.exp = 0;
            Rewards();
            int low = player.work.addExp[0];
            Assert.True(low > player.work.addExp[1]);
            Assert.Equal(0, player.work.addExp[5]);
        }

        [Fact]
        public void EscapeIsLikelyFromWeakEnemiesAndImpossibleFromABoss()
        {
            Start();
            int ok = 0;
            for (int i = 0; i < 100; i++) { if (calc.Escape()) { ok++; } }
            Assert.InRange(ok, 60, 95);
            Start(1);
            for (int i = 0; i < 100; i++) { Assert.False(calc.Escape()); }
        }
    }
}
