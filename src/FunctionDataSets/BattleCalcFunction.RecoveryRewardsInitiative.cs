/*
 * Works out, for each target of a battle command, how much it recovers, whether a status effect
 * lands and whether a MUTEKI or BOUGO negation blocks the hit. After the fight it works out drops,
 * experience, gold, resources and proficiency, and it builds and orders the initiative queue. The
 * per-target steps read and write the entry at com.defDataList[effIndex].defData[defIndex], so
 * AddInitiative must first store the attacker's BTLCommand on its first unit. CalcDropRate
 * replaces pdatk.work.com and fills the base experience, gold and resource totals. CalcBTLExp,
 * CalcBTLGold and CalcBTLResource then scale those totals in thousandths by difficulty and buff
 * sums. GetInitiative scores, indexes and sorts the entries that AddInitiative queued, and
 * ClearInitiative empties them along with the chain state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CoreSystem;
using SkillConfig;
using DataSet;

namespace FunctionDataSets
{
    public partial class BattleCalcFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Builds one adjustment per attribute slot, but only when dam is positive; otherwise the
        /// list is returned as the constructor made it. Each handled slot adds a party-level CalcSE
        /// value to a division-level or first-unit-level one, then subtracts a reduction taken from
        /// the defender's attribute value for that slot.
        /// </summary>
        public DataSet.BattleSkillWork.AttributeDamageList ExtraDamageSE(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex, int dam)
        {
            DataSet.DivisionData defDiv = com.defDataList[effIndex].defData[defIndex].def;
            DataSet.PartyData pddef = com.pddef;
            DataSet.BattleSkillWork.AttributeDamageList ret = new DataSet.BattleSkillWork.AttributeDamageList();

            // attribute is not reset between iterations, so any slot past case 5 reuses the value
            // from the previous pass in the reduction below.
            int attribute = 0;
            if (dam > 0)
            {
                for (int i = 0; i < DataSetDef.STR_ATTRIBUTE.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            ret.val[i] = pddef.work.CalcSE028[0] + defDiv.units[0].work.CalcSE028[0]; attribute = defDiv.attribute[0]; break;
                        case 1:
                            ret.val[i] = pddef.work.CalcSE029[0] + defDiv.work.CalcSE029[0]; attribute = defDiv.attribute[1]; break;
                        case 2:
                            ret.val[i] = pddef.work.CalcSE030[0] + defDiv.units[0].work.CalcSE030[0]; attribute = defDiv.attribute[2]; break;
                        case 3:
                            ret.val[i] = pddef.work.CalcSE031[0] + defDiv.work.CalcSE031[0]; attribute = defDiv.attribute[3]; break;
                        case 4:
                            ret.val[i] = pddef.work.CalcSE032[0] + defDiv.units[0].work.CalcSE032[0]; attribute = defDiv.attribute[4]; break;
                        case 5:
                            ret.val[i] = pddef.work.CalcSE033[0] + defDiv.units[0].work.CalcSE033[0]; attribute = defDiv.attribute[5]; break;
                    }
                    // Clamping keeps the reduction between 0 and (MAX - MIN) / 100 at most.
                    attribute = Math.Min(ExtraConstants.MAX_ATTRIBUTE_REDUCTION, Math.Max(ExtraConstants.MIN_ATTRIBUTE_REDUCTION, attribute));
                    // Integer division means only whole hundreds count. An attribute 250 below the
                    // maximum subtracts 2, and one 99 below subtracts nothing.
                    ret.val[i] -= (ExtraConstants.MAX_ATTRIBUTE_REDUCTION - attribute) / 100;//属性による(吸収するのに最大、無効になるのに最低を設定)
                }
            }
            return ret;
        }
        /// <summary>
        /// 条件付き特技リセット
        /// </summary>
        /// <param name="com"></param>
        /// <param name="effIndex"></param>
        /// <param name="defIndex"></param>
        private void DelCondSkill(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
        {
            List<bool> condFlg = com.defDataList[effIndex].defData[defIndex].condFlg;
            // Skill release is tried only when this target took a critical hit.
            if (com.defDataList[effIndex].defData[defIndex].critical)
            {
                // Both the before and after SE011 flags must be set on this target, and a fresh
                // Rand1000 roll must come in under VAL_RELEASE_RATE_SC.
                if (com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE011_前SC011] && com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE011_後SC011] && DataSetDef.Rand1000() < ExtraConstants.VAL_RELEASE_RATE_SC)
                {
                    // Party-level overload: removes skills on the defending party and division at
                    // RATE_DELSKILL_250 for the given skill id pair.
                    _funcDS.skillsControlF.DelSkillsRate(com.pddef, com.defDataList[effIndex].defData[defIndex].def, DataSetDef.RATE_DELSKILL_250,
                        -1
                        , "AB002"/*"テーゼ"*/, "SC011"/*"ヴェーダ"*/);
                 }
                // The SE012 pair is checked on its own with a separate roll, so both releases can
                // happen on one critical.
                if (com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE012_前SC012] && com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE012_後SC012] && DataSetDef.Rand1000() < ExtraConstants.VAL_RELEASE_RATE_SC)
                {
                    // Unit-level overload: acts on the first unit's skill list and work data, not
                    // on the party.
                    _funcDS.skillsControlF.DelSkillsRate(com.defDataList[effIndex].defData[defIndex].def.units[0].skills.skills, DataSetDef.RATE_DELSKILL_250,
                    -1, com.defDataList[effIndex].defData[defIndex].def.units[0].work
                    ,"AB003"/*"アンティテーゼ"*/,"SC012"/*"ネメシス"*/);
                }
                //alldel
                CheckCondAll(com, effIndex, defIndex);
            }
        }
        /// <summary>
        /// 回復値の算出
        /// </summary>
        /// <param name="com"></param>
        /// <param name="effIndex"></param>
        /// <param name="defIndex"></param>
        /// <param name="flgMp"></param>
        /// <param name="flgTurnEnd"></param>
        /// <returns></returns>
        public int CalcRecovery(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex,
            bool flgMp, bool flgTurnEnd)
        {

            // val stays 0 whenever SE009 blocks HP recovery, in either branch below.
            int val = 0;

            DataSet.DivisionData atk = com.atk;
            DataSet.DivisionData def = com.defDataList[effIndex].defData[defIndex].def;
            DataSet.ActiveSkillData asd = com.asd;
            SkillConfig.SkillsControl skills = com.skills.skills;
            DataSet.PartyData pdatk = com.pdatk;
            DataSet.PartyData pddef = com.pddef;

            // valDamage below is this same buffer, and the SC003/SC004 getters and
            // LimitCorrectionVal work on it, so it must start clear for each call.
            def.units[0].work.ClearValDefDamage();

            //魔血究極魔
            SkillConfig.SkillBase sf001 = _funcDS.skillsControlF.CheckSF001(pdatk, atk);
            // A null result means the SF001 skill did not trigger, so the full formula runs. A
            // non-null skill switches to the flat-power path in the else branch.
            if (sf001 == null)
            {
                //パーティ全体による影響を乗算
                List<int> valDamage = def.units[0].work.valDefDamage;
                //発動者に影響
                List<int> valRecoveryBuf = DataSetDef.SetInitialize<int>(4, 0);

                // Storing the SE009 result on the target lets later steps see that recovery was
                // blocked.
                com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE009あんこ] = _funcDS.skillsControlF.CheckSE009(pddef, def);

                // SE009 blocks only HP recovery. MP recovery (flgMp) goes ahead even when it is
                // set.
                if ((!com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE009あんこ]) || (flgMp))//カウンター中は回復できない
                {
                    //通常
                    if (!flgTurnEnd)
                    {
                        if (!flgMp)
                        {
                            // A living target uses the SB002 getter only for an SB002 effect and
                            // SB001 for every other id, while a dead target always uses SB002.
                            if (!def.DEATH)
                            {
                                switch (asd.datas.effect[effIndex].id)
                                {
                                    case "SB002"://ジオゲイ
                                        GetValueRecoverySkillSB002(pddef, def, valRecoveryBuf);
                                        break;
                                    default:
                                        GetValueRecoverySkillSB001(pddef, def, valRecoveryBuf);
                                        break;
                                }
                                // The four buffer slots combine as [0] + [1] - [2] + [3]. For
                                // example 100, 20, 10 and 5 give 115.
                                val = valRecoveryBuf[0] + valRecoveryBuf[1] - valRecoveryBuf[2] + valRecoveryBuf[3];
                            }
                            else
                            {
                                GetValueRecoverySkillSB002(pddef, def, valRecoveryBuf);
                                val = valRecoveryBuf[0] + valRecoveryBuf[1] - valRecoveryBuf[2] + valRecoveryBuf[3];
                            }
                        }
                        else//MP回復
                        {
                            GetValueRecoverySkillSB003(pddef, def, valRecoveryBuf);
                            val = valRecoveryBuf[0] + valRecoveryBuf[1] - valRecoveryBuf[2] + valRecoveryBuf[3];
                        }
                    }
                    else//ターン終了時効果
                    {
                        //HP回復
                        if (!flgMp)
                        {
                            // On the turn-end path the getter only fills the coefficient buffer.
                            // The base amount is the skill's first power value at the command's
                            // skill level.
                            GetValueRecoverySkillSC003(pddef, def, valDamage);
                            val = asd.datas.effect[effIndex].GetPower(com.asdLevel)[0];
                        }
                        else//MP回復
                        {
                            GetValueRecoverySkillSC004(pddef, def, valDamage);
                            val = asd.datas.effect[effIndex].GetPower(com.asdLevel)[0];
                        }
                    }
                    //与HP補正値をLimit調整
                    LimitCorrectionVal(valDamage);

                    //確率
                    int rcoeff_atk = 1000 + ExtraConstants.VAL_RECOVERY_RATE_COEFF_ATK + ExtraConstants.VAL_RECOVERY_RATE_COEFF_DEF + ExtraConstants.VAL_RECOVERY_RATE_COEFF_SPECIAL + ExtraConstants.VAL_RECOVERY_RATE_COEFF_SPECIAL_PARTY;
                    // Both coefficients are in thousandths around 1000. For example, HP bonuses of
                    // 50 and 0, a DEF value of 20, MND 0 and attacker mnd 30 give 1000 + 50 + 0 -
                    // 20 + 0 + 60 = 1090.
                    int rcoeff_def = 1000 + valDamage[(int)ENUM_COEFFICIENT_DAMAGE.与HP補正] + valDamage[(int)ENUM_COEFFICIENT_DAMAGE.被HP補正] - valDamage[(int)ENUM_COEFFICIENT_DAMAGE.被DEF] + valDamage[(int)ENUM_COEFFICIENT_DAMAGE.被MND] + atk.status.mnd * 2;

                    // Each multiply comes before its divide and truncates. With val 200 and
                    // rcoeff_def 1090, this gives 218 before the attacker coefficient is applied.
                    val *= rcoeff_def;
                    val /= 1000;
                    val *= rcoeff_atk;
                    val /= 1000;

                    // Range with int bounds excludes the maximum, so this adds 0 to 9.
                    val += UnityEngine.Random.Range(0, 10);//10は便宜上

                    // The clamp is applied after the random bonus, so the final value always lies
                    // within MIN_RECOVERY_TOTAL..MAX_RECOVERY_TOTAL.
                    val = Math.Min(ExtraConstants.MAX_RECOVERY_TOTAL, Math.Max(ExtraConstants.MIN_RECOVERY_TOTAL, val));
                }
            }
            //大癒魔
            else
            {
                // The SF001 path skips coefficients, the random bonus and the clamp, and uses raw
                // skill power.
                if (!_funcDS.skillsControlF.CheckSE009(pddef, def))//発動キャンセル時も回復できない
                {
                    val = asd.datas.effect[effIndex].GetPower(com.asdLevel)[0];
                    if (!flgMp)
                    {
                        List<string> slstRecoveryId = new List<string>() { "SB001", "SB002" };
                        // For HP, power is kept only for SB001/SB002 on a living target or SB002
                        // on a dead one. Any other pairing yields 0. MP recovery always keeps the
                        // power.
                        if ((!def.DEATH) && !slstRecoveryId.Contains(asd.datas.effect[effIndex].id)
                            || (def.DEATH && asd.datas.effect[effIndex].id != slstRecoveryId[1]))
                        {
                            val = 0;
                        }
                    }
                    //発動カウント類
                    sf001.SetCount(0, atk.units[0], (atk.dominion != (int)ENUM_DOMINION.自) ? false : true);
                    sf001.LockExecActive();
                }
                else
                {
                    // When SE009 blocks, val stays 0 and the flag is set so later steps treat the
                    // target as countered.
                    com.defDataList[effIndex].defData[defIndex].condFlg[(int)ENUM_CONDFLAG.SE009あんこ] = true;
                }
            }

            return val;
        }
        private bool Check_SB002(DataSet.ActiveSkillData asd)
        {
            // True when any effect of the skill has id SB002.
            return !(asd.datas.effect.Find(a => a.id == "SB002") == null);
        }
        /// <summary>
        /// 無敵・防護関連
        /// </summary>
        public void CheckYobou(DataSet.PartyData pdatk, DataSet.DivisionData atk,  SkillsControl asdsc, int effectIndex, int defDataIndex, DataSet.PartyData pddef, DataSet.DivisionData def, int mod, bool flgDecUseCount = false)
        {
            bool yobou = false;

            bool flgYobou1row = true;
            List<bool> flgYobou = DataSetDef.SetInitialize<bool>(DataSetDef.STR_BATTLECALCF_NEGATE.Count, false);

            DataSet.BattleSkillWork atkWork = atk.units[0].work;
            // A non-null party gives 0 when EnemyPartyData is null and 1 otherwise. With no party,
            // the division's own dominion is used, and -1 means neither is available.
            int atkDominion = pdatk == null ? atk == null ? -1 : atk.dominion : pdatk.EnemyPartyData == null ? 0 : 1;
            int pddefDominion = pddef == null ? def == null ? -1 : def.dominion : pddef.EnemyPartyData == null ? 0 : 1;

            // Negation is checked only when both sides are known and differ.
            if (atkWork != null && atkDominion > -1 && pddefDominion > -1 && atkDominion != pddefDominion)//敵対関係
            {
                // Earlier results for this target are cleared first, so each call records only its
                // own outcome.
                atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill.ForEach(a => a.Clear());
                bool flg, flgFinish;
                SkillConfig.SkillBase skillBase;
                // mod is a bitmask, so a caller can ask for MUTEKI, BOUGO or both.
                if ((mod & (int)ENUM_NEGATETYPE.NEGATE_MUTEKI) > 0)
                {
                    //無敵
                    flg = _funcDS.skillsControlF.CheckMuteki(pddef, def, out skillBase);
                    atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].flgEnable = flg;//無敵は分かり易くする為
                    yobou = flg;

                    // This assigns and then tests, so flgFinish always equals yobou inside the
                    // block.
                    if (flgFinish = yobou)
                    {
                        flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI] = true;
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].skill = skillBase;
                        // Inside this block flgFinish is true, so the condition reduces to
                        // CheckRun ? CheckRun : true. The result is that CheckRun always becomes
                        // true here.
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].CheckRun = atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].CheckRun || !(flgFinish) ? atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].CheckRun : true;
                    }
                }
                // BOUGO is checked only if MUTEKI did not already negate the hit.
                if (!yobou && (mod & (int)ENUM_NEGATETYPE.NEGATE_BOUGO) > 0)
                {
                    //防護
                    flg = _funcDS.skillsControlF.CheckYobou(pddef, def, out skillBase);
                    atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].flgEnable = flg;//防護は分かり易くする為
                    yobou = flg;

                    if (flgFinish = yobou)
                    {
                        flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO] = true;
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].skill = skillBase;
                        // A BOUGO hit is then tested against the attacker's skills. If that check
                        // passes, BOUGO is turned off and the HAZI record is marked run instead.
                        flg = _funcDS.skillsControlF.CheckAntiYobou(pdatk, atk, asdsc);
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX3_NEGATE_HAZI].flgEnable = flg;//破邪は分かり易くする為
                        if (flg)
                        {
                            atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].flgEnable = false;
                            atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX3_NEGATE_HAZI].CheckRun = atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX3_NEGATE_HAZI].CheckRun || !(flgFinish) ? atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX3_NEGATE_HAZI].CheckRun : true;
                        }
                        else//防護と破邪は内部で分けておく
                        {
                            atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].CheckRun = atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].CheckRun || !(flgFinish) ? atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].CheckRun : true;
                        }
                    }
                }
                //防護・破邪を発動回数消費する場合
                if (flgYobou.FindIndex(a => a) > -1)
                {
                    if (flgDecUseCount)
                    {
                        // This is written only when flgDecUseCount is true, so by default a
                        // negation does not spend a use.
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].flgSubUseCount = flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO];
                        atkWork.com.defDataList[effectIndex].defData[defDataIndex].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].flgSubUseCount = flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI];
                    }
                }
            }
        }
        private void CheckSubUseCountYobouMuteki(DataSet.DivisionData atk, DataSet.ActiveSkillData asd)
        {
            DataSet.BattleSkillWork atkWork = atk.units[0].work;
            // Every target of the attacker's current command is scanned, across all effects.
            List<DataSet.BattleSkillWork.BTLDefDataList> btlDefList = atkWork.com.defDataList;

            // flgYobou and index are reset after each subtraction, so a target spends only the
            // uses flagged on it.
            List<bool> flgYobou = DataSetDef.SetInitialize<bool>(DataSetDef.STR_BATTLECALCF_NEGATE.Count, false);
            List<int> index = DataSetDef.SetInitialize<int>(2, DataSetDef.NONINDEX);

            if (btlDefList != null)
            {
                for (int i = 0; i < btlDefList.Count; i++)
                {
                    if (btlDefList[i].defData != null)
                    {
                        if (btlDefList[i].defData.Count > 0)
                        {
                            for (int j = 0; j < btlDefList[i].defData.Count; j++)
                            {
                                // Both flags are read from this target's own negateSkill records.
                                if (btlDefList[i].defData[j].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].flgSubUseCount)
                                {
                                    flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI] = true;
                                    index[0] = i; index[1] = j;
                                }
                                if (btlDefList[i].defData[j].negateSkill[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].flgSubUseCount)
                                {
                                    flgYobou[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO] = true;
                                    index[0] = i; index[1] = j;
                                }
                                // index[0] moves off NONINDEX only when this target carried a
                                // flag, so the spend happens once per flagged target.
                                if (index[0] > DataSetDef.NONINDEX)
                                {
                                    // The array is indexed by ENUM_NEGATETYPE_INDEX, matching the
                                    // layout that SubUseCountYobouMuteki reads.
                                    SubUseCountYobouMuteki(atkWork.com.defDataList[i].defData[j].negateSkill, btlDefList[i].defData[j].def, flgYobou.ToArray());
                                    index[0] = DataSetDef.NONINDEX;
                                    index[1] = DataSetDef.NONINDEX;
                                    flgYobou = DataSetDef.SetInitialize<bool>(DataSetDef.STR_BATTLECALCF_NEGATE.Count, false);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Spends one use of each flagged skill on division dd. Each slot is checked on its own, so
        /// both can be spent in one call.
        /// </summary>
        private void SubUseCountYobouMuteki(List<DataSet.BattleSkillWork.NegateSkill> nslst, DataSet.DivisionData dd, params bool[] flgsub)
        {
            if (flgsub[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO])
            {
                _funcDS.skillsControlF.SubUseCount(nslst[(int)ENUM_NEGATETYPE_INDEX.IDX1_NEGATE_BOUGO].skill, dd, 1);
            }
            if (flgsub[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI])
            {
                _funcDS.skillsControlF.SubUseCount(nslst[(int)ENUM_NEGATETYPE_INDEX.IDX2_NEGATE_MUTEKI].skill, dd, 1);
            }
        }
        /// <summary>
        /// Maps an effect id to the resist slot that CalcAntiRegistry reads. It is built once on
        /// first use and then shared by later calls.
        /// </summary>
        private Dictionary<string, int> effResistSlot;
        /// <summary>
        /// Returns an effect-landing value on the thousandths scale for one target. It is 0 when
        /// damageYM is 1 or 2, 1000 for an effect with no resist slot, and otherwise an
        /// accuracy-minus-resistance score scaled by the attacker coefficient.
        /// </summary>
        public int CalcAntiRegistry(BTLInitiative ini, int effIndex, int defIndex)
        {
            int ret = 0;

            DataSet.DivisionData atk = ini.atk;
            // All inputs come from the command on the initiative attacker's first unit, so
            // AddInitiative must have built it.
            DataSet.DivisionData def = ini.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
            DataSet.ActiveSkillData asd = ini.atk.units[0].work.com.asd;
            SkillConfig.SkillsControl skills = ini.atk.units[0].work.com.skills.skills;
            DataSet.PartyData pdatk = ini.atk.units[0].work.com.pdatk;
            DataSet.PartyData pddef = ini.atk.units[0].work.com.pddef;

            string effId = asd.datas.effect[effIndex].id;

            int eff_acc = 0;
            int val_atk_acc = 0;
            int val_def_res = 0;
            int addsub_acc = 0;
            // damageYM 1 and 2 skip the whole calculation, leaving ret at 0.
            int damageYM = ini.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].damageYM;
            bool flgres = false;
            bool flgyobou = false;

            //防/無の強制ならレジほぼ100%確定
            if (damageYM < 1 || damageYM > 2)
            {
                //スキルベースの確率
                eff_acc += asd.datas.effect[effIndex].accuracy;

                if (effId != null)
                {
                    //DICTIONARY
                    if (effResistSlot == null)
                        effResistSlot = new Dictionary<string, int>(24)
                        {
                            {"SE001",0 },
                            {"SE002",1 },
                            {"SE003",2 },
                            {"SE004",3 },
                            {"SE005",4 },
                            {"SE006",4 },
                            {"SE007",5 },
                            {"SE008",5 },
                            {"SE009",6 },
                            {"SE010",7 },
                            {"SE011",7 },
                            {"SE012",8 },
                            {"SE013",8 },
                            {"SE014",8 },
                            {"SE015",8 },
                            {"SE016",8 },
                            {"SE017",8 },
                            {"SE020",9 },
                            {"SE019",10 },
                            {"SE021",11 },
                            {"SE023",12 },
                            {"SE024",12 },
                            {"SE025",12 },
                            {"SE026",12 },
                        };

                    int resistSlot;
                    // Ids missing from the map, and a null id, set flgres and fall through to the
                    // flat 1000 result.
                    if (effResistSlot.TryGetValue(effId, out resistSlot))
                    {
                        // Several slots share a resist: 8 and 10 both read 動, and 9 and 11 both
                        // read 破.
                        switch (resistSlot)
                        {
                            case 0:
                                val_def_res = def.resist[(int)ENUM_RESIST1.火];
                                break;
                            case 1:
                                val_def_res = def.resist[(int)ENUM_RESIST1.冷];
                                break;
                            case 2:
                                val_def_res = def.resist[(int)ENUM_RESIST1.雷];
                                break;
                            case 3:
                                val_def_res = def.resist[(int)ENUM_RESIST1.風];

                                break;
                            case 4:
                                val_def_res = def.resist[(int)ENUM_RESIST1.土];

                                break;
                            case 5:
                                val_def_res = def.resist[(int)ENUM_RESIST1.光];

                                break;
                            case 6:
                                val_def_res = def.resist[(int)ENUM_RESIST1.闇];

                                break;
                            case 7:
                                val_def_res = def.resist[(int)ENUM_RESIST1.邪];
                                break;
                            case 8:
                                val_def_res = def.resist[(int)ENUM_RESIST1.動];
                                break;
                            case 9:
                                val_def_res = def.resist[(int)ENUM_RESIST1.破];
                                break;
                            case 10:
                                val_def_res = def.resist[(int)ENUM_RESIST1.動];
                                break;
                            case 11:
                                val_def_res = def.resist[(int)ENUM_RESIST1.破];
                                break;
                            case 12:
                                val_def_res = def.resist[(int)ENUM_RESIST1.治];
                                break;
                            default:
                                flgres = true;
                                break;
                        }
                    }
                    else
                    {
                        flgres = true;
                    }
                }
                else
                {
                    flgres = true;
                }

                if (!flgyobou)
                {
                    if (!flgres)
                    {
                        //rate計算

                        //val_atk_acc_base
                        atk.units[0].work.ClearValAtkAccuracy();
                        List<int> valAcc = atk.units[0].work.valAtkAccuracy;
                        GetValueAddAccuracyAC006(pdatk, atk, valAcc);
                        GetValueAddAccuracySA022(pdatk, atk, valAcc);
                        //val_def_res_base

                        List<int> dres = DataSetDef.SetInitialize<int>(4, 0);
                        // SC008 is read from the attacker side into dres, and GetValueSubAccuracy
                        // fills the defender buffer. The two are combined slot by slot below.
                        GetValueAddAccuracySC008(pdatk, atk, dres);
                        def.units[0].work.ClearValDefAccuracy();
                        List<int> valDef = def.units[0].work.valDefAccuracy;
                        GetValueSubAccuracy(pddef, def, valDef);
                        // Slot 2 subtracts the sum of both sides, while the other slots subtract
                        // the defender value from the attacker value.
                        addsub_acc = dres[0] - valDef[0] + (dres[1] - valDef[1]) - (dres[2] + valDef[2]) + (dres[3] - valDef[3]);

                        int rcoeff_atk = 1000 + ExtraConstants.VAL_ANTIREGISTRY_RATE_COEFF_ATK + ExtraConstants.VAL_ANTIREGISTRY_RATE_COEFF_DEF + ExtraConstants.VAL_ANTIREGISTRY_RATE_COEFF_SPECIAL + ExtraConstants.VAL_ANTIREGISTRY_RATE_COEFF_SPECIAL_PARTY;

                        val_atk_acc = valAcc[0] + valAcc[1] - valAcc[2] + valAcc[3];

                        // Example: accuracy 50 gives 500, and adding val_atk_acc 20 and tec 40
                        // then subtracting resist 30 and mnd 25 gives 505.
                        ret = eff_acc * 10 + val_atk_acc + atk.status.tec - val_def_res - def.status.mnd;

                        // A critical on this target adds 150, while a block and a resist each take
                        // away 150.
                        int val_def_critical = ini.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].critical ? 150 : 0;
                        int val_def_block = ini.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].block ? 150 : 0;
                        int val_def_resist = ini.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].resist ? 150 : 0;

                        ret = ret + addsub_acc + val_def_critical - val_def_block - val_def_resist;
                        // A negative total is raised to 0 before scaling, so the result is never
                        // negative.
                        ret = ret >= 0 ? ret : 0;

                        // ret is scaled in thousandths with truncation, like the recovery
                        // coefficients.
                        ret *= rcoeff_atk;
                        ret /= 1000;
                    }
                    else
                    {
                        ret = 1000;
                    }
                }
                else
                {
                    ret = 0;
                }
            }

            return ret;
        }

        private void GetDropItem(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            // Assigning a new list discards drops from any earlier call before the defeated
            // members are added.
            List<DataSet.DropDataSet> slstDrop = pdatk.work.com.dropData = new List<DataSet.DropDataSet>();
            // Members come from the defending party's records, and every listed member adds its
            // drops.
            List<DataSet.DivisionData> slstDiv = GetBattleMember(pddef, false, false);//敵の撃破記録を参照

            for (int i = 0; i < slstDiv.Count; i++)
            {
                slstDrop.AddRange(GetDropItem(slstDiv[i]));
            }
        }
        private List<DataSet.DropDataSet> GetDropItem(DataSet.DivisionData def)
        {
            DataSet.LDDropDataSet ldDrop = DataSet.LDDataSetBase<DataSet.LDDropDataSet, DataSet.DropDataSet>.Instance;
            List<string> slstUnitDataID = new List<string>();
            // Only the first unit's data id is looked up.
            slstUnitDataID.Add(def.units[0].unitDatas.id);//敵は1人のみ
            return ldDrop.GetDropData(slstUnitDataID);
        }
        private void GetDropFrame(DataSet.PartyData pdatk)
        {
            DataSet.GameData gameData = UserDataSet.Save.gameData;
            List<int> slstDropFrame = pdatk.work.com.dropFrame = new List<int>();

            //ベリーハード進行
            if (gameData.difficulty2 >= 3 && gameData.difficulty == 4)
            {
                slstDropFrame.Add((int)ENUM_DROP3.ベリハ得ImgNo3);
                slstDropFrame.Add((int)ENUM_DROP3.ベリハ得ImgNo4);

            }
            else if (gameData.difficulty == 4)
            {
                slstDropFrame.Add((int)ENUM_DROP3.ベリハImgNo2);
                slstDropFrame.Add((int)ENUM_DROP3.ベリハImgNo3);
            }
            else if (gameData.difficulty == 3)
            {

                slstDropFrame.Add((int)ENUM_DROP3.ハード得ImgNo1);
                slstDropFrame.Add((int)ENUM_DROP3.ハード得ImgNo2);

            }
            //簡単通常は見れない
            else
            {
                // Every difficulty not matched above, including values below 3, uses this pair.
                slstDropFrame.Add((int)ENUM_DROP3.簡単得ImgNo0);
                slstDropFrame.Add((int)ENUM_DROP3.簡単得ImgNo1);
            }
        }
        /// <summary>
        /// Resets the attacker party's command, gathers frames and drops, adds up the base rewards
        /// and computes a rate for each drop frame. CalcBTLExp, CalcBTLGold and CalcBTLResource
        /// read the bases it sets, so it must run before them.
        /// </summary>
        public void CalcDropRate(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            // Any command data already on pdatk.work is replaced here.
            pdatk.work.com = new DataSet.BattleSkillWork.BTLCommand();
            DataSet.BattleSkillWork.BTLCommand pdatkcom = pdatk.work.com;

            //ドロップフレーム取得(主人公)
            GetDropFrame(pdatk);

            //互いのパーティから取得(敵)
            GetDropItem(pdatk, pddef);

            //ドロップ率にバフの値を加算
            List<int> val_drop = DataSetDef.SetInitialize<int>(4, 0);
            GetValueAG003(pdatk, val_drop);

            // Buff values are in thousandths. An AG003 sum of 200 gives rda 1200, which turns a
            // drop rate of 50 into 60.
            int rda = 1000 + val_drop.Sum();

            //ドロップ
            List<DropDataSet> sDropSet = pdatkcom.dropData;
            List<int> sFrame = pdatkcom.dropFrame;
            List<int> sRate = pdatkcom.dropRate = new List<int>();
            {
                DataSet.BattleSkillWork pdatkwork = pdatk.work;
                // The bases are reset before adding, so a repeat call does not double count.
                pdatkwork.addExpBase = 0;
                pdatkwork.addGoldBase = 0;
                pdatkwork.addResourceBase = DataSetDef.SetInitialize<int>(2, 0);

                for (int i = 0; i < sDropSet.Count; i++)
                {
                    pdatkwork.addExpBase += sDropSet[i].exp;
                    pdatkwork.addGoldBase += sDropSet[i].gold;
                    // SetList2List in 加算 mode adds each drop's resource values into the running
                    // base, and its result replaces the base list.
                    pdatkwork.addResourceBase = DataSetDef.SetList2List(pdatkwork.addResourceBase, sDropSet[i].resource, DataSetDef.ENUM_SETPOWVAL.加算);

                    for (int j = 0; j < sFrame.Count; j++)
                    {
                        // sRate is filled drop by drop with one entry per frame, so drop i and
                        // frame j land at i * sFrame.Count + j.
                        sRate.Add(sDropSet[i].drops[sFrame[j]].rate * rda / 1000);
                    }
                }
            }
        }
        /// <summary>
        /// Returns ノーマル up to the ハード threshold. Each step of difficulty + 1 past it adds one EXハード
        /// on top of ノーマル.
        /// </summary>
        public int BTLDIFF1//経験
        {
            get
            {
                //ノーマル＝HardEx = (M.difficulty + 1) * 1000;
                //Hard＝VHardEx = (M.difficulty + 1) * 1000;
                //ベリハ＝総難易度4=(M.difficulty + 1) * 1000;
                //ベリハ＝総難易度5=(M.difficulty + 1 - 3) * 500 + 1000;

                return UserDataSet.Save.gameData.difficulty + 1 <= (int)ENUM_DIFFICULTY_RATE.ハード
                    ? (int)ENUM_DIFFICULTY_RATE_COEFF.ノーマル
                    : (UserDataSet.Save.gameData.difficulty + 1 - ((int)ENUM_DIFFICULTY_RATE.ハード)) * (int)ENUM_DIFFICULTY_RATE_COEFF.EXハード + (int)ENUM_DIFFICULTY_RATE_COEFF.ノーマル;
            }
        }
        /// <summary>
        /// Follows the same rule as BTLDIFF1, but difficulty2 is added to the level before it is
        /// compared with the threshold.
        /// </summary>
        public int BTLDIFF12//金銭、資源
        {
            get
            {
                //金銭
                //簡単通常VS両方＝M.difficulty1 + 1 + M.difficulty2=(M.difficulty + 1) * 1000;
                //EXハード＝(M.difficulty + 1 + M.difficulty2 - 3) * 500 + 1000;

                return UserDataSet.Save.gameData.difficulty + 1 + UserDataSet.Save.gameData.difficulty2 <= (int)ENUM_DIFFICULTY_RATE.ハード
                    ? (int)ENUM_DIFFICULTY_RATE_COEFF.ノーマル
                    : (UserDataSet.Save.gameData.difficulty + 1 + UserDataSet.Save.gameData.difficulty2 - (int)ENUM_DIFFICULTY_RATE.ハード) * (int)ENUM_DIFFICULTY_RATE_COEFF.EXハード + (int)ENUM_DIFFICULTY_RATE_COEFF.ノーマル;
            }
        }
        /// <summary>
        /// Fills addExp with one entry per attacker member from addExpBase, scaled by level gap,
        /// difficulty and the AG001 buff.
        /// </summary>
        public void CalcBTLExp(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            //経験値にバフの値を加算
            List<int> val_point = DataSetDef.SetInitialize<int>(4, 0);
            GetValueAG001(pdatk, val_point);

            //レベル補正をプレイヤーの平均レベルで取る
            int levelAv = (int)pddef.division.Where(a => a != null && a.index > DataSetDef.NONINDEX).Average(a => a.units[0].LEVEL);

            int diffRate = BTLDIFF1;

            // Entries for skipped members stay 0.
            pdatk.work.addExp = DataSetDef.SetInitialize<int>(pdatk.division.Count, 0);
            for (int i = 0; i < pdatk.division.Count; i++)
            {
                // Null, unindexed and dead members get no experience.
                if (pdatk.division[i].IsNull() || pdatk.division[i].index == DataSetDef.NONINDEX || pdatk.division[i].DEATH) continue;

                // Each level below the average adds 5 percent. With average 20 and member level
                // 10, this gives 150.
                int val_corr = (levelAv - pdatk.division[i].units[0].LEVEL) * 5 + 100;//補正値の最高値&最低値
                // The clamp limits this to 0..200, so a member 20 or more levels above the average
                // gets nothing.
                val_corr = Math.Min(200, Math.Max(0, val_corr));

                int rda = 1000 + val_point.Sum();

                //訓練場ルーレットアイテム2	p7044	通常バトルの取得パラメータ【経験度】に特殊な効果を与える	計算式追加
                //経験＋100万
                int ascend = 0;
                // Holding item p7044 adds a flat bonus that is not scaled.
                if (FunctionDataSet.Instance.itemDataF.CheckNumber("p7044")) ascend = 1000000;

                // Evaluated left to right in int, with truncation at each division. Example: base
                // 1000, corr 150, diffRate 1000, rda 1000 gives 1500. The multiplications happen
                // before their divisions, so large bases can exceed int range. The bonus is added
                // after all scaling.
                pdatk.work.addExp[i] = pdatk.work.addExpBase * val_corr / 100 * diffRate / 1000 * rda / 1000 + ascend;//addexpを修正
            }
        }
        public void CalcBTLGold(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            //獲得ゴールドにバフの値を加算
            List<int> val_gold = DataSetDef.SetInitialize<int>(4, 0);
            // AG002 buffs feed rda in thousandths, around 1000.
            GetValueAG002(pdatk, val_gold);

            int rda = 1000 + val_gold.Sum();

            // Gold uses BTLDIFF12, so difficulty2 counts toward it.
            int diffRate = BTLDIFF12;
            // This uses the same truncating thousandths scaling as experience. Example: base 500,
            // diffRate 1000, rda 1100 gives 550.
            pdatk.work.addGold = pdatk.work.addGoldBase * diffRate / 1000 * rda / 1000;//addoldを修正
        }
        public void CalcBTLResource(DataSet.PartyData pdatk, DataSet.PartyData pddef)
        {
            //獲得リソースにバフの値を加算
            List<int> val_res = DataSetDef.SetInitialize<int>(4, 0);
            // Resources use the same AG003 buff that CalcDropRate applies to drop rates.
            GetValueAG003(pdatk, val_res);

            int rda = 1000 + val_res.Sum();

            int diffRate = BTLDIFF12;

            // A new two-slot list is built on each call. addResourceBase must already have two
            // slots from CalcDropRate.
            pdatk.work.addResource = DataSetDef.SetInitialize<int>(2, 0);

            // Both slots are scaled the same way, truncating after each divide.
            pdatk.work.addResource[0] = pdatk.work.addResourceBase[0] * diffRate / 1000 * rda / 1000;//addresを修正
            pdatk.work.addResource[1] = pdatk.work.addResourceBase[1] * diffRate / 1000 * rda / 1000;
        }
        /// <summary>
        /// 熟練度
        /// </summary>
        public void CalcBTLProficiency(DataSet.PartyData pdatk)
        {
            // Only members returned by GetBattleMember for the attacking party gain proficiency.
            List<DataSet.DivisionData> players = GetBattleMember(pdatk, true, false);

            for (int i = 0; i < players.Count; i++)
            {
                //訓練場ルーレットアイテム2	p7048	人に対する熟練度の取得量に特殊な効果を発動	計算式追加
                //現在は+1存在するが同じ処理場所に挿入
                int rate = 0;
                // Holding item p7048 adds 1000 more.
                if (FunctionDataSet.Instance.itemDataF.CheckNumber("p7048")) rate = 1000;
                // The gain is difficulty + 1, so difficulty 2 adds 3 per member, or 1003 with the
                // item.
                players[i].units[0].proficiency += UserDataSet.Save.gameData.difficulty + 1 + rate;
            }
        }
        //逃走率
        private int CalcEscape(DataSet.PartyData player, DataSet.PartyData enemy)
        {
            int ret = 0;
            // A Boss party leaves the escape value at 0.
            if (enemy.EnemyPartyData.attribute != (int)ENUM_ENEMY_ATT.Boss)
            {
                int plv = FunctionDataSet.Instance.partyDataF.GetLevelAverage(player, true);
                int elv = FunctionDataSet.Instance.partyDataF.GetLevelAverage(enemy, true);
                // Example: player average 10 and enemy average 25 uses value [2], while an enemy
                // average of 15 uses [1]. Anything at or below the player's level uses [0].
                if (elv > plv * 2)
                {
                    ret = ExtraConstants.ESCAPE_VALUE[2];
                }
                else if (elv > plv)
                {
                    ret = ExtraConstants.ESCAPE_VALUE[1];
                }
                else
                {
                    ret = ExtraConstants.ESCAPE_VALUE[0];
                }
            }

            return ret;
        }
        /// <summary>
        /// 逃走成功の可否
        /// </summary>
        public bool CheckEscape(DataSet.PartyData player, DataSet.PartyData enemy)
        {
            // Compares a Rand1000 roll with <=, so the escape value is the inclusive upper bound
            // for success.
            return (DataSetDef.Rand1000() <= CalcEscape(player, enemy));
        }

        #region 初期化

        public int RATE_ASSAULTCHAIN
        {
            get
            {
                // The list is created on first read so the count is never taken on null.
                assaultChainMember = assaultChainMember ?? new List<int>();
                // The bonus grows linearly with the number of chain members.
                return assaultChainMember.Count * ExtraConstants.RATE_ASSAULTCHAIN_ADD;
            }
        }

        public void InitAssaultChain()
        {
            // Clears chain flags and replaces every chain list. ClearInitiative calls this before
            // a new round.
            flgAssaultchain = false;
            flgAssaultchainExec = false;
            assaultChainMember = new List<int>();//成立有無を取得するだけ
            assaultChainList = new List<int>();
            assaultChainStarter = new List<int>();
        }
        /// <summary>
        /// イニシアチブアクションを追加
        /// </summary>
        /// <param name="atkDiv">初期は攻撃者</param>
        /// <param name="atkdefDiv">初期は自分</param>
        /// <param name="defDiv">自分から敵へ</param>
        /// <param name="useSkill">発動スキル</param>
        /// <param name="useSkillLevel">スキルレベル</param>
        /// <param name="flgAdd">一覧に追加するか</param>
        public BTLInitiative AddInitiative(DataSet.DivisionData atkDiv, DataSet.DivisionData atkdefDiv, DataSet.DivisionData defDiv, DataSet.ActiveSkillData useSkill, int useSkillLevel, bool flgAdd = true)
        {
            BTLInitiative initiative = new BTLInitiative(atkDiv, atkdefDiv, defDiv, useSkill, useSkillLevel);
            // With flgAdd false the entry is built but not queued, and the command below is still
            // replaced.
            if (flgAdd) initiativeData.Add(initiative);

            // The attacker's first unit keeps only one command, so the initiative built last for
            // that attacker decides what the per-target calculations read.
            initiative.atk.units[0].work.com = new DataSet.BattleSkillWork.BTLCommand(initiative.atk, initiative.atkdef, initiative.def, initiative.asd, initiative.asdLevel);

            return initiative;
        }
        /// <summary>
        /// イニシアチブアクションの開始時リセット
        /// </summary>
        public void ClearInitiative()
        {
            // Resets the queue and its execution position, then the assault chain and active-skill
            // state.
            initiativeData.Clear();
            initiativeExecIndex = 0;

            InitAssaultChain();
            InitRunActiveSkill();
        }
        #endregion

        #region スキル選択
        /// <summary>
        /// 各イニシアチブアクションの行動値を取得と先頭へのソート
        /// </summary>
        public void GetInitiative()
        {
            // Slot 0 holds the player party and slot 1 the enemy party. Each is filled from the
            // first initiative seen for its side and stays null if that side has none.
            List<PartyData> parties = DataSetDef.SetInitialize<PartyData>(2, null);
            for (int i = 0; i < initiativeData.Count; i++)
            {
                initiativeData[i].val = CalcInitiative(initiativeData[i]);
                if (initiativeData[i].atk.PLAYER)
                {
                    // Player entries use their legion as the index. Enemy entries add
                    // PARTYDATA_BATTLEMEMBER, so they sort after player entries at equal value.
                    initiativeData[i].index = initiativeData[i].atk.legion;
                    parties[0] = parties[0] ?? _user.partys.player;
                }
                else
                {
                    initiativeData[i].index = initiativeData[i].atk.legion + DataSetDef.PARTYDATA_BATTLEMEMBER;
                    parties[1] = parties[1] ?? _user.partys.enemy[initiativeData[i].atk.partyIndex];
                }
            }
            // The queue is sorted before the assault and replacement checks run on it.
            SortInitiative();

            CheckAssault(_user.partys.player);

            CheckReplace(parties);
        }
        /// <summary>
        /// イニシアチブアクションを行動順に並べ替える
        /// </summary>
        private void SortInitiative()
        {
            // Order of precedence: front entries first, then higher val, then lower index, then
            // lower loopSl, then lower order. List.Sort is not stable, so entries that compare as
            // 0 may end up in either order.
            initiativeData.Sort((a, b) =>
            {
                //1.前後
                if (a.atk.flgFront != b.atk.flgFront)
                {
                    // Returns 1 when only b is in front, which places the front entry first.
                    return b.atk.flgFront ? 1 : -1;
                }

                //2.初期行動順値
                if (a.val != b.val)
                {
                    // A higher value acts first. For example, 120 comes before 100.
                    return a.val > b.val ? -1 : 1;
                }

                //1.idx小
                if (a.index != b.index)
                {
                    return a.index > b.index ? 1 : -1;
                }

                //2.loopSl
                if (a.atkdef.loopSl != b.atkdef.loopSl)
                {
                    return a.atkdef.loopSl > b.atkdef.loopSl ? 1 : -1;
                }

                //1.order
                if (a.atk.order != b.atk.order)
                {
                    // A lower order acts first.
                    return b.atk.order > a.atk.order ? -1 : 1;
                }


                return 0;
            });
        }
        #endregion
    }
}
