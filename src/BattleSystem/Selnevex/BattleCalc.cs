using System.Collections.Generic;
using DataSet;
using FunctionDataSets;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The battle scene's holder of both parties ([0] player, [1] enemy) and its steps of a battle,
    /// each a thin call into the rules of FunctionDataSet.Instance.battleCalcF.
    /// </summary>
    public class BattleCalc : MonoBehaviour
    {
        [SerializeField] private BattleView view;

        public List<PartyData> battleParty = new List<PartyData>() { null, null };

        /// <summary>Starting special gauges: [0] player stock, [1] player gauge, [2] enemy gauge.</summary>
        public List<int> specialGauge = DataSetDef.SetInitialize<int>(3, 0);

        /// <summary>Special attack stock of [0] the player and [1] the enemy.</summary>
        public List<int> specialStock = DataSetDef.SetInitialize<int>(2, 0);

        public bool isPlaySoundDefender;

        public PartyData BTL_Player { get { return battleParty[0]; } }
        public PartyData BTL_Enemy { get { return battleParty[1]; } }

        private BattleCalcFunction calcF { get { return FunctionDataSet.Instance.battleCalcF; } }

        /// <summary>Takes the saved player party and enemy party enemyIndex into the battle.</summary>
        public void SetBattleParty(int enemyIndex)
        {
            battleParty = new List<PartyData>() { UserDataSet.Save.partys.player, UserDataSet.Save.partys.enemy[enemyIndex] };
        }

        /// <summary>
        /// Battle start: every unit of both parties starts with empty work and its abilities,
        /// then the special gauges are counted, the recast rates set and the passive skills of
        /// every unit run.
        /// </summary>
        public void BattleStart()
        {
            foreach (PartyData pd in battleParty)
            {
                pd.work = new BattleSkillWork();
                pd.skills = new SkillConfig.SkillDataControl();
                foreach (DivisionData dd in pd.division)
                {
                    if (dd == null || dd.index <= DataSetDef.NONINDEX) { continue; }
                    foreach (UnitData ud in dd.units)
                    {
                        if (ud == null || ud.index <= DataSetDef.NONINDEX) { continue; }
                        ud.work = new BattleSkillWork();
                        ud.skills.SetAbility(ud);
                    }
                }
            }
            calcF.InitGaugeCount(BTL_Player, BTL_Enemy);
            calcF.ProcRecastBattleStart(BTL_Player, BTL_Enemy);
            calcF.ExecCalcPassiveSkillCalcAll(BTL_Player);
            calcF.ExecCalcPassiveSkillCalcAll(BTL_Enemy);
            // The rules run the passives of the leads; the crests and equipment have theirs too.
            foreach (PartyData pd in battleParty)
            {
                foreach (DivisionData dd in calcF.GetBattleMember(pd))
                {
                    for (int i = 1; i < DataSetDef.DIVISIONDATASET_UNITS; i++)
                    {
                        if (dd.CheckUnits(i)) { FunctionDataSet.Instance.skillsControlF.ExecCalcPassiveSkillCalc(dd.units[i].skills.skills, dd.units[i]); }
                    }
                }
            }
        }

        /// <summary>The battle-start skills of every unit of both parties.</summary>
        public void ExecCalcBattleInitSkillCalcAll()
        {
            calcF.ExecCalcBattleInitSkillCalcAll(BTL_Player);
            calcF.ExecCalcBattleInitSkillCalcAll(BTL_Enemy);
        }

        /// <summary>The damage dealt before the first round (the values BattleExec's preemptive tags show).</summary>
        public void PreemptiveAttack()
        {
            calcF.ClearBattlePre(BTL_Player);
            calcF.ClearBattlePre(BTL_Enemy);
            calcF.ExecCalcBattlePreSkill(BTL_Player, BTL_Enemy);
            calcF.ExecCalcBattlePreSkill(BTL_Enemy, BTL_Player);
        }

        /// <summary>Marks the first living enemy as the target the player's skills aim at.</summary>
        public void SelsectAutoTarget()
        {
            List<DivisionData> enemies = calcF.GetBattleMember(BTL_Enemy, true);
            if (enemies.Count > 0)
            {
                view.statusGroupCtrlEnemy.target = enemies[0].legion;
            }
        }

        /// <summary>Round start: the action list emptied and the turn-start skills of both parties run.</summary>
        public void TurnStart()
        {
            calcF.ClearInitiative();
            calcF.ExecCalcBattleContinueSkillCalcAll(BTL_Player);
            calcF.ExecCalcBattleContinueSkillCalcAll(BTL_Enemy);
        }

        /// <summary>Adds one action to the round.</summary>
        public FunctionDataSets.BattleCalcFunction.BTLInitiative AddAction(DivisionData atk, DivisionData atkdef, DivisionData def, ActiveSkillData asd, int level)
        {
            return calcF.AddInitiative(atk, atkdef, def, asd, level);
        }

        /// <summary>Every living enemy chooses its skill and a player target and joins the round.</summary>
        public void SelectEnemyCommands()
        {
            foreach (DivisionData dd in calcF.GetBattleMember(BTL_Enemy, true))
            {
                int skillIndex;
                int skillLevel;
                calcF.GetSelectCommandEnemy(BTL_Enemy, dd, out skillIndex, out skillLevel);
                if (skillIndex <= DataSetDef.NONINDEX) { continue; }
                ActiveSkillData asd = UserDataSet.Save.activeSkill.skills[skillIndex];
                int pos = dd.units[0].activeIndex.IndexOf(skillIndex);
                if (pos > DataSetDef.NONINDEX) { dd.activeSkillPos = pos; }
                int target = calcF.GetMainTargetDivision(dd.legion, BTL_Player, 1, asd.datas.range);
                if (target <= DataSetDef.NONINDEX) { continue; }
                AddAction(dd, dd, BTL_Player.division[target], asd, skillLevel);
            }
        }

        /// <summary>Orders the round's actions by initiative and returns them.</summary>
        public List<FunctionDataSets.BattleCalcFunction.BTLInitiative> GetInitiative()
        {
            calcF.GetInitiative();
            return calcF.initiativeData;
        }

        /// <summary>Works out one action's effects; false when the attacker is locked out of it.</summary>
        public bool ExecAction(FunctionDataSets.BattleCalcFunction.BTLInitiative ini)
        {
            ini.atk.units[0].work.ClearSA();
            return calcF.BTLSetEffectAll(ini);
        }

        /// <summary>Round end: follow-up and continuous damage, recast, skill turns and barriers.</summary>
        public void TurnEnd()
        {
            calcF.ExecCalcBattlePostSkill1(BTL_Player, BTL_Enemy);
            calcF.ExecCalcBattlePostSkill1(BTL_Enemy, BTL_Player);
            calcF.ExecCalcBattlePostSkill2(BTL_Player);
            calcF.ExecCalcBattlePostSkill2(BTL_Enemy);
            foreach (PartyData pd in battleParty)
            {
                foreach (DivisionData dd in calcF.GetBattleMember(pd, true))
                {
                    calcF.SubRecastAll(dd, 1);
                }
            }
            calcF.SetRunActiveSkillRecast();
            calcF.BattleSkillTurnEnd(BTL_Player);
            calcF.BattleSkillTurnEnd(BTL_Enemy);
        }

        public bool Escape()
        {
            return calcF.CheckEscape(BTL_Player, BTL_Enemy);
        }
    }
}
