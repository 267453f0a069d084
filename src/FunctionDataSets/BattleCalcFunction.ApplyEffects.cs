/*
 * Applies every effect of an active skill during battle. BTLSetEffectAll checks the SE004 lock,
 * prunes the assault chain and charges MP. It then walks the effect slots in the order held in
 * effectProcIndex. For each pending slot it resolves targets with GetTarget, stores them with
 * SetDefData, and dispatches on the two-letter id prefix (SA, SB, SC, SE, SF) to BTLSetEffect,
 * execCalac and the private helpers below. Afterwards it records the skill in runActiveSkill,
 * splits gauge gain between attacking and defending parties, refreshes statuses when buff or
 * debuff effects have run, and resets use counts; ProcAddDamage separately scales damage by SC019
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FunctionDataSets
{
    public partial class BattleCalcFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Returns true when the effect pass ran and false when the SE004 lock blocked it; both
        /// paths end with SetCountUseCountIndexAll on the player party.
        /// </summary>
        public bool BTLSetEffectAll(BTLInitiative ini)
        {
            var deflst = new List<DataSet.DivisionData>();
            var pdlst = new List<DataSet.PartyData>();
            var atk = ini.atk;
            // Called before effectProc and effectProcIndex are read below, so the loop walks slots
            // in the order this call leaves in effectProcIndex.
            atk.units[0].work.com.SetEffectProcIndex();
            var asd = ini.asd;
            SkillConfig.SkillBase sb = null;
            // procEffectList is a per-slot done flag: 0 means pending, and it is set to 1 once a
            // slot's switch has run, so a slot is never applied twice.
            var procEffectList = atk.units[0].work.com.effectProc;
            var procIndexList = atk.units[0].work.com.effectProcIndex;
            // Effects proceed when CheckSE004 reports no lock, or when the skill costs no MP at
            // all; a zero-MP skill ignores the lock.
            var lockSE004 = _funcDS.skillsControlF.CheckSE004(atk.work.com.pdatk, atk);
            if (!lockSE004 || asd.mp == 0)
            {
                // Chain pruning happens at most once while flgAssaultchainExec is false, and only
                // for an attacker with dominion 0 whose legion is in the chain.
                if (!flgAssaultchainExec && assaultChainList != null && assaultChainList.Count > 0 && atk.dominion == 0)
                {
                    var partyPlayer = _user.partys.player;
                    if (assaultChainList.Contains(atk.legion))
                    {
                        var ccnt = 0;
                        foreach (DataSet.DivisionData dd in partyPlayer.division)
                        {
                            // Only valid division slots are counted, and counting stops after
                            // PARTYDATA_BATTLEMEMBER of them; FindIndex removes only the first
                            // matching legion of a dead division.
                            if (dd == null || dd.index <= DataSetDef.NONINDEX) { continue; }
                            var chainIdx = assaultChainList.FindIndex(a => a == dd.legion);
                            if (chainIdx > -1 && dd.DEATH) { assaultChainList.RemoveAt(chainIdx); }
                            if (++ccnt >= DataSetDef.PARTYDATA_BATTLEMEMBER) { break; }
                        }
                        flgAssaultchainExec = true;
                        // The leader is the division whose legion matches order[ORDER_LEADER]; if
                        // none matches, the chain is cancelled even when enough members remain.
                        var dleader = partyPlayer.division.Find(a => a != null && a.index > DataSetDef.NONINDEX && a.legion == partyPlayer.order[DataSetDef.ORDER_LEADER]);
                        // Example: a chain of 4 legions with 2 dead divisions drops to 2 entries,
                        // which is below 3, so the flag is cleared and both lists are emptied;
                        // assaultChainMember is created first if it was null.
                        if (assaultChainList.Count < 3 || dleader == null)
                        {
                            flgAssaultchain = false;
                            assaultChainMember = assaultChainMember ?? new List<int>();
                            assaultChainMember.Clear();
                            assaultChainList.Clear();
                        }
                    }
                }
                // MP is charged before any target is resolved, so it is paid even if no effect
                // finds a target.
                CalcCostMp(asd, atk.work.com.pdatk, atk);
                // sc024Val is shared across all slots by ref, and isShootingStar ends the slot
                // loop after the slot that set it.
                var sc024Val = 0;
                var orderRecastList = ini.recastList;
                var isShootingStar = false;
                // The SC024 value is only taken when no def2 override is set. GetTarget can still
                // change it by ref, and a positive value is stored on the first defData entry of
                // each effect.
                if (ini.atk.units[0].work.com.def2 == null)
                {
                    sc024Val = CheckProcSC023024(ini);
                }
                // Runs once before the slot loop, independent of the def2 override.
                CheckProcAC008(ini);
                // Both index lists live across all slots, so BTLCheckYM accumulates into them for
                // every YM effect of this skill.
                var parIndex = new List<int>();
                var divIndex = new List<int>();
                for (var i = 0; i < DataSetDef.ACTIVESKILLDATASET_EFFECT; i++)
                {
                    // Skips slots whose index is NONINDEX or below and slots already marked done
                    // in procEffectList.
                    if (procIndexList[i] > DataSetDef.NONINDEX && procEffectList[procIndexList[i]] == 0)
                    {
                        // deflst and pdlst are refilled by ref for this slot; the defending
                        // division is the def2 override when set, otherwise ini.def.
                        FunctionDataSet.Instance.battleCalcF.GetTarget(ini.atk, atk.units[0].work.com.pdatk, ini.atkdef, ini.atk.units[0].work.com.def2 != null ? ini.atk.units[0].work.com.def2 : ini.def, atk.units[0].work.com.pddef, asd, procIndexList[i], false, ref deflst, ref pdlst, ref sc024Val);
                        // With no targets the slot is skipped without being marked done, so
                        // procEffectList keeps 0 for it.
                        if ((deflst == null || deflst.Count == 0) && (pdlst == null || pdlst.Count == 0)) { continue; }
						// Stored before dispatch because the AddExecId calls below index defData
						// with the same j used for deflst or pdlst.
						atk.units[0].work.com.SetDefData(procIndexList[i], deflst, pdlst);
						if (sc024Val > 0) { atk.units[0].work.com.defDataList[procIndexList[i]].defData[0].sc024Val = sc024Val; }
						var setskill = asd.datas.effect[procIndexList[i]];
                        // An empty id leaves the slot unmarked, although its defData was already
                        // stored.
                        if (setskill.id.IsEmpty()) { continue; }
                        // The first two characters of the id pick the effect family in the switch
                        // below.
                        var type = setskill.id.Substring(0, 2);
						atk.units[0].work.com.DebugLogDivPar(procIndexList[i]);
						var ym = CheckBTLCheckYM(setskill.id);
                        if (ym > 0) { BTLCheckYM(atk.units[0].work.com , procIndexList[i], ym, ref parIndex, ref divIndex); }
						var defList = atk.units[0].work.com.defDataList[procIndexList[i]].defData;
						// A plain break inside any case still reaches the done-flag assignment
						// after the switch.
						switch (type)
                        {
                            // スキル発動SA
                            case "SA":
                                // SA applies once over the whole target lists, using the
                                // attacker's own skills as the container.
                                sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, null, deflst, pdlst, atk.units[0].work.com.skills, ini.asdLevel);
                                if (sb == null) { break; }
                                sb.execCalac();
                                // SA001, SA023 and SA024 do not call AddExecIdAll; every other SA
                                // id records its exec id on all targets of the slot.
                                switch (setskill.id)
                                {
                                    // flgSA001 later restricts SE effects to targets found in
                                    // parSA001 or divSA001.
                                    case "SA001": atk.units[0].work.com.flgSA001 = true; break;
                                    case "SA023": AddSkillCount(ini.atk); break;
                                    // Shooting star is set when CalcSA024[0] is positive on either
                                    // the attacking party's work or the unit's work.
                                    case "SA024": if (ini.atk.units[0].work.com.pdatk.work.CalcSA024[0] > 0 || atk.units[0].work.CalcSA024[0] > 0) { isShootingStar = true; } break;
                                    default: AddExecIdAll(atk.units[0].work.com.defDataList[procIndexList[i]], setskill.id); break;
                                }
                                break;
                            // 更新遅延発動SB
                            case "SB":
                                sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, null, deflst, pdlst, atk.units[0].work.com.skills, ini.asdLevel);
                                if (sb != null)
                                {
                                    // Both flags only ever turn on here; an SB with another id
                                    // keeps the earlier value. SB002 sets both flags.
                                    atk.units[0].work.com.flgSB001003 = sb.id == DataSetDef.STR_SKILLSB001 || sb.id == DataSetDef.STR_SKILLSB002 || sb.id == DataSetDef.STR_SKILLSB003 ? true : atk.units[0].work.com.flgSB001003;
                                    atk.units[0].work.com.flgSB002 = sb.id == DataSetDef.STR_SKILLSB002 ? true : atk.units[0].work.com.flgSB002;
                                    sb.execCalac();
                                    AddExecIdAll(atk.units[0].work.com.defDataList[procIndexList[i]], setskill.id);
                                }
                                break;
                            // 変動値影響発動SC
                            case "SC":
                                // Party targets take priority: when pdlst has entries, deflst is
                                // not used for this SC slot.
                                if (pdlst != null && pdlst.Count > 0)
                                {
                                    for (var j = 0; j < pdlst.Count; j++)
                                    {
                                        if (pdlst[j] == null) { continue; }
                                        // One skill object is built per target party, stored in
                                        // that party's own skills.
                                        sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, null, null, new List<DataSet.PartyData>() { pdlst[j] }, pdlst[j].skills, ini.asdLevel);
                                        if (sb == null) { continue; }
                                        SetSkillBaseCount(sb, setskill.accuracy);                          //残り""表示
                                        // SC003, SC004 and SC016 are set and counted but execCalac
                                        // is not run for them.
                                        if (sb.id != DataSetDef.STR_SKILLSC003 && sb.id != DataSetDef.STR_SKILLSC004 && sb.id != DataSetDef.STR_SKILLSC016) { sb.execCalac(); }
                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                        switch (sb.id)
                                        {
                                            // The target counts as the player side when its
                                            // EnemyPartyData is null.
                                            case DataSetDef.STR_SKILLSC022: ProcSkillSC022(atk, pdlst[j].EnemyPartyData == null ? true : false, procIndexList[i], j, sb.power, orderRecastList); break;
                                            case DataSetDef.STR_SKILLSC023: 
                                            case DataSetDef.STR_SKILLSC024: ProcSkillSC023024(sb, pdlst[j].skills.skills, pdlst[j].work); break;
                                            case DataSetDef.STR_SKILLSC034:
                                            case DataSetDef.STR_SKILLSC035: ProcSkillSC034035(sb, pdlst[j].skills.skills, pdlst[j].work);break;
                                            default: break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Division targets with an index at or below NONINDEX are
                                    // skipped; dead ones are skipped unless Check_SB002 allows the
                                    // skill.
                                    for (var j = 0; j < deflst.Count; j++)
                                    {
                                        if (deflst[j].index <= DataSetDef.NONINDEX) { continue; }
                                        if (!deflst[j].DEATH || Check_SB002(asd))
                                        {
                                            sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, new List<DataSet.UnitData>() { deflst[j].units[0] }, new List<DataSet.DivisionData>() { deflst[j] }, null, deflst[j].units[0].skills, ini.asdLevel);
                                            if (sb == null) { continue; }
                                            SetSkillBaseCount(sb, setskill.accuracy);                          //残り""表示
                                            if (sb.id != DataSetDef.STR_SKILLSC003 && sb.id != DataSetDef.STR_SKILLSC004 && sb.id != DataSetDef.STR_SKILLSC016) { sb.execCalac(); }
                                            AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                            switch (sb.id)
                                            {
                                                case DataSetDef.STR_SKILLSC023:
                                                case DataSetDef.STR_SKILLSC024: ProcSkillSC023024(sb, deflst[j].units[0].skills.skills, deflst[j].units[0].work); break;
                                                // SC030 is listed so that it takes no further step.
                                                case DataSetDef.STR_SKILLSC030: break;
                                                case DataSetDef.STR_SKILLSC034:
                                                case DataSetDef.STR_SKILLSC035: ProcSkillSC034035(sb, deflst[j].units[0].skills.skills, deflst[j].units[0].work);break;
                                                default: break;
                                            }
                                        }
                                    }
                                }
                                break;
                            // 状態異常SE
                            case "SE":
                                if (pdlst != null && pdlst.Count > 0)
                                {
                                    for (var j = 0; j < pdlst.Count; j++)
                                    {
                                        if (pdlst[j] == null) { continue; }
                                        // Under SA001, an SE whose skill class type is above
                                        // Invalid reaches only parties whose unique is in
                                        // parSA001.
                                        if (atk.work.com.flgSA001)
                                        {
                                            var setsklcls = _user.skillList.getClassFindId(setskill.id);
                                            if (setsklcls.type > DataSetDef.ENUM_SKILLTYPE.Invalid && atk.work.com.parSA001.Find(a => a.index > DataSetDef.NONINDEX && a.unique == pdlst[j].unique) == null) { continue; }
                                        }
                                        sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, null, null, new List<DataSet.PartyData>() { pdlst[j] }, pdlst[j].skills, ini.asdLevel);
                                        if (sb == null) { continue; }
                                        SetSkillBaseCount(sb, setskill.accuracy);                          //残り""表示
                                        sb.execCalac();
                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                    }
                                }
                                else
                                {
                                    for (var j = 0; j < deflst.Count; j++)
                                    {
                                        if (deflst[j].index <= DataSetDef.NONINDEX) { continue; }
                                        if (!deflst[j].DEATH || Check_SB002(asd))
                                        {
                                            if (atk.work.com.flgSA001)
                                            {
                                                var setsklcls = _user.skillList.getClassFindId(setskill.id);
                                                if (setsklcls.type > DataSetDef.ENUM_SKILLTYPE.Invalid && atk.work.com.divSA001.Find(a => a.index > DataSetDef.NONINDEX && a.unique == deflst[j].unique) == null) { continue; }
                                            }
                                            // Each division target must pass CheckAntiRegistry for
                                            // this slot and position j before any SE is applied.
                                            if (FunctionDataSet.Instance.battleCalcF.CheckAntiRegistry(ini, procIndexList[i], j))
                                            {
                                                switch (setskill.id)
                                                {
                                                    case DataSetDef.STR_SKILLSE010:
                                                        // CheckSE011012 returning true means the target
                                                        // resisted, so SE010 is applied only when it returns
                                                        // false; the resist value is element 1 of the effect
                                                        // power at the skill level.
                                                        if (!CheckSE011012(atk, deflst[j], asd.datas.effect[procIndexList[i]].GetPower(asd.level)[1]))
                                                        {
                                                            sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, new List<DataSet.UnitData>() { deflst[j].units[0] }, new List<DataSet.DivisionData>() { deflst[j] }, null, deflst[j].units[0].skills, ini.asdLevel);
                                                            // The count is set directly from setskill.power
                                                            // through SetCount, not through SetSkillBaseCount.
                                                            if (sb != null) { sb.SetCount(setskill.power, null, true); AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id); }
                                                        }
                                                        break;
                                                    case DataSetDef.STR_SKILLSE011:
                                                        if (!CheckSE011012(atk, deflst[j], asd.datas.effect[procIndexList[i]].GetPower(asd.level)[1]))
                                                        {
                                                            // SE011 creates no skill object; it only sets
                                                            // switchSE010011 to 2 on the target unit.
                                                            deflst[j].units[0].work.switchSE010011 = 2;
                                                            AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                                        }
                                                        break;
                                                    case DataSetDef.STR_SKILLSE020:
                                                        // SE020 is added through AddSE020 with the effect
                                                        // power and accuracy.
                                                        FunctionDataSet.Instance.battleCalcF.AddSE020(null, deflst[j], setskill.power, setskill.accuracy);
                                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                                        break;
                                                    case DataSetDef.STR_SKILLSE034:
                                                        // SE034 removes SC skills from the target, passing
                                                        // accuracy and the UNDEL_SKILL_SC set to DelSkillSC.
                                                        FunctionDataSet.Instance.battleCalcF.DelSkillSC(deflst[j].units[0].skills, setskill.accuracy, ExtraConstants.UNDEL_SKILL_SC);
                                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                                        break;
                                                    default:
                                                        sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, new List<DataSet.UnitData>() { deflst[j].units[0] }, new List<DataSet.DivisionData>() { deflst[j] }, null, deflst[j].units[0].skills, ini.asdLevel);
                                                        if (sb != null)
                                                        {
                                                            SetSkillBaseCount(sb, setskill.accuracy);                          //残り""表示
                                                            // SE001 and SE003 are set and counted but execCalac
                                                            // is not run for them.
                                                            if (sb.id != DataSetDef.STR_SKILLSE001 && sb.id != DataSetDef.STR_SKILLSE003) { sb.execCalac(); }
                                                            AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            // 回復・消去・攻撃SF
                            case "SF":
                                if (pdlst != null && pdlst.Count > 0)
                                {
                                    for (var j = 0; j < pdlst.Count; j++)
                                    {
                                        if (pdlst[j] == null) { continue; }
                                        sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, null, null, new List<DataSet.PartyData>() { pdlst[j] }, pdlst[j].skills, ini.asdLevel);
                                        if (sb == null) { continue; }
                                        SetSkillBaseCount(sb, setskill.accuracy);                          //残り""表示
                                        sb.execCalac();
                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                    }
                                }
                                else
                                {
                                    // Unlike the SC and SE division paths, this loop has no index
                                    // or death check and does not call SetSkillBaseCount.
                                    for (var j = 0; j < deflst.Count; j++)
                                    {
                                        sb = atk.units[0].work.com.BTLSetEffect(asd, procIndexList[i], atk.units[0], atk, new List<DataSet.UnitData>() { deflst[j].units[0] }, new List<DataSet.DivisionData>() { deflst[j] }, null, deflst[j].units[0].skills, ini.asdLevel);
                                        if (sb == null) { continue; }
                                        sb.execCalac();
                                        AddExecId(atk.units[0].work.com.defDataList[procIndexList[i]].defData[j], setskill.id);
                                    }
                                }
                                break;
                        }
                        // Reached after every case, including an SA whose BTLSetEffect returned
                        // null.
                        procEffectList[procIndexList[i]] = 1;
                    }
                    // Checked after each slot, so the SA024 slot itself is marked done and every
                    // later slot stays pending.
                    if (isShootingStar) { break; }
                }
                // The list is created on first use; the entry added next is read by
                // CheckRefreshStatus.
                if (CoreSystem.CoreExtensions.IsNull(runActiveSkill)) { InitRunActiveSkill(); }
                runActiveSkill.Add(new RunActiveSkill(asd, atk, 0, 0));
                CheckSubUseCountYobouMuteki(atk, asd);
                // CalcAddGauge returns three values; element 0 goes to the attacker and element 2
                // to the defender, while element 1 is routed below.
                atk.work.com.addGauge = _funcDS.partyDataF.CalcAddGauge(atk.work.com.pdatk, atk, asd, atk.units[0].work.com.hits, atk.units[0].work.com.hitMembers);
                var addGauge = DataSetDef.SetInitialize<int>(2, 0);
                addGauge[0] = atk.work.com.addGauge[0];
                addGauge[1] = atk.work.com.addGauge[2];
                // Example with gauge values {10, 5, 3}: an attack on enemies gives 10 and 8; a
                // friendly attack gives 15 and 3; a non-attack skill with a friendly first target
                // gives 15 and 0; any other non-attack skill gives 10 and 3.
                if (asd.datas.type == (int)DataSetDef.ENUM_ACTIVESKILLTYPE.Attack || asd.datas.type == (int)DataSetDef.ENUM_ACTIVESKILLTYPE.None)
                {
                    // Only the first entry of the first effect slot decides; when defData is
                    // missing or empty, the amount goes to the attacker.
                    if (atk.work.com.defDataList != null && atk.work.com.defDataList.Count > 0 && atk.work.com.defDataList[0].defData != null && atk.work.com.defDataList[0].defData.Count > 0 && !atk.work.com.defDataList[0].defData[0].friendlyAttack) { addGauge[1] += atk.work.com.addGauge[1]; }
                    else { addGauge[0] += atk.work.com.addGauge[1]; }
                }
                else if (atk.work.com.defDataList != null && atk.work.com.defDataList.Count > 0 && atk.work.com.defDataList[0].defData != null && atk.work.com.defDataList[0].defData.Count > 0 && atk.work.com.defDataList[0].defData[0].friendlyAttack)
                {
                    // For non-attack skills aimed at friends, the defender side gets nothing at
                    // all, including element 2.
                    addGauge[0] += atk.work.com.addGauge[1]; addGauge[1] = 0;
                }
                //CalcAddGaugeを参照
                atk.work.com.atkGaugeScale = atk.work.com.pdatk.CalcGauge(addGauge[0]);
                atk.work.com.defGaugeScale = atk.work.com.pddef.CalcGauge(addGauge[1]);
                //攻撃バフ・防御デバフ更新
                CheckRefreshStatus(ini);
                SetCountUseCountIndexAll(_user.partys.player);
                return true;
            }
            SetCountUseCountIndexAll(_user.partys.player);
            return false;
        }
        //スキル発動での攻撃バフ・防御デバフ更新
        private void CheckRefreshStatus(BTLInitiative ini)
        {
            //スキル発動ターン中に攻撃一部アップSE017が発動していた場合は
            if (ini.atk.units[0].work.com.pdatk != null)
            {
                // Six SC and six SE buff and debuff ids whose presence triggers a status
                // recalculation.
                var chkId = new List<string>() { DataSetDef.STR_SKILLSC036, DataSetDef.STR_SKILLSC037, DataSetDef.STR_SKILLSC038, DataSetDef.STR_SKILLSC039, DataSetDef.STR_SKILLSC040, DataSetDef.STR_SKILLSC041,
                                                 DataSetDef.STR_SKILLSE012, DataSetDef.STR_SKILLSE013, DataSetDef.STR_SKILLSE014, DataSetDef.STR_SKILLSE015, DataSetDef.STR_SKILLSE016, DataSetDef.STR_SKILLSE017 };
                // Any entry in runActiveSkill counts, not only the entry just added; when one
                // matches, both the attacking and defending parties are recalculated.
                if (runActiveSkill.Find(a => a.asd.datas.effect.Find(b => chkId.Contains(b.id)) != null) != null)
                {
                    _funcDS.calcStatusF.CalcPartyStatus(new List<DataSet.PartyData>() { ini.atk.units[0].work.com.pdatk, ini.atk.units[0].work.com.pddef }, true, false, false, true);
                }
            }
        }

        //前処理＆状態を付与（命中×展開・牽制）
        private bool CheckSE011012(DataSet.DivisionData atk, DataSet.DivisionData def, int pow)
        {
            // Sums the four AD008 values of the defender and subtracts the effect power. Example:
            // a sum of 300 and pow 100 give 200, so the effect is resisted when Rand1000() returns
            // less than 200; a difference of 0 or below never resists.
            var buffAD008 = DataSetDef.SetInitialize<int>(4, 0);
            GetValueSkillAD008(null, def, buffAD008);
            var skldef = buffAD008.Sum() - pow;
            return skldef > 0 && DataSetDef.Rand1000() < skldef;
        }

        //バトルアクティブ終了チェック
        private void SetSkillBaseCount(SkillConfig.SkillBase sb, int accuracy)
        {
            // Only SetCountProc is called; the accuracy argument is not read.
            sb.SetCountProc();
        }

        //Buff/Debuの値の最大値
        private void AddSkillCount(DataSet.DivisionData atk)
        {
            // SC016 and SC029 are not in this list, so SA023 does not extend them.
            var baffdebuf = new List<string>() { DataSetDef.STR_SKILLSC001,DataSetDef.STR_SKILLSC002,DataSetDef.STR_SKILLSC003,DataSetDef.STR_SKILLSC004,DataSetDef.STR_SKILLSC005,DataSetDef.STR_SKILLSC006,DataSetDef.STR_SKILLSC007,DataSetDef.STR_SKILLSC008,DataSetDef.STR_SKILLSC009,DataSetDef.STR_SKILLSC010,
                                                DataSetDef.STR_SKILLSC011,DataSetDef.STR_SKILLSC012,DataSetDef.STR_SKILLSC013,DataSetDef.STR_SKILLSC014,DataSetDef.STR_SKILLSC015,DataSetDef.STR_SKILLSC017,DataSetDef.STR_SKILLSC018,DataSetDef.STR_SKILLSC019,DataSetDef.STR_SKILLSC020,DataSetDef.STR_SKILLSC021,
                                                DataSetDef.STR_SKILLSC022,DataSetDef.STR_SKILLSC023,DataSetDef.STR_SKILLSC024,DataSetDef.STR_SKILLSC025,DataSetDef.STR_SKILLSC026,DataSetDef.STR_SKILLSC027,DataSetDef.STR_SKILLSC028,DataSetDef.STR_SKILLSC030,DataSetDef.STR_SKILLSC031,DataSetDef.STR_SKILLSC032,
                                                DataSetDef.STR_SKILLSC033,DataSetDef.STR_SKILLSC034,DataSetDef.STR_SKILLSC035,DataSetDef.STR_SKILLSC036,DataSetDef.STR_SKILLSC037,DataSetDef.STR_SKILLSC038,DataSetDef.STR_SKILLSC039,DataSetDef.STR_SKILLSC040,DataSetDef.STR_SKILLSC041,DataSetDef.STR_SKILLSC042,
                                                DataSetDef.STR_SKILLSC043,DataSetDef.STR_SKILLSC044,DataSetDef.STR_SKILLSC045,DataSetDef.STR_SKILLSC046,DataSetDef.STR_SKILLSC047,DataSetDef.STR_SKILLSC048,DataSetDef.STR_SKILLSC049,DataSetDef.STR_SKILLSC050,DataSetDef.STR_SKILLSC051,DataSetDef.STR_SKILLSC052,
                                                DataSetDef.STR_SKILLSC053,DataSetDef.STR_SKILLSC054,DataSetDef.STR_SKILLSC055,DataSetDef.STR_SKILLSC056,DataSetDef.STR_SKILLSC057,DataSetDef.STR_SKILLSC058,DataSetDef.STR_SKILLSC059,DataSetDef.STR_SKILLSC060,DataSetDef.STR_SKILLSC061 };
            // Only skills currently active on the attacker's first unit with one of these ids are
            // extended.
            var sklBase = atk.units[0].skills.skills.GetSkillIdActive(baffdebuf.ToArray());
            // Each count grows by CalcSA023[0]; a result above MAXCOUNT is set to MAXCOUNT, and
            // nothing puts a floor on a lower result.
            for (var i = 0; i < sklBase.Count; i++) { sklBase[i].count += atk.units[0].work.CalcSA023[0]; sklBase[i].count = sklBase[i].count <= SkillConfig.SkillBase.MAXCOUNT ? sklBase[i].count : SkillConfig.SkillBase.MAXCOUNT; }
        }

        /// <summary>
        /// Adds SC022 power to the recast entry for the target's side and location.
        /// </summary>
        private void ProcSkillSC022(DataSet.DivisionData atk, bool flgPlayer, int effectIndex, int defDataIndex, int power, List<int> recastLst)
        {
            // The gauge kind starts from the Player or Enemy base, and the target unit's location
            // is added when it is above NONINDEX. Example: location 2 on the player side writes to
            // index (Player + 2) * 2.
            var kind = !flgPlayer ? (int)DataSetDef.ENUM_ORDERGAUGEKIND.Enemy : (int)DataSetDef.ENUM_ORDERGAUGEKIND.Player;
            kind += atk.units[0].work.com.defDataList[effectIndex].defData[defDataIndex].def.units[0].location <= DataSetDef.NONINDEX ? 0 : atk.units[0].work.com.defDataList[effectIndex].defData[defDataIndex].def.units[0].location;
            recastLst[kind * 2] += power;
        }

        //ぬえ☆特殊変動解除削除
        private void ProcSkillSC023024(SkillConfig.SkillBase sb, SkillConfig.SkillsControl sc, DataSet.BattleSkillWork work)
        {
            // Fires when SC024 is applied, or when SC023 is applied while SC024 is already
            // present; it then removes SC023 and resets CalcSC023 with SetList2Val in assignment
            // mode.
            if (sb.id == DataSetDef.STR_SKILLSC024 || (sb.id == DataSetDef.STR_SKILLSC023 && _funcDS.skillsControlF.CheckSkillId(sc, true, true, DataSetDef.STR_SKILLSC024).Count > 0))
            {
                sc.Del(DataSetDef.STR_SKILLSC023);
                DataSetDef.SetList2Val(work.CalcSC023, 2, 0, DataSetDef.ENUM_SETPOWVAL.代入, 0);
            }
        }

        /// <summary>
        /// Keeps at most one skill of the STR_SKILLLEGION group on the target.
        /// </summary>
        private void ProcSkillSC034035(SkillConfig.SkillBase sb, SkillConfig.SkillsControl sc, DataSet.BattleSkillWork work)
        {
            var skills = DataSetDef.ListCopy(DataSetDef.STR_SKILLLEGION);
            // Ids outside the group leave sc untouched; otherwise every other id of the group is
            // deleted, leaving the one just applied.
            if (skills.Contains(sb.id))
            {
                skills.Remove(sb.id);
                sc.Del(skills.ToArray());
            }
        }

        /// <summary>
        /// Sums SC019 values as [0] + [1] - [2] + [3] in thousandths and scales dam by that sum.
        /// </summary>
        public int ProcAddDamage(DataSet.PartyData pdatk, DataSet.DivisionData atk, int dam)
        {
            var calSC019 = DataSetDef.SetInitialize<int>((int)DataSetDefine.BattleParam.AddPowerType.MAX, 0);
            GetValueAddPowerSC019(pdatk, atk, calSC019);
            // Example: dam 2000 with values 100, 50, 30 and 0 gives 120, so the result is 2000 *
            // 120 / 1000 = 240; integer division truncates.
            return dam * (calSC019[0] + calSC019[1] - calSC019[2] + calSC019[3]) / 1000;
        }
    }
}
