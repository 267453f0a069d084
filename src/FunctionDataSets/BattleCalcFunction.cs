/*
 * Computes two battle measurements, skill activation speed (initiative) and hit value, for an
 * attacking division against a target. Both follow the same path: clear a correction list in the
 * leading unit's work (units[0]), let GetValue helpers add ability, buff, debuff and party values
 * into its slots, clamp each slot, then scale a base value in per-mille steps and clamp the
 * result. CalcHit must call CheckCondAll before it reads the target's condFlg, because that call
 * is what writes the flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DataSet;
using SkillConfig.Effect;
using SkillConfig;

namespace FunctionDataSets
{
	/// <summary> 戦闘演算FDS </summary>
	public partial class BattleCalcFunction : FunctionDataSetBase
	{
		// 一時保存データ
		public int initiativeExecIndex;

		public List<int> gaugeCount;

		public bool flgAssaultchain;

		public bool flgAssaultchainExec;

		public List<int> assaultChainMember;

		public List<int> assaultChainList;

		public List<int> assaultChainStarter;

		/// <summary>戦闘演算の起動</summary>
		public List<RunActiveSkill> runActiveSkill;

		/// <summary>
		/// Starts as an empty list, while the other list fields have no initializer and stay null
		/// until assigned.
		/// </summary>
		public List<BTLInitiative> initiativeData = new List<BTLInitiative>();

		/// <summary>指定した桁で四捨五入する</summary>
		/// <param name="val">対象の値</param>
		/// <param name="digit">判定する桁</param>
		/// <returns>丸めた値</returns>
		public int CalcRound(int val, int digit)
		{
			// Integer division cuts off the digits below position digit, and the digit kept last
			// is then bumped if it is 5 or more. For example, val=1250 and digit=2 give 125, then
			// 126, then 1260; val=1234 gives 1230. A negative val yields a negative lastDigit, so
			// it is never bumped.
			int result = val / (int)Math.Pow(10, digit - 1);
			int lastDigit = result % 10;
			result = lastDigit <= 4 ? result : result + 1;
			result *= (int)Math.Pow(10, digit - 1);
			return result;
		}

		# region 測定値：速度

		/// <summary>
		/// チーム・陣営におけるスキル発動速度の効果値を演算する
		/// </summary>
		/// <param name="ini">発動速度の演算データ</param>
		/// <returns>スキル発動速度の最終値</returns>
		private int CalcInitiative(BTLInitiative ini)
		{
			// Raw value is the skill's speed (1 under SC018) plus the technique value, plus a
			// random step of 10 × 0 up to floor(sqrt(tec))−1, because Unity's int Range excludes
			// its upper bound.
			var atk = ini.atk;
			var asd = ini.asd;
			var pdatk = atk.units[0].work.com.pdatk;

			//特殊判定
			int val;
			//SC018：側面突撃
			if (_funcDS.skillsControlF.CheckSC018(pdatk, atk))
			{
				// Only the speed term is replaced, and the unit is flagged. Technique, the random
				// step and all corrections still apply afterwards.
				val = 1;
				atk.units[0].work.com.flgSC018 = true;
			}
			else
			{
				//計算式：発動速度（対象スキルの測定値）＋技術値＋Ｒ（0～技術値の平方根）
				val = asd.datas.speed;
			}

			//発動速度の係数
			int defDat = 1000 + ExtraConstants.VAL_INITIATIVE_RATE_COEFF + ExtraConstants.VAL_INITIATIVE_RATE_COEFF_PARTY;

			//発動速度（対象スキルの測定値）＋技術値
			val += atk.status.tec;

			//Ｒ（0～技術値の平方根）
			val += UnityEngine.Random.Range(0, (int)Mathf.Sqrt(atk.status.tec)) * 10;

			//戦闘に関わるデータをワークに保存
			atk.units[0].work.ClearValAtkInitiative();
			// GetValueInitiative adds into the list rather than assigning, so the list has to be
			// cleared just before this call or values from an earlier calculation would pile up.
			GetValueInitiative(pdatk, atk, atk.units[0].work.valAtkInitiative);
			var valAtkInitiative = atk.units[0].work.valAtkInitiative;

			//制限解除
			LimitCorrectionValInitiative(valAtkInitiative);

			// Per-mille multiplier: ability, buff and party raise it, debuff lowers it.
			var atkDat = 1000
				+ valAtkInitiative[0]
				+ valAtkInitiative[1]
				- valAtkInitiative[2]
				+ valAtkInitiative[3]
				;
			// The multiplier is rounded half away from zero, and the coefficient step truncates.
			// For example, val=500 with atkDat=1100 gives 550, which is then multiplied by
			// defDat/1000 before clamping.
			val = (int)Math.Round((double)val * atkDat / 1000.0, MidpointRounding.AwayFromZero);
			val *= defDat;
			val /= 1000;

			//最小値・最大値
			val = Math.Min(ExtraConstants.MAX_INITIATIVE_VALUE, Math.Max(ExtraConstants.MIN_INITIATIVE_VALUE, val));

			// The result is stored on ini as well as returned.
			return ini.val = val;
		}

		/// <summary>効果値の合計を制限する</summary>
		/// <param name="datlst">允許値リスト</param>
		private void LimitCorrectionVal(List<int> datlst)
		{
			// Slots are 0 ability, 1 buff, 2 debuff and 3 party, so the list needs at least four
			// entries. Slot 4, condition, is clamped only when the list has exactly five.
			datlst[0] = Math.Min(ExtraConstants.MAX_CORRECTION_ABILITY_TOTAL, Math.Max(ExtraConstants.MIN_CORRECTION_ABILITY_TOTAL, datlst[0]));
			datlst[1] = Math.Min(ExtraConstants.MAX_CORRECTION_BUFF_TOTAL, Math.Max(ExtraConstants.MIN_CORRECTION_BUFF_TOTAL, datlst[1]));
			datlst[2] = Math.Min(ExtraConstants.MAX_CORRECTION_DEBUFF_TOTAL, Math.Max(ExtraConstants.MIN_CORRECTION_DEBUFF_TOTAL, datlst[2]));
			datlst[3] = Math.Min(ExtraConstants.MAX_CORRECTION_PARTY_TOTAL, Math.Max(ExtraConstants.MIN_CORRECTION_PARTY_TOTAL, datlst[3]));
			if (datlst.Count == 5)
				datlst[4] = Math.Min(ExtraConstants.MAX_CORRECTION_CONDITION, Math.Max(ExtraConstants.MIN_CORRECTION_CONDITION, datlst[4]));
		}

		/// <summary>効果値の合計を制限する</summary>
		/// <param name="datlst">允許値リスト</param>
		private void LimitCorrectionValInitiative(List<int> datlst)
		{
			// Uses initiative-specific bounds and clamps only the first four slots.
			datlst[0] = Math.Min(ExtraConstants.MAX_CORRECTION_ABILITY_TOTAL_INITIATIVE, Math.Max(ExtraConstants.MIN_CORRECTION_ABILITY_TOTAL_INITIATIVE, datlst[0]));
			datlst[1] = Math.Min(ExtraConstants.MAX_CORRECTION_BUFF_TOTAL_INITIATIVE, Math.Max(ExtraConstants.MIN_CORRECTION_BUFF_TOTAL_INITIATIVE, datlst[1]));
			datlst[2] = Math.Min(ExtraConstants.MAX_CORRECTION_DEBUFF_TOTAL_INITIATIVE, Math.Max(ExtraConstants.MIN_CORRECTION_DEBUFF_TOTAL_INITIATIVE, datlst[2]));
			datlst[3] = Math.Min(ExtraConstants.MAX_CORRECTION_PARTY_TOTAL_INITIATIVE, Math.Max(ExtraConstants.MIN_CORRECTION_PARTY_TOTAL_INITIATIVE, datlst[3]));
		}

		#endregion

		#region 測定値：命中

		/// <summary>
		/// 対象１～対象３から命中の効果値を演算する
		/// </summary>
		/// <param name="com">戦闘コマンド</param>
		/// <param name="effIndex">効果リストの番号</param>
		/// <param name="defIndex">部隊リスト（防）の番号</param>
		/// <returns>命中の最終値、０：ミス</returns>
		private int CalcHit(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
		{
			// 1000 is returned unchanged when no hit check applies or the attacker is infallible.
			// 0 means a miss.
			int val = 1000;
			DivisionData atk = com.atk;
			// The target is entry defIndex of the defender list for effect effIndex.
			DivisionData def = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
			ActiveSkillData asd = atk.units[0].work.com.asd;
			SkillsControl skill = atk.units[0].work.com.skills.skills;
			PartyData pdatk = atk.units[0].work.com.pdatk;
			PartyData pddef = atk.units[0].work.com.pddef;

			//防御側の回避数値をクリアしておく
			def.units[0].work.ClearValDefHide();

			//ステータス・バフ異常の有無をチェック
			CheckCondAll(com, effIndex, defIndex);

			//命中判定は通常攻撃およびカテゴリがスキル攻撃のみ（SA001)
			if (com.attackType == 0 && CheckHitCheck(asd, effIndex))
			{
				// When CheckInfallible is true, every correction step is skipped and val stays
				// 1000.
				if (!_funcDS.skillsControlF.CheckInfallible(pdatk, atk, skill))
				{
					//戦闘に関わるデータをワークに保存
					atk.units[0].work.ClearValAtkHit();
					var valAtkHit = atk.units[0].work.valAtkHit;

					// condFlg[1] comes from CheckSE007 in CheckCondAll. A Rand1000 draw below 250
					// turns the attack into a miss.
					bool flgPhantom = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[1];
					if (flgPhantom && DataSetDef.Rand1000() < 250)
						//対象を幻影状態にするスキルの効果がランダムで発生する
						val = 0;
					else
					{
						bool SE002 = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[2];
						bool flgRangeAttack = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[3];
						bool FLY = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[4];
						bool flgFind = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[5];
						bool HIDE = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[6];

						//防御側の回避数値をクリアしておく
						def.units[0].work.ClearValDefHit();
						var valDefHit = def.units[0].work.valDefHit;

						// Slot 2 of the attacker is subtracted in the sum below, so SE002 lowers
						// the hit value by 100 before scaling.
						if (SE002) { valAtkHit[2] += 100; }
						//SE007に対しHIDEは無効
						if (flgRangeAttack) { }
						else if (FLY) { GetValueFly(pddef, def, valDefHit); }

						//SE008に対しHIDEは無効
						if (flgFind) { }
						else if (HIDE)
						{
							//防御側の能動スキル効果による命中補正値を加算する
							GetValueHide(pddef, def, def.units[0].work.valDefHide);
							// The hide corrections are added slot by slot into the defender list,
							// and the combined list is assigned back.
							valDefHit = DataSetDef.SetList2List(valDefHit, def.units[0].work.valDefHide, DataSetDef.ENUM_SETPOWVAL.加算);
						}

						//回避スキル・回避バフ・回避シナジー同調値
						//無効スキル，回避バフ，回避シナジー同調値，地形効果による命中補正値を補正する
						GetValueAvoid(pddef, def, valDefHit);

						//制限解除
						LimitCorrectionVal(valAtkHit);
						// The sum below reads index 4 of both lists, so both need five entries,
						// and slot 4 is clamped only then.
						LimitCorrectionVal(valDefHit);

						//命中の係数
						int defDat = 1000
							+ ExtraConstants.VAL_HIT_RATE_COEFF_ATK
							+ ExtraConstants.VAL_HIT_RATE_COEFF_DEF
							+ ExtraConstants.VAL_HIT_RATE_COEFF_SPECIAL
							;
						//攻撃側の技能・バフ・ﾈｶﾞﾃｨﾌ・シナジー同調値
						//防御側の技能・バフ・ﾈｶﾞﾃｨﾌ・シナジー同調値
						//最小値（攻撃側の地形）・最大値（防御側の地形）
						val +=
							valAtkHit[0] - valDefHit[0]
							+ valAtkHit[1] - valDefHit[1]
							- valAtkHit[2] + valDefHit[2]
							+ valAtkHit[3] - valDefHit[3]
							+ valAtkHit[4] - valDefHit[4];
						// For example, attacker ability 100 against defender buff 50 gives 1050
						// before the coefficient, which is scaled by defDat/1000 with truncation
						// and then clamped.
						val *= defDat;
						val /= 1000;

						//最小値・最大値
						val = Math.Min(ExtraConstants.MAX_HIT_VALUE, Math.Max(ExtraConstants.MIN_HIT_VALUE, val));
					}
				}
			}

			return val;
		}

		/// <summary>
		/// 防・対象に対し、防（対象）が持つスキル異常を調査して記録する
		/// </summary>
		/// <param name="com">戦闘コマンド</param>
		/// <param name="effIndex">効果リストの番号</param>
		/// <param name="defIndex">部隊リスト（防）</param>
		private void CheckCondAll(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
		{
			// Writes flags 1 to 6 into the target's condFlg. Slot 0 is not touched here.
			DivisionData atk = com.atk;
			DivisionData def = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
			ActiveSkillData asd = atk.units[0].work.com.asd;
			SkillsControl skill = atk.units[0].work.com.skills.skills;
			PartyData pdatk = atk.units[0].work.com.pdatk;
			PartyData pddef = atk.units[0].work.com.pddef;

			//幻影状態
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[1] = _funcDS.skillsControlF.CheckSE007(pdatk, atk);
			//未来視
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[2] = _funcDS.skillsControlF.CheckSE002(pdatk, atk);
			//遠隔攻撃
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[3] = _funcDS.skillsControlF.CheckRangeAttack(pdatk, atk, skill);
			// A skill with range 1 counts as ranged even when CheckRangeAttack returns false,
			// which makes CalcHit skip the defender's fly correction.
			if (asd.datas.range == 1)
				atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[3] = true;
			//飛行状態
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[4] = _funcDS.skillsControlF.CheckFly(pddef, def);
			//未来視破り
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[5] = _funcDS.skillsControlF.CheckFind(pdatk, atk, skill);
			//隠密状態
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[6] = _funcDS.skillsControlF.CheckHide(pddef, def);
		}

		/// <summary>命中判定の必要なスキルかチェックする</summary>
		/// <param name="asd">スキルデータ</param>
		/// <param name="effIndex">効果合計リスト</param>
		private bool CheckHitCheck(ActiveSkillData asd, int effIndex)
		{
			// Only an SA001 effect whose skill has category 0 and type 0 needs a hit check. Any
			// other effect id yields false.
			bool resultFlg = false;
			string eff_skillId = asd.datas.effect[effIndex].id;

			switch (eff_skillId)
			{
				case "SA001": if (asd.datas.category == 0 && asd.datas.type == 0) resultFlg = true; break;
			}

			return resultFlg;
		}

		#endregion

		public void ClearWorkSC016(DataSet.DivisionData dd)
		{
			// A null division, or one whose index is not above NONINDEX, is left untouched.
			if (dd != null && dd.index > DataSetDef.NONINDEX)
			{
				// Writes into two entries of CalcSC016 from position 0, using assignment mode.
				DataSetDef.SetList2Val(dd.units[0].work.CalcSC016, 2, 0, DataSetDef.ENUM_SETPOWVAL.代入, new int[2]);
			}
		}

		#region 技能実行時の効果値計算メソッド：Setup全体バフ・全体デバフで基礎となる数値を作成する

		#region 測定値：速度

		/// <summary>
		/// 特殊効果・陣営能動値を取得する
		/// </summary>
		/// <param name="pdatk"></param>
		/// <param name="atk"></param>
		/// <param name="val"></param>
		public void GetValueInitiative(PartyData pdatk, DivisionData atk, List<int> val)
		{
			// Ability is summed over every non-null unit, while buff comes from the leading unit
			// only. All four slots are added to, not overwritten.
			val[0] += atk.units.Where(a => a != null).Sum(a => a.work.CalcAC025[0]);

			val[1] += atk.units[0].work.CalcSC022[0];

			val[2] += atk.units[0].work.CalcSE019[0] + pdatk.work.CalcSE019[0];
			val[3] += pdatk.work.CalcAC025[0] + pdatk.work.CalcSC022[0];
		}

		#endregion

		#region 測定値：命中

		/// <summary>
		/// 遠距離攻撃の特殊効果・陣営能動値を取得する
		/// </summary>
		/// <param name="pdatk"></param>
		/// <param name="atk"></param>
		/// <param name="val"></param>
		public void GetValueRangeAttack(PartyData pdatk, DivisionData atk, List<int> val)
		{
			// Slot 2, debuff, is left unchanged for ranged attacks.
			val[0] += atk.units.Where(a => a != null).Sum(a => a.work.CalcAC004[0]);

			val[1] += atk.units[0].work.CalcSA005[0] + atk.units[0].work.CalcSC009[0];
			val[3] += pdatk.work.CalcAC004[0] + pdatk.work.CalcSC009[0];
		}

		/// <summary>
		/// 防御側が飛行状態にされないか計算する
		/// </summary>
		/// <param name="pddef">防（集団）</param>
		/// <param name="def">防（部隊）</param>
		/// <param name="val">命中の計算する配列</param>
		public void GetValueFly(PartyData pddef, DivisionData def, List<int> val)
		{
			// The fly correction goes into the defender's hit list, so in CalcHit it is subtracted
			// from the attacker's side. Slots 2 and 4 are unchanged.
			val[0] += def.units.Where(a => a != null).Sum(a => a.work.CalcAB002[0]);

			val[1] += def.units[0].work.CalcSC011[0];
			val[3] += pddef.work.CalcAB002[0] + pddef.work.CalcSC011[0];
		}

		#endregion

		#endregion
	}
}
