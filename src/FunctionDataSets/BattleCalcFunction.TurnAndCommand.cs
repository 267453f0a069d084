/*
 * Runs the turn-level steps of battle: pre-battle and suicide skills, the end-of-turn countdown of
 * skills and barriers, death handling, recast rate setup and enemy command selection.
 * GetBattleMember is the shared way of picking divisions, and most methods work on the list it
 * returns, with or without dead divisions. The special-attack gauge lives in gaugeCount, which
 * InitGaugeCount fills per battle; slot 0 belongs to dominion 0 and slot 1 to every other side.
 * Skill data is read and changed through the _funcDS helpers and the _user tables, so these
 * methods mostly change the divisions and units they are given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using DataSet;
using System.Runtime.Serialization;

namespace FunctionDataSets
{
    public partial class BattleCalcFunction : FunctionDataSetBase
    {
        #region *** 内部クラス：EN Inner class ***
        #region *** 行動先攻決定用データセット：EN Action preemptive decision data set ***

        /// <summary>
        /// Entry used to order actions. All fields are excluded from data-contract serialization.
        /// </summary>
        public class BTLInitiative
        {
            /// <summary>
            /// atk, atkdef and def hold references to divisions owned elsewhere; each constructor
            /// either nulls them or stores the given references without copying.
            /// </summary>
            [IgnoreDataMember()]
            public DataSet.DivisionData atk = null;

            [IgnoreDataMember()]
            public DataSet.DivisionData atkdef = null;

            [IgnoreDataMember()]
            public DataSet.DivisionData def = null;

            // 対象Divisionの使用スキル
            [IgnoreDataMember()]
            public DataSet.ActiveSkillData asd = null;

            // 対象Divisionの使用スキルの使用者のレベル
            [IgnoreDataMember()]
            public int asdLevel = 0;

            /// <summary>
            /// Primary sort key: CompareInitiative puts larger val first, so higher values come
            /// first in a list sorted with it.
            /// </summary>
            [IgnoreDataMember()]
            public int val = 0;

            [IgnoreDataMember()]
            public int sw = 0;

            /// <summary>
            /// Secondary sort key used when val ties, with the smaller index first; every
            /// constructor sets it to -1, so entries never given an index tie with each other.
            /// </summary>
            [IgnoreDataMember()]
            public int index = -1;

            /// <summary>
            /// Holds PARTYDATA_BATTLEMEMBER * 2 * 2 entries, all 0 at construction.
            /// </summary>
            [IgnoreDataMember()]
            public List<int> recastList = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER * 2 * 2, 0);


            /// <summary>
            /// Repeats the field initialisers: no divisions or skill, level 0, val 0, sw 0, index
            /// -1 and a new zero-filled recast list.
            /// </summary>
            public BTLInitiative()
            {
                this.atk = null;
                this.atkdef = null;
                this.def = null;
                this.asd = null;
                this.asdLevel = 0;
                this.val = 0;
                this.index = -1;
                this.sw = 0;
                this.recastList = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER * 2 * 2, 0);
            }

            /// <summary>
            /// Shallow copy: the division and skill references are shared with dat. Passing null
            /// throws at the first field read.
            /// </summary>
            public BTLInitiative(BTLInitiative dat)
            {
                this.atk = dat.atk;
                this.atkdef = dat.atkdef;
                this.def = dat.def;
                this.asd = dat.asd;
                this.asdLevel = dat.asdLevel;
                this.val = dat.val;
                this.index = dat.index;
                this.sw = dat.sw;
                // The copy does not take over the source's recastList. It starts with a new
                // zero-filled list.
                this.recastList = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER * 2 * 2, 0);
            }
            /// <summary>
            /// Only the three divisions, the skill and its level come from the arguments; val, sw
            /// and index start at 0, 0 and -1, as in the default constructor.
            /// </summary>
            public BTLInitiative(DataSet.DivisionData atkDiv, DataSet.DivisionData atkdefDiv, DataSet.DivisionData defDiv, DataSet.ActiveSkillData useSkill, int userSkillLevel)
            {
                this.atk = atkDiv;
                this.atkdef = atkdefDiv;
                this.def = defDiv;
                this.asd = useSkill;
                this.asdLevel = userSkillLevel;
                this.val = 0;
                this.index = -1;
                this.sw = 0;
                this.recastList = DataSetDef.SetInitialize(DataSetDef.PARTYDATA_BATTLEMEMBER * 2 * 2, 0);
            }
        }
        #endregion 行動先攻決定用データセット：EN：Action preemptive decision data set

        #region *** アクティブスキル停止・再開データセット：EN：Active skill pause and resume data set ***

        /// <summary>
        /// Pairs an active skill with its division and the recast added or subtracted when the
        /// skill is resumed.
        /// </summary>
        public class RunActiveSkill
        {
            // アクティブスキルデータ：EN：Active skill data
            public DataSet.ActiveSkillData asd = null;

            // 部隊データ：EN：Division data
            public DataSet.DivisionData dd = null;

            // 加算リキャスト；Additional recast
            public int addsubRecast = 0;
            /// <summary>
            /// Extra value carried with the skill; it stays 0 unless the constructor's fourth
            /// argument is given.
            /// </summary>
            public int valSE020 = 0;

            public RunActiveSkill()
            {
                this.asd = null;
                this.dd = null;
                this.addsubRecast = 0;
                this.valSE020 = 0;
            }
            /// <summary>
            /// val is stored as addsubRecast, and a and d are kept as references, not copied.
            /// </summary>
            public RunActiveSkill(DataSet.ActiveSkillData a, DataSet.DivisionData d, int val, int valse020 = 0)
            {
                this.asd = a;
                this.dd = d;
                this.addsubRecast = val;
                this.valSE020 = valse020;
            }

        }
        #endregion アクティブスキル停止・再開データセット：EN：Active skill pause and resume data set

        #region *** 論理演算モード ***

        /// <summary>
        /// Selects how CalcBoolList merges two flag lists; both pre-battle methods pass 論理和 to
        /// merge the party's flags with a division's flags.
        /// </summary>
        private enum CalcBoolListMode : int
        {
            論理積 = 0,
            論理和 = 1,
            排他的論理和 = 2,
        }

        #endregion 論理演算モード

        #endregion 内部クラス：EN Inner class



        // ******************************************************************************
        #region *** スキル処理直接絡み(private;内部使用　public;先攻後攻後の演出用) ***

        // 死亡時発生スキル(自爆系)
        private void SkillProcSuicideDamage(DataSet.DivisionData dd, DataSet.DivisionData atkdd)
        {
            // Skipped entirely while the attacker's lead command carries flgSB002.
            if (atkdd.units[0].work.com.flgSB002 == false)
            {
                // Becomes 1 only when the attacker is dead and on the same side as dd; in every
                // other case, including a living attacker on the same side, it stays 0.
                int mode = 0;
                // Scans dd's unit slots in order and stops at the first unit that has a suicide
                // skill, so one call processes at most one suicide effect.
                for (int i = 0; i < DataSetDef.DIVISIONDATASET_UNITS; i++)
                {
                    if (dd.units[i] != null && dd.units[i].index > DataSetDef.NONINDEX)
                    {

                        // sks holds only the suicide skills of unit i; when it is empty, sb is
                        // null and the scan moves on to the next slot.
                        List<SkillConfig.SkillBase> sks
                            = _funcDS.skillsControlF.GetSuicideSkill(dd.units[i].skills.skills);

                        // With several suicide skills on one unit, the one with the highest power
                        // is used.
                        SkillConfig.SkillBase sb = sks.Count == 0 ? null
                                        : sks.Count == 1 ? sks[0]
                                        : sks.OrderByDescending(a => a.power).FirstOrDefault()
                                        ;

                        // Once a unit with a suicide skill is found, the break at the end of this
                        // block ends the scan, whether or not any damage was dealt.
                        if (sb != null)
                        {
                            // キーとなる部隊を選択
                            UnitData ud = dd == null ? sb.CheckFrom() : dd.units[0];
                            // oppoDiv is read from the lead unit's current command before that
                            // command is replaced below, so it keeps the division the unit was
                            // facing.
                            if (ud.work.com != null)
                            {
                                DataSet.DivisionData oppoDiv = ud.work.com.def;

                                // The skill record is looked up by a fixed constant, while the
                                // damage power comes from sb.
                                ActiveSkillData asdam = _user.activeSkill.GetActiveSkill(ExtraConstants.SKILL_SUICIDE_DAMAGE);
                                // 自爆ダメージスキルが無いときはカウンターダメージを発動させる
                                asdam = asdam ?? _user.activeSkill.GetActiveSkill(ExtraConstants.SKILL_COUNTER_DAMAGE);
                                // When neither the suicide nor the counter skill exists, nothing
                                // is dealt, but the scan still stops at this unit.
                                if (asdam != null)
                                {
                                    // Replaces the lead unit's command with a new one built from
                                    // its division, atkdd and asdam; atkdd is also the default
                                    // target below.
                                    ud.work.com = new BattleSkillWork.BTLCommand(ud.DIVISION, null, atkdd, asdam);


                                    // 標的のIndex　通常（部隊が死亡していた場合）の変更
                                    DataSet.DivisionData wktarget = atkdd;
                                    // 対戦部隊が死亡していたのなら
                                    if (atkdd.DEATH == true)
                                    {
                                        int targetNo;   // 標的のDivision参照Index
                                        // When the attacker is dead and on the other side, a new
                                        // main target is chosen from the attacker's own party.
                                        // When both are on the same side, the already decided
                                        // counter target oppoDiv is used, with mode 1.
                                        if (dd.dominion != atkdd.dominion)
                                        {
                                            // The attacker's own party is searched: the player
                                            // party for a player attacker, otherwise the enemy
                                            // party at atkdd.partyIndex. A targetNo at or below
                                            // NONINDEX leaves no target.
                                            if (atkdd.PLAYER == true)
                                            {
                                                targetNo = GetMainTargetDivisionEnemy("", atkdd.legion, _user.partys.player, 0);
                                                if (targetNo > DataSetDef.NONINDEX)
                                                    wktarget = _user.partys.player.division[targetNo];
                                                else
                                                    wktarget = null;
                                            }
                                            else
                                            {
                                                targetNo = GetMainTargetDivision(atkdd.legion, _user.partys.enemy[atkdd.partyIndex], 1, 0);
                                                if (targetNo > DataSetDef.NONINDEX)
                                                    wktarget = _user.partys.enemy[atkdd.partyIndex].division[targetNo];
                                                else
                                                    wktarget = null;
                                            }
                                        }
                                        else
                                        {
                                            mode = 1;
                                            // 反撃先は決定されているので必ず有る
                                            wktarget = oppoDiv;
                                            // When oppoDiv has also died, a new target is taken
                                            // from oppoDiv's party: the enemy party at
                                            // oppoDiv.partyIndex for a player attacker, otherwise
                                            // the player party.
                                            if (oppoDiv.DEATH == true)
                                            {
                                                if (atkdd.PLAYER == true)
                                                {
                                                    targetNo = GetMainTargetDivision(oppoDiv.legion, _user.partys.enemy[oppoDiv.partyIndex], 1, 0);
                                                    if (targetNo > DataSetDef.NONINDEX)
                                                        wktarget = _user.partys.enemy[oppoDiv.partyIndex].division[targetNo];
                                                    else
                                                        wktarget = null;
                                                }
                                                else
                                                {
                                                    targetNo = GetMainTargetDivisionEnemy("", oppoDiv.legion, _user.partys.player, 0);
                                                    if (targetNo > DataSetDef.NONINDEX)
                                                        wktarget = _user.partys.player.division[targetNo];
                                                    else
                                                        wktarget = null;
                                                }
                                            }
                                        }
                                    }

                                    // A null target means no living division was found, and no
                                    // damage is dealt.
                                    if (wktarget != null)
                                    {
                                        // The target becomes the only entry of defender group 0;
                                        // every later read uses defDataList[0].defData[0].
                                        ud.work.com.SetDefData(0, new List<DivisionData>() { wktarget });

                                        // 死亡していないか
                                        if (dd.dominion == atkdd.dominion
                                            || ud.work.com.defDataList[0].defData[0].def.DEATH == false)
                                        {
                                            // Suicide damage always hits, forced through
                                            // attackType 2.
                                            ud.work.com.defDataList[0].defData[0].hit = true;          // 通常、命中(無条件命中)
                                            ud.work.com.attackType = 2;                                // 強制無条件命中
                                            // mode is 0 for a cross-side target and 1 for a
                                            // same-side target.
                                            ud.work.com.defDataList[0].defData[0].damageSuicideType = mode;
                                            // Receives the invincibility skill that blocked the
                                            // hit; in the else branch one use of it is spent on
                                            // the target.
                                            SkillConfig.SkillBase wksb = null;
                                            // 無敵処理
                                            if (_funcDS.skillsControlF.CheckMuteki(null, ud.work.com.defDataList[0].defData[0].def, out wksb) == false)
                                            {
                                                // The steps run in order: attacker values, then
                                                // defender values, then CalcDamage with the suicide
                                                // skill's power. Only element 0 of CalcDamage's
                                                // result is added.
                                                CalcDamageAtk(ud.work.com, 0, 0, 0);
                                                CalcDamageDef(ud.work.com, 0, 0);

                                                // Added with +=, so several suicide hits on the same
                                                // target accumulate.
                                                ud.work.com.defDataList[0].defData[0].damageSuicide[0] +=
                                                    CalcDamage(ud.work.com, 0, 0, false, sb.power, 0, false)[0];
                                            }
                                            else
                                            {
                                                // 無効化SB
                                                ud.work.com.defDataList[0].defData[0].negateSkill[1].flgEnable = true;
                                                // Marks negate slot 1 as enabled and run, recording
                                                // on the target that the invincibility skill
                                                // cancelled the suicide damage.
                                                ud.work.com.defDataList[0].defData[0].negateSkill[1].CheckRun = true;
                                                ud.work.com.defDataList[0].defData[0].damageSuicide[0] += 0;
                                                // 使用回数消費
                                                _funcDS.skillsControlF.SubUseCount(wksb, ud.work.com.defDataList[0].defData[0].def);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // 設定無し
                                ud.work.com?.def.work.com = null;
                            }
                            //見つけたらフォーリーチ終了
                            break;
                        }
                    }
                }
            }
        }

        #endregion スキル処理直接絡み(private;内部使用　public;先攻後攻後の演出用
        // ******************************************************************************
        #region *** 戦闘・スキル処理：EN： Battle / skill processing ***

        /// <summary>
        /// 戦闘開始前スキル；自爆系スキルを処理する
        /// </summary>
        /// <param name="pdatk"></param>
        /// <param name="pddef"></param>
        public void ExecCalcBattleSuicideSkill(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            // Party-level suicide skills run first, once, against pddef, with the first living
            // battle member as the acting division. This needs at least one living battle member
            // in pdatk, because wklistAtk[0] is read.
            List<SkillConfig.SkillBase> wksks = _funcDS.skillsControlF.GetSuicideSkill(pdatk.skills.skills);

            // skillChks are the party-level check flags; below, each division's own flags are
            // OR-combined with them before its skills run.
            List<bool> skillChks = _funcDS.skillsControlF.GetPrePostSkillCheck(pdatk.skills.skills);

            List<DataSet.DivisionData> wklistAtk = GetBattleMember(pdatk, true);

            // 左代入
            List<string> rtnList = ExecCalcBattlePreSkillProc(pddef, wksks, skillChks, wklistAtk[0]);
            // Each living battle member then runs its own suicide skills, with the lead unit's
            // skills first and the other filled slots' skills after them in slot order.
            for (int i = 0; i < wklistAtk.Count; i++)
            {

                // 追加確認
                wksks = _funcDS.skillsControlF.GetSuicideSkill(wklistAtk[i].units[0].skills.skills);
                List<bool> wkskillChks = _funcDS.skillsControlF.GetPrePostSkillCheck(wklistAtk[i].units[0].skills.skills);

                // 00は除く：すでに登録済み

                for (int ii = 1; ii < DataSetDef.DIVISIONDATASET_UNITS; ii++)
                {
                    if (wklistAtk[i].units[ii] != null && wklistAtk[i].units[ii].index != DataSetDef.NONINDEX)
                    {
                        // Appends each further unit's suicide skills after those already gathered,
                        // so every skill in the division runs once through
                        // ExecCalcBattlePreSkillProc.
                        wksks.AddRange(_funcDS.skillsControlF.GetSuicideSkill(wklistAtk[i].units[ii].skills.skills));
                    }
                }



                // 左代入 
                List<string> rtnList2 = ExecCalcBattlePreSkillProc(pddef, wksks, CalcBoolList(skillChks, wkskillChks, CalcBoolListMode.論理和), wklistAtk[i]);

                List<string> dmyList = DataSetDef.ListCopy(rtnList);
                for (int wki = 0; wki < rtnList2.Count; wki++)
                {
                    if (rtnList.Contains(rtnList2[wki]) == false)
                    {
                        dmyList.Add(rtnList2[wki]);
                    }
                }
            }


        }

        /// <summary>
        /// 戦闘開始前スキル；スキルシステムデータ参照：Refer to skill system data
        /// </summary>
        /// <param name="pdatk"></param>
        /// <param name="pddef"></param>
        public void ExecCalcBattlePreSkill(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            // Follows the same steps as ExecCalcBattleSuicideSkill but with pre-battle skills; the
            // party-level lookup takes no division, while the per-division lookups below pass
            // wklistAtk[i].
            List<SkillConfig.SkillBase> wksks = _funcDS.skillsControlF.GetPreSkill(pdatk.skills.skills);

            List<bool> skillChks = _funcDS.skillsControlF.GetPrePostSkillCheck(pdatk.skills.skills);

            // スキル発生処理

            List<DataSet.DivisionData> wklistAtk = GetBattleMember(pdatk, true);

            // 左代入
            List<string> rtnList = ExecCalcBattlePreSkillProc(pddef, wksks, skillChks, wklistAtk[0]);
            // Party-level skills run once, then each living battle member runs the pre-battle
            // skills of all its filled units against pddef.
            for (int i = 0; i < wklistAtk.Count; i++)
            {
                
                // 追加確認
                wksks = _funcDS.skillsControlF.GetPreSkill(wklistAtk[i].units[0].skills.skills, wklistAtk[i]);
                List<bool> wkskillChks = _funcDS.skillsControlF.GetPrePostSkillCheck(wklistAtk[i].units[0].skills.skills);

                // 00は除く：すでに登録済み

                for (int ii = 1; ii < DataSetDef.DIVISIONDATASET_UNITS; ii++)
                {
                    if (wklistAtk[i].units[ii] != null && wklistAtk[i].units[ii].index != DataSetDef.NONINDEX)
                    {
                        // The division is passed along with each unit's skills, so a non-lead
                        // unit's pre-battle skills are looked up for the same division as the
                        // lead's.
                        wksks.AddRange(_funcDS.skillsControlF.GetPreSkill(wklistAtk[i].units[ii].skills.skills, wklistAtk[i]));
                    }
                }



                // 左代入 
                List<string> rtnList2 = ExecCalcBattlePreSkillProc(pddef, wksks, CalcBoolList(skillChks, wkskillChks, CalcBoolListMode.論理和), wklistAtk[i]);

                List<string> dmyList = DataSetDef.ListCopy(rtnList);
                for (int wki = 0; wki < rtnList2.Count; wki++)
                {
                    if (rtnList.Contains(rtnList2[wki]) == false)
                    {
                        dmyList.Add(rtnList2[wki]);
                    }
                }
            }


        }

        /// <summary>
        /// 使用が確定しているスキル発動確認＋処理
        /// </summary>
        /// <param name="pddef"></param>
        /// <param name="sbl"></param>
        /// <param name="chkFlg"></param>
        /// <param name="atk"></param>
        private List<string> ExecCalcBattlePreSkillProc(DataSet.PartyData pddef, List<SkillConfig.SkillBase> sbl, List<bool> chkFlg, DataSet.DivisionData atk)
        {
            List<string> rtnList = new List<string>();

            // 解除系（AB005、SC020）は確認フラグにより履行を判定する

            for(int i = 0; i < sbl.Count; i++)
            {
                // Every skill runs by default; only the release skills in the switch can be held
                // back.
                bool calcOk = true;     // 履行（既定・承認）可
                // chkFlg must have at least six entries whenever AB005 or SC020 is in sbl; other
                // skill ids never read it.
                switch (sbl[i].id)
                {
                    // 解除系
                    case "AB005":
                    case "SC020":
                        // Release skills AB005 and SC020 run only when none of the check flags 0,
                        // 1, 2, 4 and 5 is set. Flag 3 is not consulted.
                        calcOk = !(chkFlg[0] || chkFlg[1] || chkFlg[2] || chkFlg[4] || chkFlg[5]);
                        break;
                    default:
                        calcOk = true;
                        break;
                }
                if (calcOk == true)
                {
                    // Defenders are fetched again for each skill with dead ones excluded, so a
                    // division killed by an earlier skill is not hit again.
                    List<DataSet.DivisionData> ddlist = GetBattleMember(pddef, true);
                    // Each allowed skill is applied as pre-battle damage through
                    // SkillProcPreDamage against the refreshed defender list, with atk as the
                    // source division.
                    SkillProcPreDamage(ddlist, sbl[i], ExtraConstants.SKILL_PRE_DAMAGE, atk);
                }
            }

            return rtnList;
        }

        #endregion 戦闘・スキル処理：EN：Battle / skill processing



        // ***************************************************************************

        #region *** ターン毎戦闘終了処理：EN： Battle end processing every turn ***

        /// <summary>
        /// 全ユニットのスキルのカウント減算フラグをクリアする
        /// </summary>
        /// <param name="pd"></param>
        private void ClearFlgCountDecAll(DataSet.PartyData pd)
        {
            // Walks every division of pd, not only battle members and including dead ones, and
            // clears the flag on every skill of every filled unit.
            foreach (DataSet.DivisionData dd in pd.division)
            {
                if (dd != null && dd.index > DataSetDef.NONINDEX)
                {
                    foreach (DataSet.UnitData ud in dd.units)
                    {
                        if (ud != null && ud.index > DataSetDef.NONINDEX)
                        {
                            foreach (SkillConfig.SkillBase sb in ud.skills.skills.skill)
                            {
                                sb.ClearFlgCountDec();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 各スキルのカウント・使用回数のIndexを設定する
        /// </summary>
        /// <param name="pd"></param>
        private void SetCountUseCountIndexAll(DataSet.PartyData pd)
        {
            // Only living battle members are covered; each skill receives its own division when
            // its index is set.
            List<DataSet.DivisionData> ddlist = GetBattleMember(pd, true);
            for (int i = 0; i < ddlist.Count; i++)
            {
                for (int j = 0; j < DataSetDef.DIVISIONDATASET_UNITS; j++)
                {
                    if (ddlist[i].units[j] != null && ddlist[i].units[j].index > DataSetDef.NONINDEX)
                    {
                        for (int k = 0; k < ddlist[i].units[j].skills.skills.skill.Count; k++)
                        {
                            ddlist[i].units[j].skills.skills.skill[k].SetCountUseCountIndex(ddlist[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 掛かっているスキル分継続・終了のターンの加算を行う：EN： Add the skills that are applied to continue / end the turn 
        /// </summary>
        /// <param name="pd"></param>
        public void BattleSkillTurnEnd(DataSet.PartyData pd)
        {

            // Count検索スキルのターン消費とNext先を検索するためのフラグクリア
            ClearFlgCountDecAll(pd);

            // そのターンに残っているバリアがあるか調べクリアする
            CheckBarrierTurnEnd(pd);

            // パーティに掛かっているスキルのターンを減ずる
            pd.skills.DecTurn(pd.work);


            // The order matters: count flags are cleared and barriers checked while skill counts
            // still show this turn's value, then party skills count down before each division's
            // own.
            List<DataSet.DivisionData> ddlist = GetBattleMember(pd, true);
            for (int d = 0; d < ddlist.Count; d++)
            {
                // SE010　ＨＰ回復、ゲージ補充　対応
                List<SkillConfig.SkillBase> se010s = ddlist[d].units[0].skills.skills.skill.FindAll(a2 => a2.id == "SE010");
                // Example: copies at counts 3 and 1 give a minimum of 1 and trigger the step; a
                // single copy at count 2 does not.
                if (se010s != null && se010s.Count > 0)
                {
                    // Triggers when any SE010 copy is on its last count (1 or less). HP and the
                    // switch are recorded before DecTurn below can expire the skill.
                    if ((se010s.Count == 1 && se010s[0].count <= 1)
                        || se010s.Min(a => a.count) <= 1)
                    {
                        // ＨＰの記録
                        ddlist[d].units[0].work.postDamage2[0] = ddlist[d].hp.now;

                        // フラグ更新
                        ddlist[d].units[0].work.flgSC026 = false;
                        ddlist[d].units[0].work.switchSE010011 = 1;
                    }
                }

                // Indexes are rebuilt for the whole party before and after each division's
                // decrement, since DecTurn can change the skill lists.
                SetCountUseCountIndexAll(pd);

                // Every filled unit counts down once per turn, not only the lead unit.
                for (int i = 0; i < DataSetDef.DIVISIONDATASET_UNITS; i++)
                {
                    if (ddlist[d].units[i] != null && ddlist[d].units[i].index > DataSetDef.NONINDEX)
                    {
                        // units[0] is passed as the division's lead unit to every member's
                        // decrement.
                        ddlist[d].units[i].skills.DecTurn(ddlist[d].units[i].work, ddlist[d].units[0]);
                    }
                }

                SetCountUseCountIndexAll(pd);

                // 各ユニットステータス再計算
                CalcStatusBattle(ddlist[d]);

            }
        }


        /// <summary>
        /// Refreshes the battle status of one division through calcStatusF; BattleSkillTurnEnd
        /// calls it after each division's skills have counted down.
        /// </summary>
        private void CalcStatusBattle(DataSet.DivisionData dd)
        {

            _funcDS.calcStatusF.RefreshStatusBattle(dd);

        }


        /// <summary>
        /// 部隊作戦行動時：付与スキル値操作での消去＆カウントテーブル消去
        /// </summary>
        /// <param name="pd"></param>
        public void ClearBattleSkillWorkS(DataSet.PartyData pd)
        {
            // Dead divisions are included, because CheckDeath defaults to false.
            List<DataSet.DivisionData> ddlist = GetBattleMember(pd);

            for (int i = 0; i < ddlist.Count; i++)
            {
                ClearBattleSkillWorkS(ddlist[i]);
            }
        }

        /// <summary>
        /// 部隊作戦行動時：付与スキル値操作での消去＆カウントテーブル消去
        /// </summary>
        /// <param name="dd"></param>
        public void ClearBattleSkillWorkS(DataSet.DivisionData dd)
        {
            // Only the lead unit, units[0], has its granted skill values and work flags cleared.
            if (dd != null && dd.index > DataSetDef.NONINDEX)
            {

                // ユニット付与SAのクリア
                dd.units[0].work.ClearSA();
                // ユニット付与SBのクリア
                dd.units[0].work.ClearSB();
                // ユニット付与SCのクリア
                dd.units[0].work.ClearSC();
                // ユニット付与SEのクリア
                dd.units[0].work.ClearSE();
                // ユニット付与SFのクリア
                dd.units[0].work.ClearSF();

                // ワークフラグをクリアする
                dd.units[0].work.ClearWorkFlg();

            }
        }

        #endregion ターン毎戦闘終了処理：EN： Battle end processing every turn
        // *******************************************************************************

        #region *** 部隊死亡時処理：EN： Deal with unit death ***

        /// <summary>
        /// 死亡状態の場合の該当部隊の動作停止させ、ユニットを元の状態に戻す
        /// </summary>
        /// <param name="dd"></param>
        public void DeathUnitProc(DataSet.DivisionData dd, DataSet.DivisionData atkdd)
        {
            // Does nothing unless dd is a filled slot and dead. The suicide step reads the lead
            // unit's current command, so it must run before that unit's work is wiped below.
            if (dd != null && dd.index > DataSetDef.NONINDEX && dd.DEATH)
            {
                // スキル処理（自爆系）
                if (atkdd != null)
                    SkillProcSuicideDamage(dd, atkdd);




                dd.units[0].work.ClearWorkAll();
                // After the work is wiped, the lead unit's initial battle skills and status are
                // rebuilt.
                _funcDS.skillsControlF.ExecCalcBattleInitSkillCalc(dd.units[0].skills.skills, dd.units[0]);
                // Status is recalculated last, so it is based on the skills that were just
                // rebuilt.
                _funcDS.calcStatusF.CalcStatusBattle2(dd);
            }
        }

        #endregion 部隊死亡時処理：EN： Deal with unit death



        // *******************************************************************************

        #region *** パッシブスキル処理：EN： passive skill processing ***

        public void ExecCalcPassiveSkillCalcAll(DataSet.PartyData pd)
        {
            // A null party, or one at NONINDEX, is ignored.
            if (pd != null && pd.index > DataSetDef.NONINDEX)
            {
                // Runs over every division in the party, including dead ones and those outside the
                // battle members.
                for (int i = 0; i < pd.division.Count; i++)
                {
                    if (pd.division[i] != null && pd.division[i].index > DataSetDef.NONINDEX)
                    {
                        // Passive skills are computed from the lead unit's skill list and applied
                        // to the lead unit.
                        _funcDS.skillsControlF.ExecCalcPassiveSkillCalc(pd.division[i].units[0].skills.skills, pd.division[i].units[0]);
                    }
                }
            }
        }


        #endregion パッシブスキル処理：EN： passive skill processing



        // *******************************************************************************

        #region *** 情報計算：EN Information calculation ***

        /// <summary>
        /// バトル参戦部隊のリストを作成する
        /// </summary>
        /// <param name="pd"></param>
        public List<DataSet.DivisionData> GetBattleMember(DataSet.PartyData pd, bool CheckDeath = false, bool flgAll = false)
        {
            // Only the first PARTYDATA_BATTLEMEMBER slots count unless flgAll is set, in which
            // case every division is considered.
            return GetBattleMember(pd, CheckDeath, !flgAll ? DataSetDef.PARTYDATA_BATTLEMEMBER : pd.division.Count);
        }
        /// <summary>
        /// Example: memberCount 3 with divisions [A, null, B, C] checks A, null and B and returns
        /// [A, B]; C lies past the limit and is left out.
        /// </summary>
        public List<DataSet.DivisionData> GetBattleMember(DataSet.PartyData pd, bool CheckDeath, int memberCount)
        {
            List<DataSet.DivisionData> wklist = new List<DataSet.DivisionData>();
            if (pd != null && pd.index > DataSetDef.NONINDEX)
            {
                // The limit counts slots, not members. An empty slot inside the limit reduces the
                // result, and a division beyond the limit is never included. A null party, or one
                // at NONINDEX, gives an empty list.
                int lmt = memberCount <= pd.division.Count ? memberCount : pd.division.Count;
                for (int i = 0; i < lmt; i++)
                {
                    if (pd.division[i] != null && pd.division[i].index > DataSetDef.NONINDEX)
                    {
                        // A dead division skipped here still uses up one of the memberCount slots,
                        // so it is not replaced by a later division.
                        if (CheckDeath && pd.division[i].DEATH) continue;

                        wklist.Add(pd.division[i]);
                    }
                }
            }
            return wklist;
        }



        /// <summary>
        /// Divisionのバリア消去処理
        /// </summary>
        /// <param name="dd">DataSet.DivisionData</param>
        public void CheckBarrier(DataSet.DivisionData dd)
        {
            // Once the barrier is at 0 or below, every barrier skill on the division is removed.
            if (dd.hp.barrier <= 0)
            {
                _funcDS.skillsControlF.DelBarrierSkillAll(dd);
            }
        }

        /// <summary>
        /// 戦闘終了数時にDivisionのバリアはクリアされる
        /// </summary>
        /// <param name="pd"></param>
        private void CheckBarrierTurnEnd(DataSet.PartyData pd)
        {
            // Only living battle members are checked; dead divisions and those past the member
            // slots keep their barrier.
            List<DataSet.DivisionData> ddlist = GetBattleMember(pd, true);

            for (int i = 0; i < ddlist.Count; i++)
            {
                CheckBarrierTurnEnd(ddlist[i]);
            }

        }

        /// <summary>
        /// Zeroes the barrier only when barrierSB is on its last count, 1 or less.
        /// BattleSkillTurnEnd calls this before its DecTurn steps, so that is the turn the barrier
        /// skill runs out. A positive barrier with no barrierSB is left as it is.
        /// </summary>
        private void CheckBarrierTurnEnd(DataSet.DivisionData dd)
        {
            if (dd.hp.barrier > 0)
            {
                // バリアを消去
                if (dd.barrierSB != null)
                {
                    if (dd.barrierSB.count <= 1)
                    {
                        dd.hp.barrier = 0;
                    }
                }
            }
        }

        #endregion 情報計算：EN Information calculation



        // *******************************************************************************
        #region *** リキャスト調整計算：EN Recast adjustment calculation ***

        /// <summary>
        /// 戦闘開始時に各部隊のリキャスト短縮値を作成する
        /// </summary>
        /// <param name="pd"></param>
        public void ProcRecastBattleStart(params DataSet.PartyData[] pd)
        {
            // Each party given gets its own SetRecastRate call; with no arguments nothing happens.
            for (int i = 0; i < pd.Length; i++)
            {
                SetRecastRate(pd[i]);
            }
        }

        /// <summary>
        /// 各部隊の短縮値を作成する
        /// </summary>
        public void SetRecastRate(DataSet.PartyData pd)
        {
            // Takes every living division in the party, not only the first PARTYDATA_BATTLEMEMBER
            // battle members.
            List<DataSet.DivisionData> ddlist = pd.division.FindAll(a => a != null && a.index > DataSetDef.NONINDEX && a.DEATH == false);

            List<int> wkcut = DataSetDef.SetInitialize(4, 0);             // 短縮・延長(部隊：＋属性：＋クラス：＋国情報：)
            List<int> wkori = DataSetDef.SetInitialize(DataSetDef.ACTIVESKILLDATA_RECASTADDRATE, 0); // 戻り型

            for (int i = 0; i < ddlist.Count; i++)
            {
                // Reset for every division so values gathered for the previous division do not
                // enter this one.
                DataSetDef.SetList2Val(wkcut, 4, 0, DataSetDef.ENUM_SETPOWVAL.代入);
                // GetValueInitiative writes this division's four values into wkcut in place, and
                // they are read on the next lines.
                GetValueInitiative(pd, ddlist[i], wkcut);

                // Slots 0, 1 and 3 are summed into one rate and slot 2 is kept on its own. For
                // example, wkcut {10, 5, -3, 2} gives wkori[0] = 17 and wkori[1] = -3. Slots of
                // wkori beyond 1 are never written and stay 0.
                wkori[0] = wkcut[0] + wkcut[1] + wkcut[3];
                wkori[1] = wkcut[2];

                // The division's active skills are taken from divisionDataF; only those with
                // recast 0 or less are changed below.
                List<DataSet.ActiveSkillData> wkasd = _funcDS.divisionDataF.GetActiveSkillsRecast(ddlist[i], true);
                for (int j = 0; j < wkasd.Count; j++)
                {
                    // Only skills whose recast is 0 or less receive the rate. Skills with a
                    // positive recast keep theirs.
                    if (wkasd[j].recast <= 0)
                        wkasd[j].SetRecastRate(wkori);

                }

                // 継承の中にあるスキルテーブルをセットする場合
                List<int> wkInt;
                // asdExL holds indexes into _user.activeSkill.skills, so the rate is set on those
                // table entries under the same rule of recast 0 or less.
                List<int> asdExL = _funcDS.divisionDataF.GetActiveSkillIndexEX(ddlist[i], out wkInt);
                foreach (int index in asdExL)
                {
                    if (_user.activeSkill.skills[index].recast <= 0)
                        _user.activeSkill.skills[index].SetRecastRate(wkori);
                }
            }
        }

        #endregion リキャスト調整計算：EN Recast adjustment calculation
        // ************************************************************************************

        #region *** コマンドと行動選択：EN Command and action selection ***

        /// <summary>
        /// 敵軍のコマンド（固定の行動値） EN Enemy command（fixed action value）
        /// </summary>
        /// <param name="pd"></param>
        /// <param name="dd"></param>
        /// <returns></returns>
        public bool GetSelectCommandEnemy(DataSet.PartyData pd, DataSet.DivisionData dd, out int skillIndex, out int skillLevel)
        {
            // 読み込み順位決定
            skillIndex = DataSetDef.NONINDEX;
            skillLevel = DataSetDef.MIN_UNITDATASET_TACTICS_LEVEL;
            int wkskillIndex = DataSetDef.NONINDEX;
            int wkSkillLevel;

            // 奥義・大魔法技を取得する場合
            List<int> wkExUseSkills;
            List<int> wkexLevel;
            // exActList holds special-skill indexes and wkexLevel their levels at matching
            // positions; only element 0 of each is used below.
            List<int> exActList = _funcDS.divisionDataF.GetActiveSkillIndexEX(dd, out wkexLevel);
            wkExUseSkills = exActList;
            int posActive = 0;

            
            // wkStEnd holds the start and end of the slot range passed to SelectActiveSkillIndex,
            // defaulting to 0 and 0 until a branch sets them.
            List<int> wkStEnd = DataSetDef.SetInitialize(2, 0);
            // 奥義を使用可能かどうか
            bool flgExUseSkill = true;
            // Becomes the return value: true only when the special skill replaces the normal
            // choice.
            bool flgGo = false;

            Debug.Log("GetSelectCommandEnemy()    " + pd.unique + "：" + dd.unique);
            // AIs listed in LIST_UNITDATASET_AI_RANDOM draw a random slot from a range; all other
            // AIs step through their slots in order from activeSkillPos.
            if (DataSetDef.LIST_UNITDATASET_AI_RANDOM.Contains(dd.units[0].unitDatas.ai))
            {
                // AI値「4」、「5」の場合はHPにより範囲を変更する
                if (dd.units[0].unitDatas.ai == 4)
                {
                    // AI 4 uses slots 0 to 3 when CheckPer(500) holds for its HP, and otherwise 4
                    // to 6, so the two ranges do not overlap.
                    if (dd.hp.CheckPer(500))
                    {
                        // 範囲決定
                        wkStEnd[0] = 0;
                        wkStEnd[1] = 3;
                    }
                    else
                    {
                        wkStEnd[0] = 4;
                        wkStEnd[1] = 6;
                    }
                }
                else if (dd.units[0].unitDatas.ai == 5)
                {
                    wkStEnd[0] = 0;
                    // AI 5 always starts at 0; only the end narrows to 3 when CheckPer(500) holds,
                    // and otherwise it is 6.
                    wkStEnd[1] = dd.hp.CheckPer(500) ? 3 : 6;
                }
                // それ以外の場合
                else
                {
                    wkStEnd[0] = 0;
                    wkStEnd[1] = 6;
                }

                // 乱数（下から上限値を除いて）
                posActive = UnityEngine.Random.Range(wkStEnd[0], wkStEnd[1]);

                // アクティブスキルインデックス取得
                wkskillIndex = _funcDS.divisionDataF.SelectActiveSkillIndex(pd, dd, posActive, wkStEnd[0], wkStEnd[1], out wkSkillLevel);

                // The draw above treats wkStEnd[1] as exclusive: range 0 to 3 gives posActive 0, 1
                // or 2, and range 4 to 6 gives 4 or 5.
                Debug.Log("ランダムタイプ  AI = " + dd.units[0].unitDatas.ai);

                Debug.Log("cntStartEnd  [0] = " + wkStEnd[0] + "    [1] = " + wkStEnd[1] + "    selectNo = " + posActive
                    );
                Debug.Log("wkskillIndex = " + wkskillIndex + "    " +
                    "wkSkillLevel = " + wkSkillLevel
                    );
            }
            else
            {
                // 範囲決定
                wkStEnd[0] = 0;
                // Routine AIs always use range 0 to 6. The next slot is NONINDEX while
                // activeSkillPos is at or below NONINDEX, and otherwise activeSkillPos + 1, so 2
                // becomes 3.
                wkStEnd[1] = 6;

                // 次のアクティブスキル位置
                posActive = dd.activeSkillPos <= DataSetDef.NONINDEX ? DataSetDef.NONINDEX : dd.activeSkillPos + 1;

                // アクティブスキルインデックス取得
                wkskillIndex = _funcDS.divisionDataF.SelectActiveSkillIndex(pd, dd, posActive, wkStEnd[0], wkStEnd[1], out wkSkillLevel);

                Debug.Log("ルーチンタイプ  AI = " + dd.units[0].unitDatas.ai);

                Debug.Log("cntStartEnd  [0] = " + wkStEnd[0] + "    [1] = " + wkStEnd[1] + "    selectNo = " + posActive
                    );
                Debug.Log("wkskillIndex = " + wkskillIndex + "    " +
                    "wkSkillLevel = " + wkSkillLevel
                    );

            }

            // 条件が満たされているか
            switch (dd.units[0].unitDatas.ai)
            {
                // 開幕以外では奥義を使用しないＡＩ
                case 000:
                    // AIs 0 and 1 may use the special skill only while activeSkillPos is at or
                    // below NONINDEX, that is, before any slot has been recorded.
                    if (dd.activeSkillPos > DataSetDef.NONINDEX)
                    {
                        flgExUseSkill = false;
                        Debug.Log("開幕以外では奥義を使用しないのでクリア");
                    }
                    break;

                case 001:
                    if (dd.activeSkillPos > DataSetDef.NONINDEX)
                    {
                        flgExUseSkill = false;
                        Debug.Log("開幕以外では奥義を使用しないのでクリア");
                    }
                    break;
            }

            // 奥義を実行するかどうかチェックし[flgGo == true]にする。
            if (flgExUseSkill
                && wkExUseSkills.Count > 0
                &&  wkExUseSkills[0] > DataSetDef.NONINDEX // アクティブスキルIndex
                && CheckGauge(dd.dominion)     // ゲージ残数
                && dd.mp.now >= _user.activeSkill.skills[wkExUseSkills[0]].mp // 残り戦闘可能値　＜　消費mp
                )
            {
                // Reached only when the AI allows it, the first special index is above NONINDEX,
                // dd's side has gauge left and dd.mp.now covers the skill's mp. The && checks stop
                // early, so an empty list never reaches the index lookup. The special index and
                // level replace the normal choice.
                wkskillIndex = wkExUseSkills[0];
                wkSkillLevel = wkexLevel[0];
                flgGo = true;
                // A gauge point is spent only when the special attack is actually chosen. Checking
                // alone never consumes it.
                DecGauge(dd.dominion);

                Debug.Log("奥義セット");
            }

            // The outputs always hold the final choice, normal or special; no mp is deducted in
            // this method.
            skillIndex = wkskillIndex;
            skillLevel = wkSkillLevel;

            Debug.Log("skillIndex = " + skillIndex + "    " +
                "skillLevel = " + skillLevel + "    " +
                "奥義 = " + flgGo
                );

            return flgGo;
        }


        /// <summary>
        /// Replaces gaugeCount with two zeros before reading, so counts from an earlier battle
        /// never carry over.
        /// </summary>
        public void InitGaugeCount(params DataSet.PartyData[] pd)
        {
            gaugeCount = DataSetDef.SetInitialize(2, 0);
            if (pd != null)
            {
                // At most two parties are read, in the order given. With fewer arguments the
                // remaining slot stays 0, which disables that side's special attack.
                for (int i = 0; i < (2 < pd.Length ? 2 : pd.Length); i++)
                {
                    // The first argument fills slot 0, which dominion 0 reads; the second fills
                    // slot 1, which every other dominion reads.
                    gaugeCount[i] = pd[i].CheckGauge();
                }
            }
            
        }

        private bool CheckGauge(int dom)
        {
            Debug.Log("CheckGauge()  dominion = " + dom);

            // A missing or wrongly sized list is rebuilt to two entries before indexing, so slots
            // 0 and 1 can always be read.
            if (gaugeCount == null || gaugeCount.Count != 2)
            {
                gaugeCount = DataSetDef.SetList(gaugeCount, 2, 0);
            }
            Debug.Log("（自軍）gaugeCount[0] = " + gaugeCount[0] + "    " +
                "（敵軍）gaugeCount[1] = " + gaugeCount[1]
                );

            // Dominion 0 reads slot 0. Every other dominion value shares slot 1.
            if (dom == 0)
                return gaugeCount[0] <= 0 ? false : true;
            else
                return gaugeCount[1] <= 0 ? false : true;
        }
        /// <summary>
        /// Unlike CheckGauge, this does not rebuild gaugeCount and needs two entries in it; here it
        /// is called only right after CheckGauge has passed.
        /// </summary>
        private void DecGauge(int dom)
        {
            Debug.Log("DecGauge(" + dom + ")");
            if (dom == 0)
            {
                Debug.Log("（自軍）gaugeCount[0] = " + gaugeCount[0] +
                "　　から減算"
                );

                // Clamped so the count never goes below 0.
                gaugeCount[0] = gaugeCount[0] <= 0 ? 0 : gaugeCount[0] - 1;

                Debug.Log("（自軍）gaugeCount[0] = " + gaugeCount[0] +
                "　　（減算後）"
                );
            }
            else
            {
                Debug.Log("（敵軍）gaugeCount[1] = " + gaugeCount[1] +
                "　　から減算"
                );


                // Every dominion other than 0 spends from slot 1, in the same way that CheckGauge
                // reads it.
                gaugeCount[1] = gaugeCount[1] <= 0 ? 0 : gaugeCount[1] - 1;


                Debug.Log("（敵軍）gaugeCount[1] = " + gaugeCount[1] +
                "　　（減算後）"
                );
            }
        }

        #endregion 命令と行動選択：EN Command and action selection


        #region *** テーブルと実数値の変換 Table and real number conversion ***
        /// <summary>
        /// テーブルの値から実数値に数値に変換して返す
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public int GetDispVal(SkillConfig.SkillBase sb)
        {
            // Converts through DataSetDef.GetDispVal using the skill's id, power and value
            // together.
            return DataSetDef.GetDispVal(sb.id, sb.power, sb.value);
        }

        #endregion テーブルと実数値の変換 Table and real number conversion


        #region *** 活動先攻順の管理 ***

        /// <summary>
        /// BTLInitiativeの値を比較し、ソートに使用する
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int CompareInitiative(BTLInitiative a, BTLInitiative b)
        {
            // Order: a null entry sorts before any non-null one, larger val comes first, and equal
            // val falls back to the smaller index first. Example: val 30 with index 2 comes before
            // val 20 with index 0, and of two entries with val 20, index 1 comes before index 4.
            // List.Sort is not stable, so entries with equal val and index may end up in either
            // order.
            return a == null && b == null
                ? 0
                : a == null && b != null
                ? -1
                : a != null && b == null
                ? 1
                : a.val < b.val
                ? 1
                : a.val > b.val
                ? -1
                : a.index < b.index
                ? -1
                : a.index > b.index
                ? 1
                : 0
                ;
        }

        #endregion 活動先攻順の管理

    }
}
