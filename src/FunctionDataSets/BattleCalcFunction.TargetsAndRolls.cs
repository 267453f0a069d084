/*
 * Chooses target divisions for battle skills, decides whether another division takes the hit in
 * place of the target, and rolls hit, critical, block and resist checks, storing each result on
 * the command's defender data. It also rolls item drops, checks key-item requirements for some
 * drops, reapplies recast values to active skills run during the battle, and sorts skill IDs into
 * a small flag value. Random targeting draws from near or far weight tables. On difficulty 1 or
 * higher, some choices are fixed instead: the GetMinHPDivision or GetMinMPDivision result, or the
 * strongest cover. Most rolls compare a Calc* rate against DataSetDef.Rand1000().
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SkillConfig;
using DataSet;
using CoreSystem;

namespace FunctionDataSets
{
	/// <summary>
	/// Battle計算ファンクション
	/// </summary>
	public partial class BattleCalcFunction : FunctionDataSetBase {

		/// <summary>
		/// 敵の分隊位置取得
		/// </summary>
		/// <returns>ターゲット位置</returns>
		/// <param name="asdid">スキルID</param>
		/// <param name="myLegion">自分の分隊位置</param>
		/// <param name="pdTarget">対象PartyData</param>
		public int GetMainTargetDivisionEnemy(string asdid, int myLegion, PartyData pdTarget, int range, bool checkDeath = true) {
			// Range 0 selects the TARGET_NEAR weights and any other value selects TARGET_FAR; each
			// entry is the weight of the division slot at that index.
			List<int> te = range == 0 ? ExtraConstants.TARGET_NEAR : ExtraConstants.TARGET_FAR;
			int retLecion = DataSetDef.NONINDEX;
			// Only the listed skill IDs get a computed target. Any other ID, including the empty
			// string passed by GetMainTargetDivision, leaves retLecion at NONINDEX, so the
			// weighted draw below runs.
			if(UserDataSet.Save.gameData.difficulty >= 1) {
				switch(asdid) {
				default:
					break;
				case "SB001":
					// 回復スキル
					retLecion = GetMinHPDivision(pdTarget, true);
					break;
				case "SB002":
					// 攻撃スキル
					retLecion = GetMinHPDivision(pdTarget, false);
					break;
				case "SB003":
					// ブーストスキル
					retLecion = GetMinMPDivision(myLegion, pdTarget, true);
					break;
				}
			}
			if(retLecion == DataSetDef.NONINDEX) {
				bool ret = false;
				int nulcheck_ret = 0;
				// chk gives each slot one try. A slot is spent once drawn, even if it turns out
				// empty or dead, so the loop cannot retry it forever.
				List<int> chk = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 1);
				do {
					// 標的となる分隊位置の算出
					int mpos = UnityEngine.Random.Range(0, te.Sum());
					for(int i = 0; i < te.Count; i++) {
						mpos -= te[i];
						if(mpos <= 0) {
							if(chk[i] > 0) {
								chk[i] -= 1;
								if(pdTarget.division[i] != null && pdTarget.division[i].index > DataSetDef.NONINDEX) {
									// With checkDeath false, dead divisions can be chosen.
									if(!checkDeath || (checkDeath && !pdTarget.division[i].DEATH)) {
										nulcheck_ret = i;
										ret = true;
									}
								}
								break;
							} else {
								if(chk.Sum() <= 0) {
									nulcheck_ret = DataSetDef.NONINDEX;
									ret = true;
									break;
								}
							}
						}
					}
				} while(!ret);
				retLecion = nulcheck_ret;
			}
			return retLecion;
		}
		
		/// <summary>
		/// スキルターゲットの分隊位置取得
		/// </summary>
		/// <returns>ターゲット位置</returns>
		/// <param name="myLegion">自分の分隊位置</param>
		/// <param name="pdTarget">対象PartyData</param>
		/// <param name="dominion">スキル支配エリア（0：自身 1：敵）</param>
		/// <param name="range">スキル射程範囲（0：近距離 1：遠距離）</param>
		/// <param name="selectTarget">選択ターゲット位置</param>
		public int GetMainTargetDivision(int myLegion, PartyData pdTarget, int dominion, int range, int selectTarget = -1, bool checkDeath = true) {
			int retLecion = DataSetDef.NONINDEX;
			if(pdTarget != null) {
				// A given selectTarget is kept only when it is above NONINDEX, its slot is
				// non-null, and (with checkDeath) the division is not dead. Otherwise dominion 0
				// uses GetMinHPDivision and any other value uses the weighted enemy draw. A null
				// pdTarget returns NONINDEX.
				if((selectTarget <= DataSetDef.NONINDEX) || (pdTarget.division[selectTarget] == null) || (checkDeath && pdTarget.division[selectTarget].DEATH)) {
					if(dominion == 0) {
						retLecion = GetMinHPDivision(pdTarget, true);
					} else {
						retLecion = GetMainTargetDivisionEnemy(string.Empty, myLegion, pdTarget, range, checkDeath);
					}
				} else {
					retLecion = selectTarget;
				}
			}
			return retLecion;
		}
		
		/// <summary>
		/// ターゲットチェンジ
		/// </summary>
		/// <returns>ターゲットの分隊位置</returns>
		/// <param name="pd">PartyData</param>
		/// <param name="targetLegion">ターゲットの分隊位置</param>
		/// <param name="nonCheckLegion">攻撃者の分隊位置</param>
		/// <param name="sc024Val">性能値</param>
		/// <param name="changeRet">0：変更なし 1：単体かばい 2：複数かばい</param>
		public int CheckTargetChange(List<PartyData> pd, int targetLegion, int nonCheckLegion, out int sc024Val, out int changeRet) {
			int ret = targetLegion;
			// Each party gets PARTYDATA_BATTLEMEMBER slots in these lists, addressed as
			// ofcnt * PARTYDATA_BATTLEMEMBER + mycnt, so the index returned from this method is a
			// slot in that layout.
			List<int> powerSC023 = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER * 2, 0);
			List<int> powerSC024 = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER * 2, 0);
			// wk is scratch space for GetValueSC023/SC024. wkType marks each slot 0 for no cover,
			// 1 for SC023 only, and 2 when SC024 is positive, which overrides 1.
			List<int> wk = DataSetDef.SetInitialize<int>(4, 0);
			List<int> wkType = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER * 2, 0);
			sc024Val = 0;
			changeRet = 0;
			Debug.Log("CheckTargetChange()");
			// Only the first party skips the nonCheckLegion slot.
			for(int ofcnt = 0; ofcnt < pd.Count; ofcnt++) {
				for(int mycnt = 0; mycnt < DataSetDef.PARTYDATA_BATTLEMEMBER; mycnt++) {
					// 計算不要分隊位置はスキップ
					if((ofcnt == 0) && (mycnt == nonCheckLegion)) {
						continue;
					}
					
					// 分隊位置の分隊データがnull？
					if((pd[ofcnt].division[mycnt] == null) || (pd[ofcnt].division[mycnt].index <= DataSetDef.NONINDEX)) {
						continue;
					}
					
					//※他に宣言じゃく下でも設定しているので、理由がつかない限り消さない事
					pd[ofcnt].division[mycnt].units[0].work.CalcSC023PowerTotal = 0;
					pd[ofcnt].division[mycnt].units[0].work.CalcSC024PowerTotal = 0;
					
					// SC024「かばう」無し
					if(pd[ofcnt].division[mycnt].DEATH) {
						continue;
					}
					GetValueSC023(pd[ofcnt], pd[ofcnt].division[mycnt], wk);
					powerSC023[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] = pd[ofcnt].division[mycnt].units[0].work.CalcSC023PowerTotal = wk.Sum();
					// GetValueSC023 and GetValueSC024 write into wk, so it is zeroed after each
					// sum before it is reused.
					DataSetDef.SetList2Val(wk, 4, 0, DataSetDef.ENUM_SETPOWVAL.代入, 0);
					
					wkType[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] = powerSC023[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] > 0 ? 1 : 0;
					
					GetValueSC024(pd[ofcnt], pd[ofcnt].division[mycnt], wk);
					powerSC024[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] = pd[ofcnt].division[mycnt].units[0].work.CalcSC024PowerTotal = wk.Sum();
					wkType[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] = powerSC024[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt] > 0 ? 2 : wkType[ofcnt * DataSetDef.PARTYDATA_BATTLEMEMBER + mycnt];
					DataSetDef.SetList2Val(wk, 4, 0, DataSetDef.ENUM_SETPOWVAL.代入, 0);
				}
			}
			
			// Any SC024 candidate takes precedence over SC023. On difficulty 1 or higher the
			// largest powerSC024 wins, and a tie keeps the earlier slot; below that, a candidate
			// is picked uniformly at random.
			List<int> candidates = wkType.Select((v, i) => new { v, i }).Where(v => v.v == 2).Select(v => v.i).ToList();
			if(candidates.Count > 0) {
				Debug.Log("******  かばう発生  ******");
				
				if(UserDataSet.Save.gameData.difficulty >= 1) {
					int maxVal = powerSC024[candidates[0]];
					int changeVal = candidates[0];
					for(int i = 1; i < candidates.Count; i++) {
						if(maxVal < powerSC024[candidates[i]]) {
							maxVal = powerSC024[candidates[i]];
							changeVal = candidates[i];
						}
					}
					
					ret = changeVal;
					sc024Val = powerSC024[changeVal];
					Debug.Log("難易度ノーマル以上はスキル性能値の一番高いキャラ　ターゲット位置：" + targetLegion + "　→　" + ret);
				} else {
					ret = candidates[UnityEngine.Random.Range(0, candidates.Count)];
					sc024Val = powerSC024[ret];
					Debug.Log("難易度ノーマルより下はランダム選択：" + targetLegion + "　→　" + ret);
				}
				
				changeRet = 2;
			} else {
				// SC023 candidates roll one at a time in slot order, and the first success stops
				// the scan. sc024Val stays 0 on this path.
				candidates = wkType.Select((v, i) => new { v, i }).Where(v => v.v == 1).Select(v => v.i).ToList();
				if(candidates.Count > 0) {
					for(int i = 0; i < candidates.Count; i++) {
						int r = DataSetDef.Rand100();
						// Integer division gives a percent chance: power 250 gives 25, so the
						// target switches when Rand100 returns less than 25, and power below 10
						// never switches.
						if(r < (powerSC023[candidates[i]] / 10)) {		// 威圧ガード100:10　（1/10）
							ret = candidates[i];
							changeRet = 1;
							break;
						}
					}
				}
			}
			
			// The index is in the combined slot layout, so a slot in the second party is offset by
			// PARTYDATA_BATTLEMEMBER. With no cover, targetLegion comes back unchanged.
			return ret;
		}
		
		/// <summary>
		/// ターゲット位置取得
		/// </summary>
		/// <returns>ターゲット位置（対象なしはNONINDEX）</returns>
		/// <param name="pd">対象PartyData</param>
		private int GetTargetRandom(PartyData pd) {
			int tgt = DataSetDef.NONINDEX;
			// Picks uniformly among the divisions GetBattleMember returns and gives back that
			// division's legion, not its position in the list. With no members the result is
			// NONINDEX.
			List<DivisionData> members = GetBattleMember(pd, true, false);
			if(!members.IsNull() && members.Count > 0) {
				// 標的となる分隊位置の算出
				int mpos = UnityEngine.Random.Range(0, members.Count);
				tgt = members[mpos].legion;
			}
			return tgt;
		}
		
		/// <summary>
		/// 命中判定
		/// </summary>
		/// <returns><c>true</c> 命中 <c>false</c> 失敗</returns>
		/// <param name="com">BTLCommand情報</param>
		/// <param name="effIndex">効果インデックス</param>
		/// <param name="defIndex">防御側インデックス</param>
		public bool CheckHit(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
			// The rate is out of 1000: a rate of 850 hits when Rand1000 returns less than 850.
			int rate = CalcHit(com, effIndex, defIndex);
			
			int rnd = DataSetDef.Rand1000();
			BattleSkillWork.BTLDefData def = com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex];
			// The result is also stored in the defender entry's hit flag, found through the
			// attacker's work command.
			bool ret = (def.hit = rnd >= rate ? false : true);
			return ret;
		}
		
		/// <summary>
		/// スキル実行
		/// </summary>
		/// <param name="sc">スキル情報</param>
		/// <param name="st">スタートISkillコンポーネント</param>
		/// <param name="ed">終了ISkillコンポーネント</param>
		private void ExecSkillsControl(SkillsControl sc, int st, int ed) {
			// Runs execCalac on skills from index st up to ed-1, cut off at the list length; st at
			// or above ed runs nothing.
			for(int i = st; (i < sc.skill.Count) && (i < ed); i++) {
				sc.skill[i].execCalac();
			}
		}
		
		/// <summary>
		/// クリティカル判定
		/// </summary>
		/// <returns><c>true</c> クリティカル発生 <c>false</c> クリティカル発生なし</returns>
		/// <param name="com">BTLCommand情報</param>
		/// <param name="effIndex">効果インデックス</param>
		/// <param name="defIndex">防御側インデックス</param>
		public bool CheckCR(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
			int rate = CalcCritical(com, effIndex, defIndex);
			
			int rnd = DataSetDef.Rand1000();
			BattleSkillWork.BTLDefData def = com.defDataList[effIndex].defData[defIndex];
			// Stores the result in the defender's critical flag, which CheckBlock and
			// CheckRegistry read later.
			bool ret = (def.critical = rnd >= rate ? false : true);
			return ret;
		}
		
		/// <summary>
		/// ブロック判定
		/// </summary>
		/// <returns><c>true</c> ブロック発生 <c>false</c> ブロック発生なし</returns>
		/// <param name="com">BTLCommand情報</param>
		/// <param name="effIndex">効果インデックス</param>
		/// <param name="defIndex">防御側インデックス</param>
		public bool CheckBlock(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
			int rate = CalcBlock(com, effIndex, defIndex);
			
			int rnd = DataSetDef.Rand1000();
			BattleSkillWork.BTLDefData def = com.defDataList[effIndex].defData[defIndex];
			// Block is forced false when this defender already has a critical, so CheckCR must run
			// first for that rule to apply.
			bool ret = (def.block = com.defDataList[effIndex].defData[defIndex].critical ? false : rnd >= rate ? false : true);
			return ret;
		}

		/// <summary>
		/// レジスト判定
		/// </summary>
		/// <returns><c>true</c> 成功 <c>false</c> 失敗</returns>
		/// <param name="com">BTLCommand情報</param>
		/// <param name="effIndex">効果インデックス</param>
		/// <param name="defIndex">防御側インデックス</param>
		public bool CheckRegistry(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
			int rate = CalcResist(com, effIndex, defIndex);
			
			BattleSkillWork.BTLDefData def = com.defDataList[effIndex].defData[defIndex];
			// As with block, a stored critical forces resist to false.
			bool ret = (def.resist = com.defDataList[effIndex].defData[defIndex].critical ? false : DataSetDef.Rand1000() >= rate ? false : true);
			return ret;
		}
		
		/// <summary>
		/// 対抗レジスト判定
		/// </summary>
		/// <returns><c>true</c> 成功 <c>false</c> 失敗</returns>
		/// <param name="ini">BTLInitiative情報</param>
		/// <param name="effIndex">効果インデックス</param>
		/// <param name="defIndex">防御側インデックス</param>
		public bool CheckAntiRegistry(BTLInitiative ini, int effIndex, int defIndex) {
			int rate = CalcAntiRegistry(ini, effIndex, defIndex);
			
			int rnd = DataSetDef.Rand1000();
			// Unlike the other checks, this one stores the result nowhere; only the return value
			// carries it.
			bool ret = rnd >= rate ? false : true;
			return ret;
		}

		/// <summary>
		/// ドロップ判定
		/// </summary>
		/// <param name="pdatk">攻撃側PartyData</param>
		/// <param name="pddef">防御側PartyData</param>
		public void CheckDropItem(PartyData pdatk, PartyData pddef) {
			// The drop data, frame and rate lists read below come from pdatk.work.com after
			// CalcDropRate runs.
			CalcDropRate(pdatk, pddef);
			List<DropDataSet> dds = pdatk.work.com.dropData;
			List<int> idx = pdatk.work.com.dropFrame;
			List<int> rate = pdatk.work.com.dropRate;
			// The drop list is replaced on every call, so results from an earlier call are
			// discarded.
			List<DropItem> ret = pdatk.work.com.drop = new List<DropItem>();
			
			Debug.Log("dropFrame = " + string.Join(", ", idx.Select((value, index) => string.Format("[{0}]{1})", index, value)).ToArray()));
			foreach(var v in dds) {
				Debug.Log(v.id + "    " + string.Join(", ", v.drops.Select((value, index) => string.Format("[{0}]{1}({2}:{3}))", index, value.id, value.name, value.rate)).ToArray()));
			}
			
			for(int i = 0; i < rate.Count; i++) {
				Debug.Log("dropRate[" + i + "] = " + rate[i]);
				int rnd = DataSetDef.Rand1000();
				Debug.Log("rnd = " + rnd);
				// Each rate entry gets its own Rand1000 roll, and the comparison includes the rate
				// itself.
				if(rnd <= rate[i]) {
					// Each drop set has two rate entries: entry i uses set i/2 and frame idx[i%2],
					// so i = 3 reads set 1 at frame idx[1].
					int ddsIdx = i / 2;
					int frmIdx = idx[i % 2];
					Debug.Log("ドロップアイテムは " + dds[ddsIdx].drops[frmIdx].id + "(" + dds[ddsIdx].drops[frmIdx].name + ")");

					if(CheckGetDropItem(dds[ddsIdx].drops[frmIdx])) {
						DropItem item;
						// A drop whose id is already in the list adds its number to that entry
						// instead of adding a second one.
						if((item = ret.Find(a => a.id == dds[ddsIdx].drops[frmIdx].id)) != null) {
							item.number += dds[ddsIdx].drops[frmIdx].number;
						} else {
							ret.Add(new DropItem(dds[ddsIdx].drops[frmIdx]));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// ドロップ判定（依存アイテム存在判定）
		/// </summary>
		/// <returns><c>true</c> 取得可能、<c>false</c> 依存アイテムが無いなどで取得不可</returns>
		/// <param name="dropItem">ドロップアイテム情報</param>
		private bool CheckGetDropItem(DropItem dropItem) {
			bool ret = true;
			// Only ids starting with "g" are checked; all others are always allowed. Substring(0,
			// 1) needs a non-empty id.
			string prefix = dropItem.id.Substring(0, 1);
			if(prefix == "g") {
				UnitData soushin = _user.unitData.GetSoushinDic(dropItem.id);
				// When the found unit's mother is at or above the key threshold, the drop is
				// allowed only if every dropKeyItem entry for that mother passes. An entry passes
				// when the weakening flag is set, or its item is found, open and held with number
				// above 0. If no entries match, FindAll returns an empty list and the result stays
				// false.
				if(soushin != null && soushin.unitDatas.mother >= DataSetDef.VAL_UNITDATASET_MOTHER_KEY01) {
					// キーアイテムをもっている親元の親（大元）の判定
					ret = false;
					List<ExtraConstants.IdValue> dk = ExtraConstants.dropKeyItem.FindAll(a => a.val == soushin.unitDatas.mother);
					if(!dk.IsNull()) {
						foreach(var item in dk) {
							ItemData keyItem = _user.itemData.GetItem(item.id);
							if(!keyItem.IsNull()) {
								if(UserDataSet.Save.gameData.weakening || (keyItem.open && keyItem.number > 0)) {
									ret = true;
									continue;
								}
							}
							ret = false;
							break;
						}
					}
				}
			}
			return ret;
		}
		
		/// <summary>
		/// 実行済みスキルデータ初期化
		/// </summary>
		private void InitRunActiveSkill() {
			runActiveSkill = new List<RunActiveSkill>();
		}
		
		/// <summary>
		/// 実行済みスキルのリキャスト値再設定
		/// 　ASD011ブレイブ・ハート・ブレイブで設定されたリキャスト値が、当該戦闘中に使ったアクティブスキルにも適応される仕様に対応
		/// 　戦闘中にセットされたバフ・デバフを排除及び戦闘終了時にセットされたリキャスト値の判定を行う前に呼ぶ必要あり
		/// </summary>
		public void SetRunActiveSkillRecast() {
			// Each recorded skill first gets SetRecast, then its stored valSE020 is added on top.
			// Per the summary, this must run before battle buffs are cleared.
			for(int i = 0; i < runActiveSkill.Count; i++) {
				runActiveSkill[i].asd.SetRecast();
				runActiveSkill[i].asd.recast += runActiveSkill[i].valSE020;
			}
		}

		/// <summary>
		/// 与えられたリスト内に、指定文字を含んだ要素がある有無の確認
		/// </summary>
		/// <param name="strlst">対象リスト</param>
		/// <param name="chkId">チェック内容</param>
		/// <param name="startWithCount">文字数</param>
		private bool CheckIdinList(List<string> strlst, string chkId, int startWithCount) {
			bool ret = false;
			if(!strlst.IsNull() && strlst.Count > 0 && !chkId.IsEmpty()) {
				string[] lst = strlst.Where(a => !a.IsEmpty()).ToArray();
				// Entries longer or shorter than startWithCount match when chkId is their prefix.
				// Entries of exactly that length match when they are a prefix of chkId. With 2,
				// "SE" matches "SE020", while "SA001" matches "SA001" or "SA". Empty entries are
				// dropped, and a null or empty list or empty chkId gives false.
				if(lst.Where(a => a.Length != startWithCount ? a.StartsWith(chkId) : chkId.StartsWith(a)).ToArray().Length > 0) {
					ret = true;
				}
			}
			return ret;
		}

		/// <summary>
		/// ビーコンのチェック
		/// </summary>
		private int CheckBTLCheckYM(string skillId) {
			int beaconNo = 0;
			
			// ビーコン用第一カテゴリチェック
			List<string> lstId = new List<string>();
			lstId.Add("SE");
			
			// ビーコン用第三カテゴリチェック
			List<string> lstSkillId = new List<string>();
			lstSkillId.Add("SA001");
			lstSkillId.Add("SA009");
			lstSkillId.Add("SA010");
			lstSkillId.Add("SA011");
			lstSkillId.Add("SA012");
			lstSkillId.Add("SC019");
			lstSkillId.Add("SC020");
			lstSkillId.Add("SC021");
			lstSkillId.Add("SC031");
			lstSkillId.Add("SE");
			lstSkillId.Add("AC009");
			lstSkillId.Add("AC010");
			lstSkillId.Add("AC011");
			lstSkillId.Add("AC012");
			lstSkillId.Add("AB004");
			lstSkillId.Add("AB005");
			lstSkillId.Add("AB006");
			lstSkillId.Add("AC028");

			int startWithCount = 2;
			// The result ranges from 0 to 3: +2 for an "SE" prefix and +1 for a match in the
			// second list. "SE" is in both lists, so any SE id yields 3.
			if(CheckIdinList(lstId, skillId, startWithCount)) {
				beaconNo += 2;
			}
			
			if(CheckIdinList(lstSkillId, skillId, startWithCount)) {
				beaconNo += 1;
			}
			
			return beaconNo;
		}
		
		/// <summary>
		/// 防具無効系の影響を受けるかどうかのチェック
		/// （影響を受けたらリストに積んでリターンする）
		/// </summary>
		/// <param name="com">攻撃側BTLCommand</param>
		/// <param name="effectIndex">効果インデックス</param>
		/// <param name="mod">Mod値</param>
		/// <param name="parIndex">部隊インデックスリスト</param>
		/// <param name="divIndex">分隊インデックスリスト</param>
		private void BTLCheckYM(BattleSkillWork.BTLCommand com, int effectIndex, int mod, ref List<int> parIndex, ref List<int> divIndex) {
			Debug.Log("BTLCheckYM()");
			if(com.atk != null) Debug.Log("atk = " + com.atk.unique);
			if(com.asd != null) Debug.Log("asd = " + com.asd.datas.name);
			if(com.defDataList != null) { 
				if(com.defDataList.Count > 0) {
					if(com.defDataList[effectIndex].defData != null) {
						if(com.defDataList[effectIndex].defData.Count > 0) {
							if(com.defDataList[effectIndex].defData[0] != null) {
								Debug.Log("com.defDataList[effectIndex].defData[0] は設定されている");
							} else {
								Debug.Log("com.defDataList[effectIndex].defData[0] = null");
							}
						} else {
							Debug.Log("com.defDataList[effectIndex].defData.Count = 0");
						}
					} else {
						Debug.Log("com.defDataList[effectIndex].defData = null");
					}
				} else {
					Debug.Log("com.defDataList.Count = 0");
				}
			} else {
				Debug.Log("com.defDataList = null");
			}
			Debug.Log("asd = " + com.asd.datas.name);
			// The first defender decides the mode: when it has a tarParty, the first-time check is
			// keyed by party, otherwise by division.
			bool party = com.defDataList[effectIndex].defData[0].tarParty != null;
			for(int i = 0; i < com.defDataList[effectIndex].defData.Count; i++) {
				int pKey;
				bool res;
				
				// チェック済みかどうかの判定
				if(party) {
					// 部隊インデックスを使用する場合
					pKey = (com.defDataList[effectIndex].defData[i].tarParty.EnemyPartyData == null) ? com.defDataList[effectIndex].defData[i].tarParty.index : com.defDataList[effectIndex].defData[i].tarParty.index + 1000;
					res = !parIndex.Contains(pKey);
				} else {
					// 分隊インデックスを使用する場合
					pKey = !com.defDataList[effectIndex].defData[i].def.PLAYER ? com.defDataList[effectIndex].defData[i].def.index + 10000 : com.defDataList[effectIndex].defData[i].def.index;
					// res is true only the first time a key is met. It is passed to CheckYobou,
					// and the ref lists carry the keys across calls.
					res = !divIndex.Contains(pKey);
				}
				
				// ビーコン計算
				FunctionDataSet.Instance.battleCalcF.CheckYobou(com.pdatk, com.atk, com.skills.skills, effectIndex, i, !party ? null : com.defDataList[effectIndex].defData[i].tarParty, !party ? com.defDataList[effectIndex].defData[i].def : null, mod, res);
				
				// 被ダメージとビーコン回数の設定
				com.defDataList[effectIndex].defData[i].damageYM = !party ? com.defDataList[effectIndex].defData[i].RUNNegateSkill : com.defDataList[effectIndex].defData[i].RUNNegateSkill;
				// A key is recorded only when negateSkill[1] or [2] reports flgSubUseCount; only
				// then do later defenders with the same key get res false.
				if(com.defDataList[effectIndex].defData[i].negateSkill[2].flgSubUseCount || com.defDataList[effectIndex].defData[i].negateSkill[1].flgSubUseCount) {
					if(party) {
						parIndex.Add(pKey);
					} else {
						divIndex.Add(pKey);
					}
				}
			}
		}

		/// <summary>
		/// 防具無効化初期化
		/// </summary>
		/// <param name="pdlst">PartyDataリスト</param>
		public void BTLNegateInit(params PartyData[] pdlst) {
		}
		
		/// <summary>
		/// SC024対象者と性能値計算
		/// </summary>
		/// <param name="ini">BTLInitiative情報</param>
		/// <returns>性能値</returns>
		private int CheckProcSC023024(BTLInitiative ini) {
			List<string> checkValue = new List<string>(){"SA001"};
			int skillIndex = ini.asd.datas.effect.FindIndex(a => checkValue.Contains(a.id));
			List<DivisionData> targetDivisions = new List<DivisionData>();
			List<PartyData> targetParty = new List<PartyData>();
			int powerVal = 0;
			
			// def2 is cleared first, so a target left from an earlier command does not carry over
			// when no SA001 effect with scope 0 applies.
			ini.atk.units[0].work.com.def2 = null;
			
			if(skillIndex > DataSetDef.NONINDEX && ini.asd.datas.effect[skillIndex].scope == 0) {
				// When GetTarget succeeds, the first division it returns becomes def2, and
				// CheckProcAC008 then targets around def2 instead of ini.def.
				if(FunctionDataSet.Instance.battleCalcF.GetTarget(ini.atk, ini.atk.units[0].work.com.pdatk, ini.atkdef, ini.def, ini.atk.units[0].work.com.pddef, ini.asd, skillIndex, true, ref targetDivisions, ref targetParty, ref powerVal)) {
					ini.atk.units[0].work.com.def2 = targetDivisions[0];
				}
			}
			return powerVal;
		}
		
		/// <summary>
		/// SA008対象者の特定と実行
		/// </summary>
		/// <param name="ini">BTLInitiative情報</param>
		private void CheckProcAC008(BTLInitiative ini) {
			List<string> checkValue = new List<string>(){"SA001"};
			int skillIndex = ini.asd.datas.effect.FindIndex(a => checkValue.Contains(a.id));
			List<DivisionData> targetDivisions = new List<DivisionData>();
			List<PartyData> targetParty = new List<PartyData>();
			int powerVal = 0;
			
			List<int> wk = DataSetDef.SetInitialize<int>(4, 0);
			GetValueSA008(null, ini.atk, wk);
			int sum = wk.Sum();
			// Runs only when GetValueSA008 gives a positive total and an SA001 effect exists.
			// Party targets take precedence over division targets when both lists are filled.
			if(sum > 0 && skillIndex > DataSetDef.NONINDEX) {
				FunctionDataSet.Instance.battleCalcF.GetTarget(ini.atk, ini.atk.units[0].work.com.pdatk, ini.atkdef, ini.atk.units[0].work.com.def2 == null ? ini.def : ini.atk.units[0].work.com.def2, ini.atk.units[0].work.com.pddef, ini.asd, skillIndex, true, ref targetDivisions, ref targetParty, ref powerVal);
				List<SkillsControl> lsc = new List<SkillsControl>();
				if(targetParty != null && targetParty.Count > 0) {
					for(int i = 0; i < targetParty.Count; i++) {
						lsc.Add(targetParty[i].skills.skills);
					}
				} else if(targetDivisions != null && targetDivisions.Count > 0) {
					for(int i = 0; i < targetDivisions.Count; i++) {
						lsc.Add(targetDivisions[i].units[0].skills.skills);
					}
				}
				
				_funcDS.skillsControlF.ProcSA008(ini.atk.units[0], lsc, sum);
			}
		}
		
		/// <summary>
		/// 分隊ごとのMP消費計算
		/// </summary>
		/// <param name="pd">計算対象のPartyData</param>
		/// <param name="dd">計算対象の分隊データ</param>
		public void CalcCostMpDivision(PartyData pd, DivisionData dd) {
			// For each unit slot, skips empty units and unused active indexes, and charges
			// CalcCostMp for every remaining active skill against the same party and division.
			foreach(int i in Enumerable.Range(0, DataSetDef.DIVISIONDATASET_UNITS)) {
				if(dd.units[i] == null || dd.units[i].index <= DataSetDef.NONINDEX) continue;
				foreach(int asdIndex in dd.units[i].activeIndex) {
					if(asdIndex <= DataSetDef.NONINDEX) continue;
					CalcCostMp(_user.activeSkill.skills[asdIndex], pd, dd);
				}
			}
		}
	}
}
