using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using DataSet;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The battle loop: sets up both parties, feeds the view its cues, runs the input phase, each
    /// round and the end.
    /// </summary>
    public class BattleControl : MonoBehaviour
    {
        [SerializeField] private BattleView view;
        [SerializeField] private BattleExec exec;
        [SerializeField] private UiHandler ui;
        public BattleCalc calc;

        // 0 undecided, -1 won, 1 wiped out, 3 escaped
        public int battleResult;
        public string grandScene;
        public bool isPlayDot;
        public bool isRoundBattle;
        public bool autoSkip;
        public bool isStartAuto;
        public bool isInput;
        public bool isAllySelect;

        /// <summary>
        /// True once the battle has closed.
        /// </summary>
        public bool isEnd;

        /// <summary>
        /// True while the battle waits for a click to go on.
        /// </summary>
        public bool isWaitClick;

        // True while cards are dealt for the members' commands; current is the member choosing.
        private bool isCommand;
        private int current = DataSetDef.NONINDEX;
        private List<int> commandLevel = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);

        private FunctionDataSets.BattleCalcFunction bcf { get { return FunctionDataSet.Instance.battleCalcF; } }
        private GameData gamedata { get { return UserDataSet.Save.gameData; } }
        private PartyData player { get { return calc.battleParty[0]; } }
        private PartyData enemy { get { return calc.battleParty[1]; } }

        /// <summary>
        /// True while the battle waits for the player: a card or target to choose, a click, a
        /// dialogue line or the result window.
        /// </summary>
        public bool isWaitInput
        {
            get { return (isCommand && !isInput && ui.rightClickPermit && ui.isMove == 0) || isWaitClick || view.isWaitUnlock || view.viewResult.isShow; }
        }

        private IEnumerator Start()
        {
            yield return new WaitForSecondsSkipFunc(-1, () => !view.battleStartFlg);
            gamedata.battleData.round = 1;
            gamedata.battleData.result = 0;
            SetupParty();

            view.SetCue(exec.InitBattleUnit());
            yield return Cue();
            view.SetCue("blackin");
            view.SetCue("open");
            view.SetCue(exec.PreScriptEvent(gamedata.battleData.enemyData));
            yield return Cue();

            while (battleResult == 0)
            {
                yield return InputPhase();
                if (ui.commandMode == -1)
                {
                    if (calc.Escape())
                    {
                        Debug.Log("逃走成功");
                        gamedata.battleData.result = battleResult = 3;
                        break;
                    }
                    Debug.Log("逃走失敗");
                }
                yield return Round(ui.commandMode == -1 || ui.commandMode == -2);
                if (exec.VersusResult() != 0) { break; }

                gamedata.battleData.round++;
                ui.SetRoundCount(gamedata.battleData.round);
                view.SetCue("nextRound");
            }
            yield return End();
        }

        private void SetupParty()
        {
            UserDataSet.Save.SetEnemyParty(gamedata.battleData.enemyData);
            calc.SetBattleParty(0);
            // The gauges the parties bring into the battle are its starting gauges.
            calc.specialGauge[0] = player.stock;
            calc.specialGauge[1] = player.gauge;
            calc.specialGauge[2] = enemy.gauge;
            calc.BattleStart();
            // The status rates the information panel shows are in force from the start.
            FunctionDataSet.Instance.calcStatusF.CalcPartyStatus(calc.battleParty, true, false, false, true);
            // A boss cannot be fled from: its banner plays and the escape button goes.
            if (enemy.EnemyPartyData.attribute == (int)ENUM_ENEMY_ATT.Boss)
            {
                StartCoroutine(ui.ViewBossBattlePlate(enemy.EnemyPartyData.name));
                ui.EscapeDestroy();
            }
        }

        /// <summary>
        /// Waits until the view has played every cue it was given.
        /// </summary>
        private IEnumerator Cue()
        {
            yield return new WaitForSecondsSkipFunc(-1, () => !view.isCueEnd);
        }

        // ---- input phase ----

        private IEnumerator InputPhase()
        {
            isInput = false;
            ui.commandMode = 0;
            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
            {
                exec.InputCommandList.player[i] = DataSetDef.NONINDEX;
                exec.inputUnitList.player[i] = DataSetDef.NONINDEX;
            }

            if (!isStartAuto && !view.isAuto)
            {
                current = NextSlot(DataSetDef.NONINDEX, 1);
                if (current > DataSetDef.NONINDEX)
                {
                    isCommand = true;
                    ui.SwitchViewCommonButtons(true);
                    ui.SwitchEnableCommonButtons(true);
                    ui.commandMode = 1;
                    ui.InitCreateSkillCardDeck(current);
                    yield return new WaitForSecondsSkipFunc(-1, () => !isInput && !isStartAuto);
                    isCommand = false;
                    ui.SwitchEnableCommonButtons(false);
                    // Cards still out (skip, escape or auto) are taken back.
                    if (ui.rightClickPermit)
                    {
                        ui.DelCards(DataSetDef.NONINDEX);
                        yield return new WaitForSecondsSkipFunc(-1, () => ui.cardCounter > 0);
                    }
                    isAllySelect = false;
                }
            }

            if (ui.commandMode == -1 || ui.commandMode == -2)
            {
                Debug.Log(ui.commandMode == -1 ? "逃走" : "スキップ");
                yield break;
            }
            if (isStartAuto || view.isAuto)
            {
                AutoInput();
            }
        }

        /// <summary>
        /// The next (step 1) or previous (step -1) living member after slot from that holds cards.
        /// A member without cards is passed over.
        /// </summary>
        private int NextSlot(int from, int step)
        {
            for (int i = from + step; i >= 0 && i < DataSetDef.PARTYDATA_BATTLEMEMBER; i += step)
            {
                DivisionData dd = player.division[i];
                if (dd == null || dd.index <= DataSetDef.NONINDEX || dd.DEATH) { continue; }
                if (Hand(dd) == 0)
                {
                    Debug.Log("手札なし：" + dd.unique);
                    continue;
                }
                return i;
            }
            return DataSetDef.NONINDEX;
        }

        private int Hand(DivisionData dd)
        {
            return FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex(dd, out List<int> level).Count
                 + FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndexEX(dd, out List<int> exLevel).Count;
        }

        public void NextMember()
        {
            if (!isCommand)
            {
                StartCoroutine(ui.DestroySkillCardDeck());
                return;
            }
            int next = NextSlot(current, 1);
            if (next <= DataSetDef.NONINDEX)
            {
                StartCoroutine(ui.DestroySkillCardDeck());
                isInput = true;
                return;
            }
            current = next;
            StartCoroutine(Deal());
        }

        public void PrevMember()
        {
            if (!isCommand)
            {
                StartCoroutine(ui.DestroySkillCardDeck());
                return;
            }
            current = NextSlot(current, -1);
            exec.InputCommandList.player[current] = DataSetDef.NONINDEX;
            exec.inputUnitList.player[current] = DataSetDef.NONINDEX;
            StartCoroutine(Deal());
        }

        private IEnumerator Deal()
        {
            yield return StartCoroutine(ui.DestroySkillCardDeck());
            ui.commandMode = 1;
            ui.InitCreateSkillCardDeck(current);
        }

        /// <summary>
        /// Back: a chosen card waiting for its target is put back; otherwise the previous member
        /// chooses again. The first member has no one before it.
        /// </summary>
        public void InputCancel()
        {
            if (ui.commandMode == 2)
            {
                CancelCard();
                return;
            }
            if (NextSlot(current, -1) <= DataSetDef.NONINDEX)
            {
                Debug.Log("戻る先がありません");
                return;
            }
            ui.DelCards(DataSetDef.NONINDEX);
        }

        public void SelectCard(CardCommandControl card)
        {
            if (!isCommand || ui.commandMode != 1)
            {
                Debug.Log("カード選択不可");
                return;
            }
            ui.currentCard = card.index;
            exec.InputCommandList.player[current] = UserDataSet.Save.activeSkill.skills.IndexOf(card.skill);
            commandLevel[current] = card.level;
            Debug.Log("カード選択[" + current + "]：" + card.skill.datas.name);

            // Scopes 0, 1 and 11 aim at one enemy; skills aimed at neither need no target.
            if (AtAlly(card.skill))
            {
                isAllySelect = true;
                ui.commandMode = 2;
            }
            else if (card.skill.datas.effect.Exists(a => a.scope == 0 || a.scope == 1 || a.scope == 11))
            {
                ui.commandMode = 2;
            }
            else
            {
                ui.DelCards(ui.currentCard);
            }
        }

        /// <summary>
        /// Scope 14 aims at one ally.
        /// </summary>
        private static bool AtAlly(ActiveSkillData asd)
        {
            return asd.datas.effect.Exists(a => a.scope == 14);
        }

        public void CancelCard()
        {
            isAllySelect = false;
            ui.commandMode = 1;
            exec.InputCommandList.player[current] = DataSetDef.NONINDEX;
            Debug.Log("カード選択取消");
        }

        /// <summary>
        /// A unit clicked as the target of the chosen card: an ally (alive or not) for an ally
        /// card, a living enemy otherwise.
        /// </summary>
        public void SelectTarget(int side, int num)
        {
            if (!isCommand || ui.commandMode != 2)
            {
                Debug.Log("対象選択不可");
                return;
            }
            DivisionData dd = num >= 0 && num < DataSetDef.PARTYDATA_BATTLEMEMBER ? calc.battleParty[side].division[num] : null;
            if (side != (isAllySelect ? 0 : 1) || dd == null || dd.index <= DataSetDef.NONINDEX || (!isAllySelect && dd.DEATH))
            {
                Debug.Log("対象選択不可[" + side + "." + num + "]");
                return;
            }
            if (!isAllySelect)
            {
                view.statusGroupCtrlEnemy.target = num;
                view.statusGroupCtrlEnemy.SetTargetMark();
            }
            exec.inputUnitList.player[current] = num;
            Debug.Log("対象選択[" + current + "]：" + dd.unique);
            isAllySelect = false;
            ui.commandMode = 1;
            ui.DelCards(ui.currentCard);
        }

        /// <summary>
        /// Members without a command choose as the enemy's AI would, aiming at the current
        /// target.
        /// </summary>
        private void AutoInput()
        {
            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
            {
                DivisionData dd = player.division[i];
                if (dd == null || dd.index <= DataSetDef.NONINDEX || dd.DEATH || exec.InputCommandList.player[i] > DataSetDef.NONINDEX) { continue; }
                bcf.GetSelectCommandEnemy(player, dd, out int index, out int level);
                if (index <= DataSetDef.NONINDEX) { continue; }
                // The cards come from the equipment when one is set (as SelectActiveSkillIndex takes them).
                int pos = dd.units[dd.CheckUnits(DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP) ? DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP : 0].activeIndex.IndexOf(index);
                if (pos > DataSetDef.NONINDEX) { dd.activeSkillPos = pos; }
                exec.InputCommandList.player[i] = index;
                commandLevel[i] = level;
                exec.inputUnitList.player[i] = view.statusGroupCtrlEnemy.target;
                Debug.Log("オート[" + i + "]：" + UserDataSet.Save.activeSkill.skills[index].datas.name);
            }
        }

        // ---- round ----

        private IEnumerator Round(bool pass)
        {
            calc.TurnStart();
            if (gamedata.battleData.round == 1)
            {
                calc.PreemptiveAttack();
                yield return PlayRoundEnd(exec.CreatePreemptiveTagList());
            }

            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER && !pass; i++)
            {
                DivisionData dd = player.division[i];
                int skillIndex = exec.InputCommandList.player[i];
                if (dd == null || dd.DEATH || skillIndex <= DataSetDef.NONINDEX) { continue; }
                int target = exec.inputUnitList.player[i];
                ActiveSkillData asd = UserDataSet.Save.activeSkill.skills[skillIndex];
                bool ally = AtAlly(asd);
                DivisionData atkdef = ally && target > DataSetDef.NONINDEX ? player.division[target] : dd;
                DivisionData def = enemy.division[!ally && target > DataSetDef.NONINDEX ? target : view.statusGroupCtrlEnemy.target];
                calc.AddAction(dd, atkdef, def, asd, commandLevel[i]);
            }
            calc.SelectEnemyCommands();

            List<FunctionDataSets.BattleCalcFunction.BTLInitiative> list = calc.GetInitiative();
            Debug.Log("行動順：" + string.Join("/", list.ConvertAll(a => a.atk.unique + "(" + a.val + ")")));
            for (int n = 0; n < list.Count; n++)
            {
                if (player.DEATH || enemy.DEATH) { break; }
                if (list[n].atk.DEATH) { continue; }
                yield return Action(n, list[n]);
            }

            if (!player.DEATH && !enemy.DEATH)
            {
                // The continued damage is read after the turn end, which records the death
                // countdown's last HP.
                calc.TurnEnd();
                yield return PlayRoundEnd(exec.CreatePursuitTagList());
                yield return PlayRoundEnd(exec.CreateContinuedTagList());
            }

            // The round closes after a click (click mode) or the click wait.
            isRoundBattle = true;
            view.SetCue("lastAttack");
            while (isRoundBattle)
            {
                if (Input.anyKeyDown || autoSkip) { view.isClickSkip = true; }
                isWaitClick = view.isClick && !view.isClickSkip;
                yield return null;
            }
            isWaitClick = false;
            view.isClickSkip = false;
        }

        /// <summary>
        /// One action: a skill whose MP falls short plays as such and does nothing else.
        /// </summary>
        private IEnumerator Action(int n, FunctionDataSets.BattleCalcFunction.BTLInitiative ini)
        {
            bcf.CalcCostMp(ini.asd, ini.atk.PLAYER ? player : enemy, ini.atk);
            List<string> tags;
            if (ini.sw < 2 && ini.atk.mp.now < ini.asd.mp)
            {
                tags = exec.CreateLackOfMpTagList(n, ini);
            }
            else if (calc.ExecAction(ini))
            {
                tags = exec.CreateActionTagList(n, ini);
            }
            else
            {
                Debug.Log("行動不能：" + ini.atk.unique);
                yield break;
            }
            view.isPlaySkillFaceCutin = false;
            yield return Play(new List<string>(), tags);
        }

        private IEnumerator PlayRoundEnd(List<string> tags)
        {
            if (tags.Count == 0) { yield break; }
            yield return Play(new List<string> { "roundEndAttack" }, tags);
        }

        /// <summary>
        /// Plays one exchange between "modal" and "restore". The restore waits for the go-ahead,
        /// given once the exchange has played: at once, or after a click in click mode unless
        /// auto is held. Attacks and guards wait for the skill cut-in, which the restore closes.
        /// </summary>
        private IEnumerator Play(List<string> head, List<string> tags)
        {
            int actions = tags.FindAll(a => a.StartsWith("action ")).Count;
            view.isTagExe = true;
            view.SetCue("modal");
            view.SetCue(head);
            view.SetCue(tags);
            view.SetCue("restore");
            yield return null;
            yield return new WaitForSecondsSkipFunc(-1, () => view.isAction > 0 || view.cueCount > 1 + (view.SkillCutinPlayCheck ? actions : 0));
            isWaitClick = view.isClick && !autoSkip;
            while (isWaitClick && !Input.anyKeyDown && !autoSkip) { yield return null; }
            isWaitClick = false;
            view.isClickSkip = true;
            yield return new WaitForSecondsSkipFunc(-1, () => view.isTagExe);
            view.isClickSkip = false;
            yield return Cue();
        }

        // ---- end ----

        private IEnumerator End()
        {
            Debug.Log("戦闘終了：" + battleResult);
            view.SetCue("VsResult " + battleResult);
            yield return Cue();
            yield return null;
            yield return new WaitForSecondsSkipFunc(-1, () => view.isMove > 0);

            if (battleResult < 0)
            {
                view.SetCue(exec.CreateResultTag());
                yield return Cue();
                yield return new WaitForSecondsSkipFunc(-1, () => view.viewResult.isShow);
            }
            view.SetCue(exec.PostScriptEvent(gamedata.battleData.enemyData, battleResult < 0));
            view.SetCue("blackout");
            view.SetCue("close");
            yield return Cue();
            isEnd = true;
            Debug.Log("戦闘終了処理完了");
        }
    }
}
