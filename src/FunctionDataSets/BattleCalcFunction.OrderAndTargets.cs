/*
 * Reorders the battle's initiative list and works out which units or parties a skill hits. The
 * shared initiativeData list holds one BTLInitiative per acting unit, keyed by index = legion +
 * party position × PARTYDATA_BATTLEMEMBER. MoveInitiative is the only method here that edits that
 * list, and its sw argument chooses between moving an entry, duplicating it and grouping it.
 * CheckAssault groups the assault-chain members and sets the chain fields that
 * CalcAssaultAddDamage reads later; CheckReplace applies the SC034/SC035 moves before the
 * SC032/SC033 duplications. GetTarget turns a skill's scope into targets, applying SE005 random
 * picks, replacement of dead targets, SC023/SC024 redirection and random draws through
 * ProcASDTarget, whose picks are kept in atk.work.com.def3 for reuse.
 */
using DataSet;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FunctionDataSets
{
    public partial class BattleCalcFunction : FunctionDataSetBase
    {
        #region アサルトチェイン
        /// <summary>
        /// アサルトチェインチェック
        /// </summary>
        /// <param name="pd"></param>
        private void CheckAssault(PartyData pd)
        {
            // Only entries whose index is below PARTYDATA_BATTLEMEMBER can join a chain, that is,
            // units of the party at position 0 under the index scheme used by CheckReplace.
            List<BTLInitiative> wkinit = initiativeData.FindAll(a => a.index < DataSetDef.PARTYDATA_BATTLEMEMBER);
            // Starters have a skill of classification 1. Attackers (next line) have classification
            // 0 or 1 with type 0, and continuers have classification 0 or 1 with type 2 or 3. A
            // classification-1, type-0 skill therefore counts as both starter and attacker.
            List<BTLInitiative> acstart = wkinit.FindAll(a => a.asd.datas.classification == 1);
            List<BTLInitiative> acatk = wkinit.FindAll(a => (a.asd.datas.classification == 0 || a.asd.datas.classification == 1) && a.asd.datas.type == 0);
            List<BTLInitiative> accont = wkinit.FindAll(a => (a.asd.datas.classification == 0 || a.asd.datas.classification == 1) &&
                (a.asd.datas.type == 2 || a.asd.datas.type == 3));

            // A chain needs at least one starter and at least two attackers; continuers never
            // count toward the two.
            flgAssaultchain = acstart.Count > 0 && acatk.Count >= 2;
            if (flgAssaultchain)
            {
                // Members are listed attackers first, then continuers; the two groups cannot
                // overlap because their type values differ.
                assaultChainMember  = acatk.Select(a => a.index).ToList();
                assaultChainMember  = assaultChainMember ?? new List<int>();
                assaultChainMember.AddRange(accont.Select(a => a.index).ToList());
                // Starters are kept in their own list, so a starter that is also an attacker
                // appears in both lists.
                assaultChainStarter = acstart.Select(a => a.index).ToList();

                #region アサルトチェインメンバーの整列
                // i is shared by both loops: the first loop stops on the earliest chain member in
                // initiative order, and the second resumes just past it.
                int i = 0;

                for (; i < initiativeData.Count; i++)
                {
                    if (initiativeData[i].index < DataSetDef.PARTYDATA_BATTLEMEMBER && assaultChainMember.Contains(initiativeData[i].index))
                    {
                        // assaultChainList is appended to here, so after this block it holds the
                        // members in their grouped acting order.
                        assaultChainList.Add(initiativeData[i].index);
                        break;
                    }
                }

                // movetarget is the slot right after the last grouped member. Example: for the
                // order [P0, E0, P1, E1, P2] with P0, P1 and P2 as members, P1 moves to slot 1,
                // giving [P0, P1, E0, E1, P2], and then P2 moves to slot 2, giving [P0, P1, P2,
                // E0, E1].
                int movetarget = ++i;
                for (; i < initiativeData.Count; i++)
                {
                    if (initiativeData[i].index < DataSetDef.PARTYDATA_BATTLEMEMBER && assaultChainMember.Contains(initiativeData[i].index))
                    {
                        assaultChainList.Add(initiativeData[i].index);
                        // 同軍同士の順番入れ替わり回避
                        if (movetarget < i)
                        {
                            // sw 2 inserts a copy at movetarget and removes the original, which
                            // the insert shifted to i+1. The entry at i+1 is therefore the same
                            // one that followed before, so the loop skips nothing. sw 2 also
                            // passes the sw filter, so entries moved earlier are still grouped.
                            MoveInitiative(i, movetarget, 2, true);
                        }
                        // This advances for members already in place as well (movetarget == i),
                        // which keeps the group contiguous.
                        movetarget++;
                    }
                }
                #endregion
            }
            // Keeps the member list non-null even when no chain forms, because
            // CalcAssaultAddDamage calls Contains on it.
            assaultChainMember = assaultChainMember ?? new List<int>();
        }

        /// <summary>
        /// アサルトチェイン加算ダメージ計算
        /// </summary>
        /// <param name="com"></param>
        /// <param name="dam"></param>
        private void CalcAssaultAddDamage(BattleSkillWork.BTLCommand com, ref List<int> dam)
        {
            // dam needs at least four entries. Slots 0 and 1 hold two damage values, and slots 2
            // and 3 receive their chain bonuses; those are zeroed first so callers read 0 whenever
            // no bonus applies.
            dam[2] = 0;
            dam[3] = 0;
            assaultChainMember = assaultChainMember ?? new List<int>();

            // The chain is the player's: the attacker's legion is matched against its members
            // only on the player's side, since enemy legions share the same numbers.
            if (flgAssaultchain && com.atk.dominion == (int)ENUM_DOMINION.自 && assaultChainMember.Contains(com.atk.legion))
            {
                // Only positive damage earns a bonus.
                if (dam[0] > 0)
                {
                    // The bonus is dam[0] × RATE_ASSAULTCHAIN / RATE1000 in integer arithmetic,
                    // rounded toward zero. A small hit can therefore yield a bonus of 0, and in
                    // that case dam[0] is neither raised nor clamped.
                    dam[2] = dam[0] * RATE_ASSAULTCHAIN / DataSetDef.RATE1000;
                    if (dam[2] > 0)
                    {
                        dam[0] += dam[2];
                        // The total is clamped into MIN_DAMAGE..MAX_DAMAGE, but dam[2] keeps the
                        // unclamped bonus, so near the cap dam[0] grows by less than dam[2].
                        dam[0]  = Math.Min(ExtraConstants.MAX_DAMAGE, Math.Max(ExtraConstants.MIN_DAMAGE, dam[0]));
                    }
                }
                if (dam[1] > 0)
                {
                    // Same rule for the second damage value, with its bonus stored in dam[3].
                    dam[3] = dam[1] * RATE_ASSAULTCHAIN / DataSetDef.RATE1000;
                    if (dam[3] > 0)
                    {
                        dam[1] += dam[3];
                        dam[1]  = Math.Min(ExtraConstants.MAX_DAMAGE, Math.Max(ExtraConstants.MIN_DAMAGE, dam[1]));
                    }
                }
            }
        }
        #endregion

        #region 再生(SC034/SC035後)するか
        /// <summary>
        /// 移動したかどうか（if:変更なし, else:変更したらその後）
        /// </summary>
        /// <param name="pdlst"></param>
        private void CheckReplace(List<PartyData> pdlst)
        {
            // A party's position i in pdlst sets its index offset, so a unit's initiative key is
            // its legion plus i × PARTYDATA_BATTLEMEMBER. Null parties are skipped.
            for (int i = 0; i < pdlst.Count; i++)   // PlayerParty, EnemyParty
            {
                if (pdlst[i] == null) continue;
                for (int j = 0; j < DataSetDef.PARTYDATA_BATTLEMEMBER; j++)    // 各軍分ループ
                {
                if (pdlst[i].division[j] == null || pdlst[i].division[j].index <= DataSetDef.NONINDEX) continue;
                    // The position is looked up again for every unit because earlier moves shift
                    // entries within initiativeData.
                    int idx = initiativeData.FindIndex(a => a.index == (pdlst[i].division[j].legion + (i * DataSetDef.PARTYDATA_BATTLEMEMBER)));  // 自分のindex
                    if (idx > DataSetDef.NONINDEX)
                    {
                        // A result of 0 or 1 selects which of the two moves to attempt; any other
                        // result moves nothing.
                        switch (_funcDS.skillsControlF.CheckSC034035Order(pdlst[i], pdlst[i].division[j]))
                        {
                            case 0:	// SC034->SC035
                                CheckSC034(idx);
                                break;
                            case 1:	// SC035->SC034
                                CheckSC035(idx);
                                break;
                        }
                    }
                }
            }
            // This second pass runs only after every SC034/SC035 move, so duplications are made at
            // the units' final positions.
            for (int i = 0; i < pdlst.Count; i++)   // PlayerParty, EnemyParty
            {
                if (pdlst[i] == null) continue;
                for (int j = 0; j < DataSetDef.PARTYDATA_BATTLEMEMBER; j++)    // 各軍分ループ
                {
                    if (pdlst[i].division[j] == null || pdlst[i].division[j].index <= DataSetDef.NONINDEX) continue;
                    int idx = initiativeData.FindIndex(a => a.index == (pdlst[i].division[j].legion + (i * DataSetDef.PARTYDATA_BATTLEMEMBER)));  // 自分のindex
                    // Only units whose first effect is SA001 are considered. SC033 is tried only
                    // when SC032 did not apply, so this pass duplicates a unit at most once.
                    if (idx > DataSetDef.NONINDEX && initiativeData[idx].asd.datas.effect[0].id == "SA001")
                    {
                        if (!CheckSC032(idx))
                        {
                            CheckSC033(idx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 残りMP使用量
        /// </summary>
        /// <param name="asd"></param>
        /// <param name="pd"></param>
        /// <param name="atk"></param>
        /// <returns></returns>
        public int CalcCostMp(ActiveSkillData asd, PartyData pd, DivisionData atk)
        {
            // mpRate is reset to 1 on every call, so a raise from an earlier call does not carry
            // over. It becomes 3 only when the first effect is SA001 and either SC032 holds or
            // SC033 holds with skill category 1, the same conditions under which
            // CheckSC032/CheckSC033 duplicate a turn.
            asd.mpRate = 1;

            // 再生を使う軍
            if (_funcDS.skillsControlF.CheckSC032(pd, atk) || (_funcDS.skillsControlF.CheckSC033(pd, atk) && asd.datas.category == 1))
            {
                if (asd.datas.effect[0].id == "SA001")
                {
                    asd.mpRate = 3;
                }
            }
            // asd.mp is read only after mpRate has been set for this call.
            return asd.mp;
        }
        #endregion

        #region 再生/生成する/しない
        /// <summary>
        /// SC032(再生)
        /// </summary>
        /// <param name="idx"></param>
        private bool CheckSC032(int idx)
        {
            // An out-of-range position returns false and leaves the list untouched.
            if (idx > DataSetDef.NONINDEX && idx < initiativeData.Count)
            {
                if (_funcDS.skillsControlF.CheckSC032(null, initiativeData[idx].atk))
                {
                    // sw 1 inserts a copy directly after the entry and keeps the original, so the
                    // unit acts twice in a row. The copy is marked sw 2, and MoveInitiative's
                    // filter then refuses to duplicate that copy again.
                    MoveInitiative(idx, idx+1, 1, true);  // 先行入替
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SC033(生成)
        /// </summary>
        /// <param name="idx"></param>
        private bool CheckSC033(int idx)
        {
            if (idx > DataSetDef.NONINDEX && idx < initiativeData.Count)
            {
                // Same as CheckSC032, but the skill must also have category 1.
                if (_funcDS.skillsControlF.CheckSC033(null, initiativeData[idx].atk) && initiativeData[idx].asd.datas.category == 1)
                {
                    MoveInitiative(idx, idx+1, 1, true);  // 先行入替
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SC034(攻防停止)
        /// </summary>
        /// <param name="idx"></param>
        private void CheckSC034(int idx)
        {
            if (idx > DataSetDef.NONINDEX && idx < initiativeData.Count)
            {
                if (_funcDS.skillsControlF.CheckSC034(null, initiativeData[idx].atk))
				{
					// The previous legion on the same side has an index one lower. Legion 0 has no
					// predecessor, so NONINDEX is searched for and nothing moves. Example: legion
					// 2 of the party at position 1 has index PARTYDATA_BATTLEMEMBER + 2 and looks
					// for PARTYDATA_BATTLEMEMBER + 1.
					int beforeLegion = initiativeData[idx].atk.legion > 0 ? initiativeData[idx].index - 1 : DataSetDef.NONINDEX;
                    // A dead unit cannot serve as the anchor, and in that case the entry stays
                    // where it is.
                    int movetarget   = initiativeData.FindIndex(a => a.index == beforeLegion && !a.atk.DEATH);
                    if (movetarget > DataSetDef.NONINDEX)
                    {
    					// Places the entry right after the anchor. sw 0 applies only to an entry
    					// whose sw is still 0 and marks the result sw 1, so each entry is moved by
    					// SC034/SC035 at most once.
    					MoveInitiative(idx, movetarget+1, 0, true);  // 変更前からの行動開始にする
                    }
                }
            }
        }

        /// <summary>
        /// SC035(休息)
        /// </summary>
        /// <param name="idx"></param>
        private void CheckSC035(int idx)
        {
            if (idx > DataSetDef.NONINDEX && idx < initiativeData.Count)
            {
                if (_funcDS.skillsControlF.CheckSC035(null, initiativeData[idx].atk))
				{
    				// Mirror of SC034: the anchor is the next legion on the same side, and a unit
    				// in the last slot has none.
    				int afterLegion  = initiativeData[idx].atk.legion < DataSetDef.PARTYDATA_BATTLEMEMBER-1 ? initiativeData[idx].index + 1 : DataSetDef.NONINDEX;
                    int movetarget   = initiativeData.FindIndex(a => a.index == afterLegion && !a.atk.DEATH);
                    if (movetarget > DataSetDef.NONINDEX)
                    {
    					MoveInitiative(idx, movetarget+1, 0, true);  // 変更前からの行動開始にする
                    }
                }
            }
        }
        #endregion

        #region 戦闘開始時に順番入替
        /// <summary>
        /// 順番入替
        /// </summary>
        /// <param name="sidx">入替元</param>
        /// <param name="didx">入替先</param>
        private void MoveInitiative(int sidx, int didx, int sw, bool checkSw = true)
        {
            // didx may equal Count, which appends the entry at the end. sidx must name an existing
            // entry, and equal indexes change nothing.
            if (sidx > DataSetDef.NONINDEX && sidx < initiativeData.Count &&
                    didx > DataSetDef.NONINDEX && didx <= initiativeData.Count &&
                    sidx != didx)
            {
                // With checkSw true, sw 0 needs an entry whose sw is 0, and sw 1 accepts sw 0 or
                // 1, so it rejects a copy already made by sw 1. sw 2 always passes, and any other
                // sw value fails the filter and changes nothing.
                if (!checkSw || (sw == 0 && initiativeData[sidx].sw == 0) ||
                                (sw == 1 && initiativeData[sidx].sw <= 1) ||
                                (sw == 2))
                {
                    // The copy is inserted before the original is removed, which is why the
                    // removal position depends on the direction of the move.
                    BTLInitiative init = new BTLInitiative(initiativeData[sidx]);
                    initiativeData.Insert(didx, init);
                    switch (sw)
                    {
                        case 0:  // 変更があったかどうか(SC034/SC035)
                            // Example: for sidx 4 and didx 1, the insert shifts the original to 5,
                            // which is then removed, leaving the copy at 1. For sidx 1 and didx 4,
                            // the original at 1 is removed, so the copy ends at 3, still just
                            // before the entry that was at 4.
                            int movepos = sidx < didx ? sidx : sidx + 1;
                            initiativeData.RemoveAt(movepos);
                            init.sw = 1;
                            break;
                        case 1:  // 先行入替(SC032/SC033)
                            // The original is kept, so the list grows by one entry.
                            init.sw = 2;
                            break;
                        case 2:  // アサルトチェインメンバーの整列
                            // Grouping leaves the copy's sw unchanged, unlike case 0.
                            movepos = sidx < didx ? sidx : sidx + 1;
                            initiativeData.RemoveAt(movepos);
                            break;
                    }
                }
            }
        }
        #endregion

        #region 対象を敵にするか味方にするか
        /// <summary>
        /// 死亡以外非選択対象スキルかどうかで変更先にできない
        /// </summary>
        /// <param name="atk"></param>
        /// <param name="atkpd"></param>
        /// <param name="atkdef"></param>
        /// <param name="def"></param>
        /// <param name="defpd"></param>
        /// <param name="asd"></param>
        /// <param name="effIndex"></param>
        public bool CheckDeathProc(DivisionData atk, PartyData atkpd, DivisionData atkdef, DivisionData def, PartyData defpd, ActiveSkillData asd, int effIndex)
        {
            // Returns true unless this command has already recorded, for the chosen unit, a
            // defence entry whose first HP damage value is negative.
            bool ret = true;
            List<string> chkCond = new List<string>() {"SB", "SC"} ;
            // Effect ids beginning with SB or SC are checked against atkdef, and all others
            // against def. The id must have at least two characters, or Substring throws.
            DivisionData defDiv = chkCond.Contains(asd.datas.effect[effIndex].id.Substring(0, 2)) ? atkdef : def;
            List<BattleSkillWork.BTLDefData> wkddt = new List<BattleSkillWork.BTLDefData>();
            // A null defDataList or a null chosen unit leaves the result true.
            if (atk.work.com.defDataList != null && defDiv != null)
            {
                for (int i=0; i < atk.work.com.defDataList.Count; i++)
                {
                    if (atk.work.com.defDataList[i].defData == null) continue;
                    for (int j=0; j < atk.work.com.defDataList[i].defData.Count; j++)
                    {
                        // Null entries are skipped. Matching is by division index, across every
                        // defData list of the command.
                        if (atk.work.com.defDataList[i].defData[j] == null || atk.work.com.defDataList[i].defData[j].def == null || atk.work.com.defDataList[i].defData[j].def.index != defDiv.index) continue;
                        wkddt.Add(atk.work.com.defDataList[i].defData[j]);
                    }
                }
                for (int i=0; i < wkddt.Count; i++)
                {
                    if (wkddt[i].damageHP[0] < 0)
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        // 攻撃対象の取得
        /// <summary>
        /// スキル、状態異常の効果時、攻撃対象部隊を取得
        /// </summary>
        /// <returns>True when SC023 or SC024 redirected the single target.</returns>
        public bool GetTarget(DivisionData atk, PartyData atkpd, DivisionData atkdef, DivisionData def, PartyData defpd, ActiveSkillData asd, int effIndex, bool checkChange, ref List<DivisionData> tardiv, ref List<PartyData> tarpar, ref int sc024Val)
        {
            // Both output lists are cleared first, so on return they hold only this call's result.
            // party collects the parties that the scope cases below read as party[0] and party[1].
            tardiv.Clear();
            tarpar.Clear();
            List<PartyData> party = new List<PartyData>();
            DivisionData tar = null;
            // startIdx and endIdx bound the slot range for the wrap-around walk used by the
            // three-unit scopes.
            int startIdx = 0;
            int endIdx  = DataSetDef.PARTYDATA_BATTLEMEMBER - 1;
            int i;
            SkillData skillData = asd.datas.effect[effIndex];
            int scop = skillData.scope;
            int target = asd.datas.target;
            int range = asd.datas.range;
            // Dead units stay eligible when the skill is SB002 or SF001, or when CheckDeathProc
            // finds a negative HP entry for the chosen unit. Otherwise checkDeath is true, and
            // dead units are replaced or skipped.
            bool checkDeath = this.CheckDeathProc(skillData.id);
            Debug.Log("checkDeath = " + checkDeath);
            checkDeath = checkDeath ? this.CheckDeathProc(atk, atkpd, atkdef, def, defpd, asd, effIndex) : checkDeath;
            Debug.Log("CheckDeathProc()後  checkDeath = " + checkDeath);
            int mainTar = DataSetDef.NONINDEX;
            int mainTarA = DataSetDef.NONINDEX;
            bool sc023Target = false;
            int sc023tmpidx = 0;
            bool isParrotOver = false;
            // sc024Val is reset only when a change check is requested; otherwise the caller's
            // value stands unless a random draw below overwrites it.
            if (checkChange)
                sc024Val = 0;

            /*******************/
            /* 表Check         */
            /*******************/
            int mainChkIdx = DataSetDef.NONINDEX;
            // SE005(奇業)
            if (_funcDS.skillsControlF.CheckSE005(atkpd, atk) && (scop == 0 || scop == 1 || scop == 14 ||
                                                               scop == 10 || scop == 11))
            {
                // Under SE005, scopes 10, 11 and 14 pick a random unit from the attacker's own
                // party, and scopes 0 and 1 pick one from the defending party, overwriting atkdef
                // or def. Scope 10 can therefore land on another ally instead of the attacker.
                if (scop == 10 || scop == 11 || scop == 14)
                {
                    if (atkdef != null)
                    {
                        mainChkIdx = GetTargetRandom(atkpd);
                        // If GetTargetRandom yields NONINDEX, mainChkIdx stays NONINDEX and the
                        // normal scope handling below runs instead.
                        if (mainChkIdx > DataSetDef.NONINDEX) {
                            tar = atkdef = atkpd.division[mainChkIdx];
                            tardiv.Add(tar);
                            party.Add(atkpd);
                        }
                    }
                }
                else
                {
                    if (def != null)
                    {
                        mainChkIdx = GetTargetRandom(defpd);
                        if (mainChkIdx > DataSetDef.NONINDEX) {
                            tar = def = defpd.division[mainChkIdx];
                            tardiv.Add(tar);
                            party.Add(defpd);
                        }
                    }
                }
            }

            // Scopes are tested from the most specific. 0, 10 and 14 come first; then any other
            // value below 10 counts as enemy side, any below 100 as own side, and the rest as both
            // sides.
            if (mainChkIdx == DataSetDef.NONINDEX)
            {
                if (scop == 0)    // 敵単体
                {
                    Debug.Log("パーティは敵（敵単体）");
                    party.Add(defpd);
                    if (def == null || (def.DEATH && checkDeath))
                    {
                        // A null target, or a dead one when deaths are excluded, is replaced. The
                        // finder depends on which side owns the searched party. A non-PLAYER
                        // attacker's opponents or a PLAYER attacker's own party are searched with
                        // GetMainTargetDivision; the other two combinations use
                        // GetMainTargetDivisionEnemy.
                        mainTarA = !atk.PLAYER ? GetMainTargetDivision(DataSetDef.NONINDEX, defpd, startIdx, range, DataSetDef.NONINDEX, checkDeath) :
                                   GetMainTargetDivisionEnemy(skillData.id, DataSetDef.NONINDEX, defpd, range, checkDeath);
                        // An out-of-range finder result leaves tar null, and that null is still
                        // added to tardiv.
                        tar = (mainTarA > DataSetDef.NONINDEX && mainTarA < defpd.division.Count) ? defpd.division[mainTarA] : null;
                    }
                    else
                    {
                        tar = def;
                    }
                    tardiv.Add(tar);
                }
                else if (scop == 10)    // 自軍（自軍本人）
                {
                    Debug.Log("パーティは自軍（自軍本人）");
                    party.Add(atkpd);
                    tar = atk;
                    tardiv.Add(tar);
                }
                else if (scop == 14)    // 自軍（自軍単体）
                {
                    Debug.Log("パーティは自軍（自軍単体）");
                    party.Add(atkpd);
                    if (atkdef == null || (atkdef.DEATH && checkDeath))
                    {
                        // Own-side replacement passes atk.legion to the finder; the finder is
                        // chosen by the same side rule as in the enemy case.
                        mainTar = !atk.PLAYER ? GetMainTargetDivisionEnemy(skillData.id, atk.legion, atkpd, range, checkDeath) :
                                  GetMainTargetDivision(atk.legion, atkpd, startIdx, range, DataSetDef.NONINDEX, checkDeath);
                        tar = (mainTar > DataSetDef.NONINDEX && mainTar < atkpd.division.Count) ? atkpd.division[mainTar] : null;
                    }
                    else
                    {
                        tar = atkdef;
                    }
                    tardiv.Add(tar);
                }
                else if (scop < 10)  // 敵目標中心３体、敵全体、敵陣営
                {
                    Debug.Log("パーティは敵（敵目標中心３体、敵全体、敵陣営）");
                    party.Add(defpd);
                    if (def == null || (def.DEATH && checkDeath))
                    {
                        mainTarA = !atk.PLAYER ? GetMainTargetDivision(DataSetDef.NONINDEX, defpd, startIdx, range, DataSetDef.NONINDEX, checkDeath) :
                                   GetMainTargetDivisionEnemy(skillData.id, DataSetDef.NONINDEX, defpd, range, checkDeath);
                        tar = (mainTarA > DataSetDef.NONINDEX && mainTarA < defpd.division.Count) ? defpd.division[mainTarA] : null;
                    }
                    else
                    {
                        tar = def;
                    }
                    tardiv.Add(tar);
                }
                else if (scop < 100)   // 自目標中心３体、自全体、自陣営
                {
                    Debug.Log("パーティは自軍（自目標中心３体、自全体、自陣営）");
                    party.Add(atkpd);
                    if (atkdef == null || (atkdef.DEATH && checkDeath))
                    {
                        mainTar = !atk.PLAYER ? GetMainTargetDivisionEnemy(skillData.id, atk.legion, atkpd, range, checkDeath) :
                                  GetMainTargetDivision(atk.legion, atkpd, startIdx, range, DataSetDef.NONINDEX, checkDeath);
                        tar = (mainTar > DataSetDef.NONINDEX && mainTar < atkpd.division.Count) ? atkpd.division[mainTar] : null;
                    }
                    else
                    {
                        tar = atkdef;
                    }
                    tardiv.Add(tar);
                }
                else     // 敵味方全体
                {
                    Debug.Log("パーティは両軍（敵味方全体、両陣営、本人以外全て）");
                    // For the both-sides scopes tar stays null here; of the two finder results,
                    // only mainTarA is read later, by scopes 100 and 102.
                    if (atkdef == null || (atkdef.DEATH && checkDeath))
                    {
                        mainTar = !atk.PLAYER ? GetMainTargetDivisionEnemy(skillData.id, atk.legion, atkpd, range, checkDeath) :
                                  GetMainTargetDivision(atk.legion, atkpd, startIdx, range, DataSetDef.NONINDEX, checkDeath);
                    }
                    if (def == null || (def.DEATH && checkDeath))
                    {
                        mainTarA = !atk.PLAYER ? GetMainTargetDivision(DataSetDef.NONINDEX, defpd, startIdx, range, DataSetDef.NONINDEX, checkDeath) :
                                   GetMainTargetDivisionEnemy(skillData.id, DataSetDef.NONINDEX, defpd, range, checkDeath);
                    }
                    // The defending party becomes party[0] and the attacker's party becomes
                    // party[1], the order the cases below rely on.
                    party.Add(defpd);
                    party.Add(atkpd);
                }
            }

            switch (scop)
            {
                case 1:  // 敵目標中心３体
                case 11:  // 自目標中心３体
                    Debug.Log((scop == 1 ? "敵" : "自") + "目標中心３体");
                    int cnt = 0;
                    int interval = DataSetDef.PARTYDATA_BATTLEMEMBER - 1;
                    // Needs a resolved tar. A target at legion 0 wraps left to endIdx. If every
                    // other slot is empty or excluded, the left walk uses all its steps, the right
                    // walk gets none, and only the target remains.
                    i = tar.legion;
                    for (int j=0; j < interval; j++)
                    {
                        // Walks leftwards from the target, wrapping from startIdx to endIdx, to the
                        // first member; empty slots and excluded dead units are skipped. The walk
                        // rightwards then covers only the slots this one did not reach.
                        i = i == startIdx ? endIdx : --i;
                        cnt++;
                        if (party[0].division[i] == null || (checkDeath && party[0].division[i].DEATH)) continue;
                        tardiv.Add(party[0].division[i]);
                        break;
                    }
                    interval -= cnt;
                    i = tar.legion;
                    for (int j=0; j < interval; j++)
                    {
                        i = i == endIdx ? startIdx : ++i;
                        if (party[0].division[i] == null || (checkDeath && party[0].division[i].DEATH)) continue;
                        tardiv.Add(party[0].division[i]);
                        break;
                    }
                    break;
                case 2:   // 敵全体
                case 12:   // 自全体
                    Debug.Log((scop == 2 ? "敵" : "自") + "全体");
                    // The target's own slot is excluded because tar is already first in tardiv, so
                    // the result is the target followed by the rest of its side in legion order.
                    tardiv.AddRange(this.GetTargetDivision(party[0], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath, tar.legion));
                    break;
                case 3:   // 敵陣営
                case 13:   // 自陣営
                    Debug.Log((scop == 3 ? "敵" : "自") + "陣営");
                    // Party scopes return whole parties in tarpar; tardiv still holds the single
                    // tar added above.
                    tarpar.AddRange(party);
                    break;
                case 100:   // 敵味方全体
                    Debug.Log("敵味方全体");
                    // mainTarA stays NONINDEX while def is alive, so the enemy side is then added
                    // in legion order without a lead target. The attacker follows, then its side
                    // minus itself.
                    tar = (mainTarA <= DataSetDef.NONINDEX || mainTarA >= defpd.division.Count) ? null : defpd.division[mainTarA];
                    if (tar != null)
                    {
                        tardiv.Add(tar);
                        tardiv.AddRange(GetTargetDivision(party[0], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath, mainTarA));
                    }
                    else
                    {
                        tardiv.AddRange(GetTargetDivision(party[0], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath));
                    }
                    // The attacker follows, and then its own side without its slot.
                    tardiv.Add(atk);
                    tardiv.AddRange(GetTargetDivision(party[1], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath, atk.legion));
                    break;
                case 101:  // 両陣営
                    Debug.Log("両陣営");
                    tarpar.AddRange(party);
                    isParrotOver = true;
                    break;
                case 102:  // 本人以外全て
                    Debug.Log("本人以外全て");
                    // Same as scope 100, except that the attacker itself is never added.
                    tar = (mainTarA <= DataSetDef.NONINDEX || mainTarA >= defpd.division.Count) ? null : defpd.division[mainTarA];
                    if (tar != null)
                    {
                        tardiv.Add(tar);
                        tardiv.AddRange(GetTargetDivision(party[0], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath, mainTarA));
                    }
                    else
                    {
                        tardiv.AddRange(GetTargetDivision(party[0], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath));
                    }
                    tardiv.AddRange(GetTargetDivision(party[1], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath, atk.legion));
                    break;
                case 0:  // 敵単体
                    // Only the single-enemy scope can be redirected at this point, and tardiv[0]
                    // must be non-null.
                    if (checkChange)
                    {
                        List<PartyData> wkpd = new List<PartyData>();
                        wkpd.Add(defpd);
                        // CheckTargetChange returns a legion in defpd; a different legion replaces
                        // the target and makes this method return true. Its out values overwrite
                        // sc024Val and sc023tmpidx.
                        int changedLegion = this.CheckTargetChange(wkpd, tardiv[0].legion, DataSetDef.NONINDEX, out sc024Val, out sc023tmpidx);
                        if (changedLegion != tardiv[0].legion)
                        {
                            Debug.Log("SC023（挑発）、SC024（かばう）によるターゲット変更あり");
                            // SC023、SC024でターゲット変更
                            tardiv.Clear();
                            tardiv.Add(defpd.division[changedLegion]);
                            sc023Target = true;
                        }
                    }
                    break;
            }
            Debug.Log("atk.work.com.def3 = " + (atk.work.com.def3 != null ? atk.work.com.def3.Count.ToString() : "null"));
            Debug.Log("scope = " + scop);
            Debug.Log("target = " + (target == 1 ? "無作為" : "無作為じゃない"));
            // def3 holds the random targets stored for this command. When it is empty, a draw may
            // be made here; otherwise the stored list is reused.
            if (atk.work.com.def3 == null || atk.work.com.def3.Count == 0)   // スキル選択攻撃対象（スキル持続(戦闘中)再指定）
            {
                // Only random-target skills (target 1) draw here, and never for scopes 0, 10 or
                // 14.
                if (scop != 0 && scop != 14 && scop != 10 && target == 1)
                {
                    Debug.Log("無作為＆挑発・かばうによるターゲット変更");
                    // 無作為の場合はあとで抽出するのでここで挑発・かばうを行う　※敵本人が対象の場合はトラップ発動はしないので除外
                    List<PartyData> oplst = null;
                    int legion = DataSetDef.NONINDEX;
                    // Scopes 100 to 102 draw from atkpd and then defpd, and scope 102 passes the
                    // attacker's legion to CheckTargetChange; every other scope draws from defpd
                    // alone.
                    if (scop == 101 || scop == 100 || scop == 102)
                    {
                        List<PartyData> pd = new List<PartyData>();
                        pd.Add(atkpd);
                        pd.Add(defpd);
                        oplst = pd;
                        if (scop == 102)
                        {
                            legion = atk.legion;
                        }
                    }
                    else
                    {
                        List<PartyData> pd = new List<PartyData>();
                        pd.Add(defpd);
                        oplst = pd;
                    }
                    // The pool is the parties' battle members plus the current tardiv, so a unit
                    // in both appears twice and is drawn more often; asd.datas.count picks are
                    // made.
                    List<DivisionData> wkatkdef = FunctionDataSet.Instance.battleCalcF.ProcASDTarget(oplst, tardiv, asd.datas.count);
                    var changedIdx =  FunctionDataSet.Instance.battleCalcF.CheckTargetChange(oplst, DataSetDef.NONINDEX, legion, out sc024Val, out sc023tmpidx);
                    // A positive sc023tmpidx signals a redirect. changedIdx counts oplst[0] slots
                    // first and then oplst[1] slots offset by PARTYDATA_BATTLEMEMBER. Every pick
                    // is replaced by the unit it names, which is also stored in def2.
                    if (sc023tmpidx > 0)
                    {
                        atk.work.com.def2 =  changedIdx < DataSetDef.PARTYDATA_BATTLEMEMBER ? oplst[0].division[changedIdx] : oplst[1].division[changedIdx-DataSetDef.PARTYDATA_BATTLEMEMBER];
                        for (int j=0; j < wkatkdef.Count; j++)
                        {
                            wkatkdef[j] = atk.work.com.def2;
                        }
                    }
                    // The picks are stored so that later calls for the same command reuse them
                    // instead of drawing again. tarpar is emptied, and tardiv ends up holding only
                    // the picks.
                    atk.work.com.def3 = wkatkdef;
                    tarpar.Clear();
                    tardiv.Clear();
                    tardiv.AddRange(wkatkdef);
                }
            }
            else
            {
                // tardivの死亡処理
                atk.work.com.def3 = atk.work.com.def3.FindAll(a => !a.DEATH);
                if (atk.work.com.def3 != null && atk.work.com.def3.Count > 0)
                {
                    tarpar.Clear();
                    tardiv.Clear();
                    // Surviving stored picks replace whatever the scope handling chose above.
                    tardiv.AddRange(atk.work.com.def3);
                }
                else
                {
                    // When every stored pick is dead, a fresh draw is made the same way as above,
                    // whatever the scope and target type.
                    List<PartyData> oplst = null;
                    int legion = DataSetDef.NONINDEX;
                    if (scop == 101 || scop == 100 || scop == 102)
                    {
                        List<PartyData> pd = new List<PartyData>();
                        pd.Add(atkpd);
                        pd.Add(defpd);
                        oplst = pd;
                        if (scop == 102)
                        {
                            legion = atk.legion;
                        }
                    }
                    else
                    {
                        List<PartyData> pd = new List<PartyData>();
                        pd.Add(defpd);
                        oplst = pd;
                    }
                    List<DivisionData> wkatkdef = FunctionDataSet.Instance.battleCalcF.ProcASDTarget(oplst, tardiv, asd.datas.count);
                    var changedIdx =  FunctionDataSet.Instance.battleCalcF.CheckTargetChange(oplst, DataSetDef.NONINDEX, legion, out sc024Val, out sc023tmpidx);
                    if (sc023tmpidx > 0)
                    {
                        atk.work.com.def2 =  changedIdx < DataSetDef.PARTYDATA_BATTLEMEMBER ? oplst[0].division[changedIdx] : oplst[1].division[changedIdx-DataSetDef.PARTYDATA_BATTLEMEMBER];
                        for (int j=0; j < wkatkdef.Count; j++)
                        {
                            wkatkdef[j] = atk.work.com.def2;
                        }
                    }
                    atk.work.com.def3 = wkatkdef;
                    tarpar.Clear();
                    tardiv.Clear();
                    tardiv.AddRange(wkatkdef);
                }
            }
            // True only when the single-enemy change check redirected the target; a redirect
            // during a random draw does not set it.
            return sc023Target;
        }

        /// <summary>
        /// 無作為に攻撃対象をselectする
        /// </summary>
        /// <param name="pdlst">Pdlst.</param>
        /// <param name="ddlst">Ddlst.</param>
        /// <returns>選んだ対象</returns>
        public List<DivisionData> ProcASDTarget(List<PartyData> pdlst, List<DivisionData> ddlst, int selectCount)
        {
            /*******************/
            /* 無作為select     */
            /*******************/
            Debug.Log("ProcASDTarget()    selectCount = " + selectCount);
            // The pool is each party's battle members from GetBattleMember (called with true,
            // false) plus ddlst, with dead units dropped afterwards. A unit present in both
            // sources appears twice.
            List<DivisionData> wkddlst = new List<DivisionData>();
            List<DivisionData> wkselectdiv = null;
            if (pdlst != null && pdlst.Count > 0)
            {
                for (int i=0; i < pdlst.Count; i++)
                {
                    List<DivisionData> dv = GetBattleMember(pdlst[i], true, false);
                    wkddlst.AddRange(dv);
                }
            }
            if (ddlst != null && ddlst.Count > 0)
            {
                wkddlst.AddRange(ddlst);
            }
            wkddlst = wkddlst.FindAll(a => !a.DEATH);

            Debug.Log("無作為にselect  " + string.Join(", ", wkddlst.Select((value, index) => 
                string.Format("[{0}({1})]{2}(Death={3}/hp={4})", index, value.unique, value.legion, value.DEATH, value.hp.now)).ToArray()));
            // An empty pool returns null rather than an empty list, and a selectCount of 0 or less
            // yields an empty list.
            if (wkddlst.Count > 0)
            {
                wkselectdiv = new List<DivisionData>();
                for (int j=0; j < selectCount; j++)
                {
                    // With int arguments Range excludes the upper bound, so rnd is always a valid
                    // index. Picks are made with replacement, so one unit can be chosen several
                    // times.
                    var rnd = UnityEngine.Random.Range(0, wkddlst.Count);
                    wkselectdiv.Add(wkddlst[rnd]);
                    Debug.Log("rnd = " + rnd + "    wkddlst[" + rnd + "] = " + wkddlst[rnd].unique + "    dd[" + j + "] = " + wkselectdiv[j].unique);
                }
            }
            return wkselectdiv;
    	}

        private bool CheckDeathProc(string skillId)
        {
            // Returns false only for SB002 and SF001, which lets those skills keep dead units as
            // targets.
            List<String> skllst = new List<String>() { "SB002", "SF001" };
            return !skllst.Contains(skillId);
        }

        private List<DivisionData>  GetTargetDivision(PartyData pd, int cnt, bool checkDeath, params int[] startLegion)
        {
            List<DivisionData> ret = new List<DivisionData> ();
            for (int i = 0; i < cnt; i++)
            {
                // Visits slots 0 to cnt-1 in order, and pd.division must have at least cnt
                // entries. Slots listed in startLegion are excluded, and with no values passed,
                // nothing is excluded.
                if (startLegion.Contains(i) || pd.division [i] == null || (checkDeath && pd.division [i].DEATH))
                    continue;
                ret.Add (pd.division [i]);
            }
            return ret;
        }

    	/// <summary>
    	/// 攻撃対象を設定する
    	/// </summary>
        public void SetAttackTarget(List<PartyData> pd, out List<DivisionData> tardiv, bool checkDeath = true)
        {
            // Always returns a new list: empty for a null pd, otherwise each party's non-null
            // slots, minus dead ones when checkDeath is set, concatenated in list order.
            tardiv = new List<DivisionData>();
            if (pd != null)
            {
                for (int i=0; i < pd.Count; i++)
                {
                    tardiv.AddRange(GetTargetDivision(pd[i], DataSetDef.PARTYDATA_BATTLEMEMBER, checkDeath));
                }
            }
        }
        
        /// <summary>
        /// HP割合が最小の部隊を取得
        /// </summary>
        /// <param name="pd">Pd.</param>
        public int GetMinHPDivision(PartyData pd, bool checkDeath = true)
        {
            // NONINDEX is returned when no battle member qualifies; otherwise the result is a
            // legion number, not a list position.
            int minLegion = DataSetDef.NONINDEX;
            int minper  = int.MaxValue;
            List<DivisionData> wkdv = GetBattleMember(pd, checkDeath, false);  // PartyDataから有効なBattleMemberを取得
            for (int i = 0; i < wkdv.Count; i++)
            {
                // Strict less-than keeps the first member on ties. The int cast drops any
                // fraction, so ratios of 12.9 and 12.1 count as equal.
                if ((int)wkdv[i].hp.PER < minper)
                {
                    minper = (int)wkdv[i].hp.PER;
                    minLegion = wkdv[i].legion;
                }
            }
            return minLegion;
        }
        public int GetMinMPDivision(int myLegion, PartyData pd, bool checkDeath = true)
        {
            // Same selection as GetMinHPDivision, using mp.PER instead of hp.PER; ties again go to
            // the earliest member, and NONINDEX means none qualified.
            int minLegion = DataSetDef.NONINDEX;
            int minper  = int.MaxValue;
            List<DivisionData> wkdv = GetBattleMember(pd, checkDeath, false);  // PartyDataから有効なBattleMemberを取得
            for (int i = 0; i < wkdv.Count; i++)
            {
                if ((int)wkdv[i].mp.PER < minper)
                {
                    minper = (int)wkdv[i].mp.PER;
                    minLegion = wkdv[i].legion;
                }
            }
            return minLegion;
        }
    	#endregion
    }
}
