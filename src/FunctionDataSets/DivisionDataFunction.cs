/*
 * Edits and reads one division's unit slots and active skills on the shared user save. Every set
 * reaches the four-int SetUnit overload, which checks page, slot and unit, empties an occupied
 * slot through RemoveUnit, stores the assignment with _user.divisions.SetDivs, calls
 * itemDataF.UseNumber and recalculates status through calcStatusF; RemoveUnit reverses those
 * steps. Both reject slot 0, and most searches look only at slots 1 to 4. The map state decides
 * the HP/MP back values: cleared before a match (below StWait), passed through CompBack or
 * RestoreBack during one. The skill queries read the equip-slot unit for players when that slot is
 * filled, else the division-slot unit, and check charge, recast and, when choosing one skill, MP
 * in the shared active-skill table.
 */
using DataSet;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace FunctionDataSets
{
    public class DivisionDataFunction : FunctionDataSetBase
    {
        /// <summary>
        /// Packs the division into eight values in a fixed order: indices 0 to 3 are pow, def, tec
        /// and mnd, 4 and 5 are current and max HP, 6 and 7 are current and max MP.
        /// </summary>
        public List<int> GetStatus(DivisionData dd)
        {
            List<int> status = new List<int>();
            status.Add(dd.status.pow);
            status.Add(dd.status.def);
            status.Add(dd.status.tec);
            status.Add(dd.status.mnd);
            status.Add(dd.hp.now);
            status.Add(dd.hp.max);
            status.Add(dd.mp.now);
            status.Add(dd.mp.max);

            return status;
        }

        public void SetUnit(DivisionData dd, int pos, UnitData ud)
        {
            // Uses the dominion's current page from currentDivsSet; four int arguments bind to the
            // SetUnit overload without flgEquip, which does the checks and bookkeeping.
            SetUnit(dd, _user.divisions.currentDivsSet[dd.dominion], pos, ud.index);
        }

        /// <summary>
        /// Divisionデータにページのユニットリストセット
        /// </summary>
        /// <param name="dd">Dd.</param>
        /// <param name="page">Page.</param>
        /// <param name="udLst">Ud lst.</param>
        public void SetUnit(DivisionData dd, int page, List<UnitData> udLst)
        {
            // List entry i goes to slot i starting from 0, so entry 0 fails the pos > 0 check and
            // is only logged; an entry whose index is out of range for its slot's unit list clears
            // that slot instead of setting it.
            for (int index = 0; index < udLst.Count; index++)
            {
                SetUnit(dd, page, index, udLst[index].index);
            }
        }

        /// <summary>
        /// Divisionデータにユニットセット
        /// </summary>
        /// <param name="dd">Dd.</param>
        /// <param name="page">ページ番号</param>
        /// <param name="pos">位置</param>
        /// <param name="ud">設定したいデータ</param>
        public void SetUnit(DivisionData dd, int page, int pos, UnitData ud)
        {
            SetUnit(dd, page, pos, ud.index);
        }

        /// <summary>
        /// Divisionデータにユニットセット
        /// </summary>
        /// <param name="dd">Dd.</param>
        /// <param name="page">ページ番号</param>
        /// <param name="pos">指定位置 範囲外で空きを探す</param>
        /// <param name="udIndex">UnitDataIndex</param>
        public void SetUnit(DivisionData dd, int page, int pos, int udIndex, bool flgEquip = false)
        {
            // With four int arguments C# prefers the SetUnit overload that has no optional
            // flgEquip, so this method runs only when flgEquip is given. Equip goes to
            // MIN_DIVISIONDATACONTROL_EQUIP; slots 1 to 4 are used as given, and both inner
            // branches make the same call because an occupied slot is emptied downstream; any
            // other pos takes SetUnitPos's first empty slot, and its -1 on a full division is
            // rejected downstream.
            if (flgEquip)
            {
                //装備

                SetUnit(dd, page, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, udIndex);
            }
            else if (pos > 0 && pos < 5)
            {
                //指定位置入れ替え

                if (dd.CheckUnits(pos))
                {
                    //既にセットされている
                    SetUnit(dd, page, pos, udIndex);
                }
                else
                {
                    //まだセットされていない
                    SetUnit(dd, page, pos, udIndex);
                }
            }
            else
            {
                //指定位置なし、空き

                SetUnit(dd, page, SetUnitPos(dd), udIndex);
            }

        }

        public void SetUnit(DivisionData dd, int page, int pos, int udIndex)
        {
            UnityEngine.Debug.Log("SetUnit()");

            // The page must lie strictly between NONINDEX and DIVISIONDATA_DIVSSET and the slot
            // strictly between 0 and DIVISIONDATASET_UNITS, or only a log is written. udIndex must
            // then be a valid position in udcList[pos], the unit list indexed by this slot, and
            // that unit's release value must not be -1.
            if (page > DataSetDef.NONINDEX && page < DataSetDef.DIVISIONDATA_DIVSSET)
            {
                if (pos > 0 && pos < DataSetDef.DIVISIONDATASET_UNITS)
                {
                    //保存しているユニットから
                    if (dd != null && udIndex > DataSetDef.NONINDEX && udIndex < _user.unitData.udcList[pos].Count)
                    {
                        //ユニットが開放されているか
                        if (_user.unitData.udcList[pos][udIndex].release != -1)
                        {
                            //すでにセットされていた場合
                            if (dd.CheckUnits(pos))
                            {
                                UnityEngine.Debug.Log("pos " + pos + " にはユニット " + dd.units[pos].unique + " がセットされている");

                                // Runs RemoveUnit's bookkeeping for the old unit
                                // (itemDataF.RemoveNumber, standby off, stored entry set to
                                // NONINDEX, recalculation) before the new assignment is written.
                                RemoveUnit(dd, page, pos);
                            }

                            //ユニット変更
                            _user.divisions.SetDivs(dd.dominion, page, dd.index, pos, udIndex);

                            // recalc is true before a match and false during one; the
                            // CalcStatusBase calls below pass that same condition inline as their
                            // second argument.
                            bool recalc;

                            // Read after SetDivs has stored the assignment; when the slot is still
                            // null, the else branch logs and resets the stored entry to NONINDEX
                            // through the SetDivs form that takes no page.
                            if (dd.units[pos] != null)
                            {
                                //アイテム所持数を減らす
                                _funcDS.itemDataF.UseNumber(dd.units[pos].id, 1);

                                UnityEngine.Debug.Log("pos " + pos + " にユニット " + dd.units[pos].id + " をセット");

                                dd.units[pos].release = 1;
                                //デッキにユニットセット中
                                dd.units[pos].SetStandbyList(1);

                                //ユニットを編成を変えたら各HP/MP/DPを現在HP/MP/DPの数値＋移動MAXHP/MPの数値／２に寄せる
                                if (_user.mapData.mapstate < MapData.MapState.StWait)
                                {
                                    //マッチ前
                                    recalc = true;
                                    dd.hp.ClearBack();
                                    dd.mp.ClearBack();
                                }
                                else
                                {
                                    //試合中
                                    recalc = false;
                                    dd.hp.CompBack();
                                    dd.mp.CompBack();
                                }
                                //戦力再計算
                                FunctionDataSet.Instance.calcStatusF.CalcStatusBase(dd, _user.mapData.mapstate >= MapData.MapState.StWait ? false : true, true);
                            }
                            else
                            {
                                UnityEngine.Debug.Log("引数のudIndexが不正もしくはUnitDataがありません");

                                //変更データ保存
                                _user.divisions.SetDivs(dd.dominion, dd.index, pos, DataSetDef.NONINDEX);
                            }
                            
                            //ユニットを編成を変えたら各HP/MP/DPを現在HP/MP/DPの数値＋移動
                            if (_user.mapData.mapstate < MapData.MapState.StWait)
                            {
                                //マッチ前
                                recalc = true;
                                // This block runs after either branch, so a successful set
                                // recalculates status twice and, during a match, RestoreBack
                                // follows the CompBack applied above; before a match both passes
                                // clear the back values.
                                dd.hp.ClearBack();
                                dd.mp.ClearBack();
                            }
                            else
                            {
                                //試合中
                                recalc = false;
                                dd.hp.RestoreBack();
                                dd.mp.RestoreBack();
                            }
                            //戦力再計算
                            _funcDS.calcStatusF.CalcStatusBase(dd, _user.mapData.mapstate >= MapData.MapState.StWait ? false : true, true);

                        }
                        else
                        {
                            // Reached when the unit's release value is -1; the division is left
                            // unchanged.
                            UnityEngine.Debug.Log("ユニットが未開放です");
                        }
                    }
                    else
                    {
                        // An out-of-range udIndex, NONINDEX for example, empties the slot rather
                        // than setting it, so SetUnit can also be used to clear a slot.
                        RemoveUnit(dd, page, pos);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("セット位置がキャラ位置か不正です");
                }
            }
            else
            {
                UnityEngine.Debug.Log("ページ番号が不正です");
            }

            // Runs after every call, rejected ones included, and logs each slot from 0 up with its
            // id and unique, or null.
            UnityEngine.Debug.Log("【" + dd.unique + "】");
            for (int u = 0; u < DataSetDef.DIVISIONDATASET_UNITS; u++)
            {
                if (dd.units[u] != null)
                {
                    UnityEngine.Debug.Log("[" + u + "]" + dd.units[u].id + "(" + dd.units[u].unique + ")");
                }
                else
                {
                    UnityEngine.Debug.Log("[" + u + "]" + "null");
                }
            }
        }

        /// <summary>
        /// ユニットのセット位置指定
        /// </summary>
        /// <returns>The unit position.</returns>
        /// <param name="dd">Dd.</param>
        private int SetUnitPos(DivisionData dd)
        {
            // Searches the crest slots 1..4 only; -1 (none free) fails the pos > 0 check.
            return dd.units.FindIndex(1, 4, a => a == null);
        }

        /// <summary>
        /// Divisionデータからユニットリムーブ
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <param name="dd">DataSet.DivisionData.</param>
        /// <param name="udIndex">Ud index.</param>
        public void RemoveUnit(DivisionData dd, int page, int pos, int udIndex, bool flgEquip = false)
        {
            // A four-argument call binds here with flgEquip false. Slots 1 to 4 are removed as
            // given; any other pos removes by unit through RemoveUnitPos.
            if (flgEquip)
            {
                //装備

                RemoveUnit(dd, page, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP);
            }
            else if (pos > 0 && pos < 5)
            {
                //指定位置

                RemoveUnit(dd, page, pos);
            }
            else
            {
                RemoveUnit(dd, page, RemoveUnitPos(dd, udIndex));
            }
        }

        /// <summary>
        /// リムーブ位置の指定
        /// </summary>
        /// <returns>The unit position.</returns>
        /// <param name="dd">Dd.</param>
        /// <param name="udIndex">Ud index.</param>
        private int RemoveUnitPos(DivisionData dd, int udIndex)
        {

            // Searches slots 1..4 only, as RemoveUnitFindAll does. Stays -1 when no slot matches,
            // and RemoveUnit then only logs.
            int rPos = -1;

            // Reads the stored assignment list with 0 as the first argument and dd.index as the
            // second, so matching is done on stored unit indices, not on dd.units.
            List<int> divs = _user.divisions.GetDivs(0, dd.index);

            // A real udIndex finds that unit's slot; NONINDEX or lower takes the first filled slot
            // from the top.
            if (udIndex > DataSetDef.NONINDEX)
            {
                //ユニットから
                rPos = divs.FindIndex(1, 4, a => a == udIndex);
            }
            else
            {
                //上から
                rPos = divs.FindIndex(1, 4, a => a > DataSetDef.NONINDEX);
            }

            return rPos;
        }

        public void RemoveUnitFindAll(DivisionData dd, int udIndex)
        {
            // divs is read once before the loop; every slot from 1 to 4 holding udIndex is removed
            // with page 0, and nothing is removed when udIndex is NONINDEX or lower.
            List<int> divs = _user.divisions.GetDivs(0, dd.index);

            for (int pos = 1; pos < 5; pos++)
            {
                if (udIndex > DataSetDef.NONINDEX && divs[pos] == udIndex)
                {
                    //ユニット指定
                    RemoveUnit(dd, 0, pos);
                }
            }
        }

        public void RemoveUnit(DivisionData dd, int page, string itemUnitId)
        {
            // Removes every slot from 1 to DIVISIONDATASET_UNITS - 1 whose unit id equals
            // itemUnitId, skipping empty slots and those with index NONINDEX; CheckSetItem tests
            // the same condition without removing.
            for (int i = 1; i < DataSetDef.DIVISIONDATASET_UNITS; i++)
            {
                if (dd.units[i] == null || dd.units[i].index == DataSetDef.NONINDEX)
                {
                    continue;
                }
                if (dd.units[i].id == itemUnitId)
                {
                    RemoveUnit(dd, page, i);
                }
            }
        }

        /// <summary>
        /// Divisionデータからユニットリムーブ
        /// </summary>
        /// <returns>外したユニットのUnitDataIndex</returns>
        /// <param name="pos">Position.</param>
        /// <param name="dd">DataSet.DivisionData.</param>
        public int RemoveUnit(DivisionData dd, int page, int pos)
        {
            // Stays NONINDEX when pos is out of range or the slot is empty, so the caller can tell
            // whether a unit came off.
            int removeUnitUdIndex = DataSetDef.NONINDEX;

            if (pos > 0 && pos < DataSetDef.DIVISIONDATASET_UNITS)
            {
                // An empty but valid slot is passed over with no log and no recalculation.
                if (dd.CheckUnits(pos))
                {
                    UnityEngine.Debug.Log("pos " + pos + " のユニット " + dd.units[pos].unique + " を外す");

                    //アイテム所持数を戻す
                    _funcDS.itemDataF.RemoveNumber(dd.units[pos].id, 1);

                    // Captured before SetDivs writes NONINDEX for this slot.
                    removeUnitUdIndex = dd.units[pos].index;

                    dd.units[pos].release = 1;
                    //デッキ解除
                    dd.units[pos].SetStandbyList(0);

                    //変更データ保存
                    _user.divisions.SetDivs(dd.dominion, dd.index, pos, DataSetDef.NONINDEX);

                    // Unlike SetUnit, this variable itself is passed to CalcStatusBase: true
                    // before a match, when the back values are cleared, and false during one, when
                    // CompBack is applied.
                    bool recalc;

                    //ユニットを編成を変えたら各HP/MP/DPを現在HP/MP/DPの数値＋移動
                    if (_user.mapData.mapstate < MapData.MapState.StWait)
                    {
                        //マッチ前
                        recalc = true;
                        dd.hp.ClearBack();
                        dd.mp.ClearBack();
                    }
                    else
                    {
                        //試合中
                        recalc = false;
                        dd.hp.CompBack();
                        dd.mp.CompBack();
                    }
                    //戦力再計算
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(dd, recalc, true);
                }
            }
            else
            {
                UnityEngine.Debug.Log("リムーブ位置がキャラ位置か不正です");
            }

            return removeUnitUdIndex;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// ユニットを詰める
        /// </summary>
        /// <param name="dd">Dd.</param>
        private void AlignmentUnits(DivisionData dd)
        {
            //デフォルト設定を取得
            List<int> divs = _user.divisions.GetDivs(0, dd.index);

            //初期設定
            List<int> alignDivs = DataSetDef.SetInitialize<int>(DataSetDef.DIVISIONDATASET_UNITS, DataSetDef.NONINDEX);
            // Compacts the filled entries of slots 1 to 4 toward slot 1, keeping their order.
            // Example with N for NONINDEX: divs[1..4] = N, 7, N, 3 gives alignDivs[1..4] = 7, 3,
            // N, N. alignDivs starts filled with NONINDEX, so slot 0 and slots from 5 up are saved
            // as NONINDEX whatever divs held.
            int cnt = 1;
            int alignCnt = 1;
            for (; cnt < 5; cnt++)
            {
                if (divs[cnt] > DataSetDef.NONINDEX)
                {
                    alignDivs[alignCnt++] = divs[cnt];
                }
            }

            //変更データ保存
            _user.divisions.SetDivs(0, 0, dd.index, alignDivs);
        }

        /// <summary>
        /// Divisionリセット
        /// </summary>
        /// <param name="sw">リセット範囲</param>
        public void Reset(DivisionData dd, int sw)
        {
            int stPos;
            int edPos;

            // Works on the dominion's current page, and stPos and edPos are both inclusive.
            int page = _user.divisions.GetCurrent(dd.dominion);

            // sw 1 covers slots 1 to 3, sw 2 slots 4 and 5, any other value slots 1 to 5;
            // RemoveUnit logs and skips a slot that is not below DIVISIONDATASET_UNITS.
            switch (sw)
            {
                case 1:
                    stPos = 1;
                    edPos = 3;
                    break;
                case 2:
                    stPos = 4;
                    edPos = 5;
                    break;
                default:
                    stPos = 1;
                    edPos = 5;
                    break;
            }

            for (int cnt = stPos; cnt <= edPos; cnt++)
            {
                RemoveUnit(dd, page, cnt);
            }

        }

        /// <summary>
        /// ページのユニット全外しをして、setpageのセットを行う
        /// </summary>
        /// <param name="dd">Dd.</param>
        /// <param name="sPage">Page s.</param>
        /// <param name="dPage">Page d.</param>
        /// <param name="flgOverride">If set to <c>true</c> flg override.</param>
        public List<int> CopyUnit(DivisionData dd, int sPage, int dPage, bool flgOverride, out List<UnitData> sUnits)
        {
            // Two entries per slot. Slot cnt uses indices cnt*2-2 and cnt*2-1, and slots with no
            // result keep NONINDEX.
            List<int> overrideUnits = DataSetDef.SetInitialize<int>(((DataSetDef.DIVISIONDATASET_UNITS - 1) * 2), DataSetDef.NONINDEX);
            // sUnits is read from the source page for this legion; it is both the out value and,
            // with flgOverride, the list written to dPage, and the loop reads sUnits[cnt].index
            // for each slot from 1.
            int legion = dd.legion;

            //オートセットで外されるユニットのindex取得
            sUnits = _user.divisions.GetDivsUnitData(dd.dominion, sPage, legion);

            //検索
            for (int cnt = 1; cnt < DataSetDef.DIVISIONDATASET_UNITS; cnt++)
            {
                List<int> result;
                // Slots within the SOUSHIN range are checked with CheckSetUnitSoushin, other slots
                // with CheckSetUnitEquip, both against dPage. For cnt = 3 the two result values
                // land at indices 4 and 5.
                if (cnt >= DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN && cnt <= DataSetDef.MAX_DIVISIONDATACONTROL_SOUSHIN)
                {
                    //軍師
                    result = _user.divisions.CheckSetUnitSoushin(dd.dominion, dPage, sUnits[cnt].index);
                }
                else
                {
                    //配下
                    result = _user.divisions.CheckSetUnitEquip(dd.dominion, dPage, sUnits[cnt].index);
                }

                if (result != null)
                {
                    overrideUnits[cnt * 2 - 2] = result[0];
                    overrideUnits[cnt * 2 - 1] = result[1];
                }
            }

            //上書きならセット
            if (flgOverride)
            {
                SetUnit(dd, dPage, sUnits);
            }

            // The checks ran against dPage before any overwrite, so the pairs describe the
            // destination as it was; with flgOverride, list entry i went to slot i.
            return overrideUnits;
        }

        /// <summary>
        /// アクティブスキルを選定
        /// </summary>
        /// <returns>The acitve skill index.</returns>
        /// <param name="pd">Pd.</param>
        /// <param name="dd">Dd.</param>
        /// <param name="selectNo">Select no.</param>
        /// <param name="cntStart">Cnt start.</param>
        /// <param name="cntEnd">Cnt end.</param>
        public int SelectActiveSkillIndex(PartyData pd, DivisionData dd, int selectNo, int cntStart, int cntEnd, out int level)
        {
            // Stays NONINDEX only when there is no unit to read; when a unit exists but no skill
            // qualifies, the result becomes 0. level keeps MIN_UNITDATASET_TACTICS_LEVEL unless a
            // skill is chosen.
            int asIndex = DataSetDef.NONINDEX;
            level = DataSetDef.MIN_UNITDATASET_TACTICS_LEVEL;

            // Players with a filled equip slot use that unit; every other case uses the
            // division-slot unit, which may be null. GetActiveSkillIndex and GetActiveSkillIndexEX
            // choose the unit the same way.
            UnitData ud = dd.PLAYER && dd.CheckUnits(DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP) ? dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP] : dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION];

            //SEスキル004「消費MP0」判定
            bool cSE004 = _funcDS.skillsControlF.CheckSE004(pd, dd);

            UnityEngine.Debug.Log("SelectActiveSkillIndex()    " + dd.unique + "    selectNo = " + selectNo + "    cntStart = " + cntStart + "    cntEnd = " + cntEnd);

            if (ud != null)
            {
                UnityEngine.Debug.Log(ud.unique + "    activeIndex  " + string.Join(", ", ud.activeIndex.Select((value, index) => string.Format("[{0}]{1}", index, value)).ToArray()));

                // A skill qualifies when its slot holds an index, its charge and recast are both 0
                // and its MP fits: with SE004 active only skills costing 0 MP pass, otherwise
                // dd.mp.now must reach the cost. The search loop uses the same test.
                if (selectNo > DataSetDef.NONINDEX && selectNo <= cntEnd && ud.activeIndex[selectNo] > DataSetDef.NONINDEX && _user.activeSkill.skills[ud.activeIndex[selectNo]].charge == 0 && _user.activeSkill.skills[ud.activeIndex[selectNo]].recast == 0 && ((cSE004 && _user.activeSkill.skills[ud.activeIndex[selectNo]].mp == 0) || (!cSE004 && dd.mp.now >= _user.activeSkill.skills[ud.activeIndex[selectNo]].mp)))
                {
                    UnityEngine.Debug.Log("selectNo(" + selectNo + ")　にアクティブスキルあり  " + ud.activeIndex[selectNo]);

                    asIndex = ud.activeIndex[selectNo];
                    level = ud.unitDatas.active[selectNo].level;
                }
                else
                {
                    UnityEngine.Debug.Log("selectNo(" + selectNo + ")　にアクティブスキルがないので別をサーチ");

                    // The search starts after selectNo and wraps from cntEnd back to cntStart,
                    // checking cntEnd - cntStart slots so selectNo is not tried again. Example:
                    // cntStart 0, cntEnd 3, selectNo 1 checks slots 2, 3 and 0.
                    int findSelect = (selectNo + 1 <= cntEnd) ? selectNo + 1 : cntStart;
                    for (int cnt = 0, end = cntEnd - cntStart; cnt < end; cnt++)
                    {
                        UnityEngine.Debug.Log(cnt + "  ud.activeIndex[" + findSelect + "] = " + ud.activeIndex[findSelect]);

                        //未収得でも弾く
                        if (ud.activeIndex[findSelect] > DataSetDef.NONINDEX && _user.activeSkill.skills[ud.activeIndex[findSelect]].charge == 0 && _user.activeSkill.skills[ud.activeIndex[findSelect]].recast == 0 && ((cSE004 && _user.activeSkill.skills[ud.activeIndex[findSelect]].mp == 0) || (!cSE004 && dd.mp.now >= _user.activeSkill.skills[ud.activeIndex[findSelect]].mp)))
                        {
                            asIndex = ud.activeIndex[findSelect];
                            level = ud.unitDatas.active[findSelect].level;
                            UnityEngine.Debug.Log("セレクト  activeIndex = " + asIndex + "    level = " + level);
                            break;
                        }

                        findSelect = (findSelect < cntEnd) ? findSelect + 1 : cntStart;
                    }

                    //初期化（スキルなし）
                    asIndex = (asIndex != DataSetDef.NONINDEX) ? asIndex : 0;
                }
            }

            UnityEngine.Debug.Log("最終セレクト  activeIndex = " + asIndex + "    level = " + level);

            return asIndex;
        }

        /// <summary>
        /// アクティブスキルのマスターIndexリストを返す
        /// </summary>
        /// <returns>The active skill index.</returns>
        /// <param name="dd">DivisionData</param>
        /// <param name="level">レベル</param>
        public List<int> GetActiveSkillIndex(DivisionData dd, out List<int> level, bool checkChargeRecast = false)
        {
            // results and level are parallel lists: level[i] is the level of the skill at
            // results[i].
            List<int> results = new List<int>();
            level = new List<int>();

            UnitData ud = dd.PLAYER && dd.CheckUnits(DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP) ? dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP] : dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION];

            UnityEngine.Debug.Log("GetActiveSkillIndex()  " + dd.unique + "  checkChargeRecast = " + checkChargeRecast);

            if (ud != null)
            {
                // Scans activeIndex from 0 up to, but not including, its last entry, adding each
                // slot that holds an index.
                for (int cnt = 0; cnt < ud.activeIndex.Count - 1; cnt++)
                {
                    if (ud.activeIndex[cnt] > DataSetDef.NONINDEX)
                    {
                        results.Add(ud.activeIndex[cnt]);
                        level.Add(ud.unitDatas.active[cnt].level);
                    }
                }

                //使用可能なスキルのみリスト化
                if (checkChargeRecast)
                {
                    // Removes in place and advances i only when an entry is kept, so both lists
                    // stay aligned; the test is charge and recast both 0, with no MP check.
                    for (int i = 0; i < results.Count;)
                    {
                        if (UserDataSet.Save.activeSkill.skills[results[i]].charge == 0 && UserDataSet.Save.activeSkill.skills[results[i]].recast == 0)
                        {
                            UnityEngine.Debug.Log("候補アクティブスキル　" + UserDataSet.Save.activeSkill.skills[results[i]].datas.id + "(" + UserDataSet.Save.activeSkill.skills[results[i]].datas.name + ")  recast = " + UserDataSet.Save.activeSkill.skills[results[i]].recast + "  charge = " + UserDataSet.Save.activeSkill.skills[results[i]].charge);

                            i++;
                        }
                        else
                        {
                            //Index削除
                            results.RemoveAt(i);
                            level.RemoveAt(i);
                        }
                    }
                }
            }

            return results;
        }

        public List<int> GetActiveSkillIndexEX(DivisionData dd, out List<int> level)
        {
            List<int> results = new List<int>();
            level = new List<int>();

            UnitData ud = dd.PLAYER && dd.CheckUnits(DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP) ? dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP] : dd.units[DataSetDef.MIN_DIVISIONDATACONTROL_DIVISION];

            // Returns at most one entry, taken from slot POS_UNITDATASET_ACTIVE_EX.
            if (ud != null && ud.activeIndex[DataSetDef.POS_UNITDATASET_ACTIVE_EX] > DataSetDef.NONINDEX)
            {
                results.Add(ud.activeIndex[DataSetDef.POS_UNITDATASET_ACTIVE_EX]);
                level.Add(ud.unitDatas.active[DataSetDef.POS_UNITDATASET_ACTIVE_EX].level);
            }

            return results;
        }

        /// <summary>
        /// チャージ、リキャストにて残りターン数のあるアクティブスキルのデータリストを返す
        /// </summary>
        /// <returns>The active skills recast.</returns>
        /// <param name="dd">DivisionData</param>
        /// <param name="flgAll">If set to <c>true</c> flg all.</param>
        public List<ActiveSkillData> GetActiveSkillsRecast(DivisionData dd, bool flgAll = false)
        {
            UnityEngine.Debug.Log("GetActiveSkillsRecast()    " + dd.unique + "    flgAll = " + flgAll);

            //比較用ActiveSkillData
            List<ActiveSkillData> asList = new List<ActiveSkillData>();

            //ActiveSkillData一括取得
            List<int> level;
            // Takes every skill index the unit holds, without the charge and recast filter; the
            // levels are not needed here.
            List<int> asdIndex = FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex(dd, out level);

            // FindAll keeps the order of the shared skills list, not of asdIndex; flgAll returns
            // every matching skill, otherwise only those with recast above 0.
            if (flgAll)
            {
                asList = UserDataSet.Save.activeSkill.skills.FindAll(a => asdIndex.Contains(a.index));
            }
            else
            {
                asList = UserDataSet.Save.activeSkill.skills.FindAll(a => asdIndex.Contains(a.index) && a.recast > 0);
            }

            UnityEngine.Debug.Log("ActiveSkills  " + string.Join(", ", asList.Select((value, index) => string.Format("[{0}]{1}({2} recast({3}))", index, value.datas.id, value.datas.name, value.recast)).ToArray()));

            return asList;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// 装備を返す 0【軍師・配下装備】1【建国装備】
        /// </summary>
        /// <returns>The equip.</returns>
        /// <param name="dd">DivisionData</param>
        public List<ItemData> GetEquip(DivisionData dd)
        {
            // Index 0 holds the item for slot MIN_DIVISIONDATACONTROL_EQUIP and index 1 the item
            // for MAX_DIVISIONDATACONTROL_EQUIP; any further entries stay null.
            List<ItemData> eqList = DataSetDef.SetInitialize<ItemData>(DataSetDef.DIVISIONDATACONTROL_EQUIP, null);

            eqList[0] = GetEquip(dd, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP);
            eqList[1] = GetEquip(dd, DataSetDef.MAX_DIVISIONDATACONTROL_EQUIP);

            return eqList;
        }
        public ItemData GetEquip(DivisionData dd, int pos)
        {
            // Null when pos is outside the equip range, the slot is empty or its index is NONINDEX
            // or lower; otherwise the item is looked up by the unit's unitDatas.id.
            return (pos < DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP || pos > DataSetDef.MAX_DIVISIONDATACONTROL_EQUIP) ? null : (dd.units[pos] != null && dd.units[pos].index > DataSetDef.NONINDEX) ? _user.itemData.GetItemUDS(dd.units[pos].unitDatas.id) : null;
        }

        /// <summary>
        /// アイテムユニット「ボーナス文字やエフェクト」があるか確かめる
        /// </summary>
        /// <returns><c>true</c>, if item unit was checked, <c>false</c> otherwise.</returns>
        /// <param name="dd">DivisionData</param>
        /// <param name="itemUnitId">Item unit identifier.</param>
        public bool CheckSetItem(DivisionData dd, string itemUnitId)
        {
            bool answer = false;

            // Same slot range and skip rule as RemoveUnit by id; stops at the first match.
            for (int pos = 1; pos < DataSetDef.DIVISIONDATASET_UNITS; pos++)
            {
                if (dd.units[pos] == null || dd.units[pos].index == DataSetDef.NONINDEX)
                {
                    continue;
                }
                if (dd.units[pos].id == itemUnitId)
                {
                    answer = true;
                    break;
                }
            }

            return answer;
        }

        //----------------------------------------------------------------------
        /// <returns>The crest.</returns>
        /// <param name="dd">DivisionData</param>
        public List<UnitData> GetCrest(DivisionData dd)
        {
            List<UnitData> crests = new List<UnitData>();

            // Covers slots 1 to MAX_DIVISIONDATACONTROL_SOUSHIN inclusive and skips empty slots
            // and those with index NONINDEX or lower.
            for (int u = 1; u <= DataSetDef.MAX_DIVISIONDATACONTROL_SOUSHIN; u++)
            {
                if (dd.units[u] == null || dd.units[u].index <= DataSetDef.NONINDEX)
                {
                    continue;
                }

                // Keeps only the first unit for each id, so two slots holding the same id give one
                // entry, in slot order.
                if (crests.Find(a => a.id == dd.units[u].id) != null)
                {
                    continue;
                }

                crests.Add(dd.units[u]);
            }

            return crests;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// バリアをクリアにする
        /// </summary>
        /// <param name="dd">DivisionData</param>
        public void ClearBarrier(DivisionData dd)
        {
            // Only the HP value's barrier is reset; MP is left as it is.
            dd.hp.InitBarrier();
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// フラグ戦死のクリア
        /// </summary>
        /// <param name="dd">DivisionData</param>
        public void ClearThisAttackDeath(DivisionData dd)
        {
        }
    }
}
