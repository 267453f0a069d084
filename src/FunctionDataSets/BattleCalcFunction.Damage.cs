/*
 * Works out how much damage one skill effect deals to one defender. CalcDamageDef runs first on a
 * hit: it sums the defender's per-attribute defense modifiers into valDefDamage and its damage-cut
 * values into valDefDamCut, both on def.units[0].work. CalcDamage then reads those work lists,
 * together with the attacker's valAtkDamage and valAtkDamCut. It either multiplies a base value
 * through a chain of per-mille factors or takes a fixed power, and returns a list indexed by
 * RetDefDamage. CheckSC026 and DecSC026 check and spend the shield skill's use counts, and
 * ExtraDamageProc rewrites the result list for drain and similar attacker skills.
 */
using DataSetDefine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FunctionDataSets
{
	/// <summary>
	/// 戦闘計算
	/// </summary>
	public partial class BattleCalcFunction : FunctionDataSetBase
	{
		/// <summary>
		/// 防御補正値計算
		/// </summary>
		/// <param name="com"></param>
		/// <param name="effIndex"></param>
		/// <param name="defIndex"></param>
		public void CalcDamageDef(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
		{
			//防御者のユニット
			DataSet.DivisionData def = com.defDataList[effIndex].defData[defIndex].def;
			DataSet.ActiveSkillData asd = com.asd;
			DataSet.PartyData pddef = com.pddef;

			// On a miss nothing is cleared or written, so the defender's work lists keep whatever
			// an earlier call left in them.
			if (com.defDataList[effIndex].defData[defIndex].hit)
			{
				//防御ユニットの属性別ダメージカット保存クラスのデータをクリア
				def.units[0].work.ClearValDefDamage();

				// The four slots are added to with the opposite sign of the attacker's in
				// CalcDamage: slots 0, 1 and 3 lower the correction there, and slot 2 raises it,
				// because CalcDamage subtracts the whole (atk[2] - def[2]) term.
				List<int> valDefDamage = def.units[0].work.valDefDamage;
				// Stores the CheckSE008 result in condFlg[11] of the entry reached through the
				// attacker's work command. CalcDamage raises its multiplier from 1000 to 1250 when
				// that flag is set on its own entry.
				com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[11] = _funcDS.skillsControlF.CheckSE008(pddef, def);
				//物理攻撃かいずれか単体術式攻撃
				if (com.attackType == 1 || com.attackType == 2 || asd.datas.category == (int)AttackType.NORMAL)
				{
					// Sums across every non-null unit in the division, while slots 1 and 2 read
					// only the lead unit.
					valDefDamage[0] += (from a in def.units where (a != null) select a).Sum(a => a.work.CalcAC039[0]);	//無属性
					valDefDamage[1] += def.units[0].work.CalcSC052[0];	//物理・術式補正	BAT_ATTACK_DEFENSE_MATK_ATK = 1020
					// Only the part above resist[9] counts, floored at zero. For example,
					// CalcSE025 of 300 against a resist of 100 adds 200, and a resist of 400 adds
					// 0.
					valDefDamage[2] += def.units[0].work.CalcSE025[0] <= def.resist[9] ? 0 : def.units[0].work.CalcSE025[0] - def.resist[9];	//ガードフロントレッグ BAT_CONDITION_INVALID_MATK_ATK = 2025
					valDefDamage[3] += pddef.work.CalcAC039[0] + pddef.work.CalcSC052[0];		//無属性パーティ補正
				}
				else
				{
					valDefDamage[0] += (from a in def.units where (a != null) select a).Sum(a => a.work.CalcAC040[0]);	//無属性
					valDefDamage[1] += def.units[0].work.CalcSC053[0];	//物理・術式その他補正	BAT_ATTACK_DEFENSE_MATK_OTHER = 1021
					valDefDamage[2] += def.units[0].work.CalcSE026[0] <= def.resist[9] ? 0 : def.units[0].work.CalcSE026[0] - def.resist[9];	//ガードフロントレッグ BAT_CONDITION_INVALID_MATK_OTHER = 2026
					valDefDamage[3] += pddef.work.CalcAC040[0] + pddef.work.CalcSC053[0];		//無属性パーティ補正
				}

				// Attributes 0 to 5 each add their own AC, SC and party term plus the shared
				// AC048/SC061 terms. Any other value, including negatives, falls to the default
				// AC041/SC054 group. Slot 2 is left unchanged by the attribute.
				switch (com.defDataList[effIndex].defData[defIndex].attri)
				{
					case 0:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC042[0] + a.work.CalcAC048[0])).Sum(); //炎
						valDefDamage[1] += def.units[0].work.CalcSC055[0] + def.units[0].work.CalcSC061[0];	//炎属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC042[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC055[0] + pddef.work.CalcSC061[0];	//炎パーティ補正＋属性パーティ補正
						break;
					case 1:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC043[0] + a.work.CalcAC048[0])).Sum(); //氷
						valDefDamage[1] += def.units[0].work.CalcSC056[0] + def.units[0].work.CalcSC061[0];	//氷属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC043[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC056[0] + pddef.work.CalcSC061[0];	//氷パーティ補正＋属性パーティ補正
						break;
					case 2:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC044[0] + a.work.CalcAC048[0])).Sum(); //雷
						valDefDamage[1] += def.units[0].work.CalcSC057[0] + def.units[0].work.CalcSC061[0];	//雷属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC044[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC057[0] + pddef.work.CalcSC061[0];	//雷パーティ補正＋属性パーティ補正
						break;
					case 3:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC045[0] + a.work.CalcAC048[0])).Sum(); //風
						valDefDamage[1] += def.units[0].work.CalcSC058[0] + def.units[0].work.CalcSC061[0];	//風属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC045[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC058[0] + pddef.work.CalcSC061[0];	//風パーティ補正＋属性パーティ補正
						break;
					case 4:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC046[0] + a.work.CalcAC048[0])).Sum(); //光
						valDefDamage[1] += def.units[0].work.CalcSC059[0] + def.units[0].work.CalcSC061[0];	//光属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC046[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC059[0] + pddef.work.CalcSC061[0];	//光パーティ補正＋属性パーティ補正
						break;
					case 5:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC047[0] + a.work.CalcAC048[0])).Sum(); //闇
						valDefDamage[1] += def.units[0].work.CalcSC060[0] + def.units[0].work.CalcSC061[0];	//闇属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC047[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC060[0] + pddef.work.CalcSC061[0];	//闇パーティ補正＋属性パーティ補正
						break;
					default:
						valDefDamage[0] += (from a in def.units where (a != null) select (a.work.CalcAC041[0] + a.work.CalcAC048[0])).Sum(); //無
						valDefDamage[1] += def.units[0].work.CalcSC054[0] + def.units[0].work.CalcSC061[0];	//無属性補正＋属性補正
						valDefDamage[3] += pddef.work.CalcAC041[0] + pddef.work.CalcAC048[0] + pddef.work.CalcSC054[0] + pddef.work.CalcSC061[0];	//無属性パーティ補正＋属性パーティ補正
						break;
				}

				//ダメージカット
				def.units[0].work.ClearValDefDamCut();
				// NORMAL sums over all non-null units, SKILL comes from the lead unit only, and
				// PARTY combines party AB001 and SC001. REGULATION is left as ClearValDefDamCut
				// set it.
				def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.NORMAL] = (from a in def.units where (a != null) select a.work.CalcAB001[0]).Sum();				//DC	BAT_DAMAGE_CUT_NORMAL = 3000
				def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.SKILL] = def.units[0].work.CalcSC001[0];			//スキルダメージカット	BAT_DAMAGE_CUT_SKILL = 3001
				def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.PARTY] = pddef.work.CalcAB001[0] + pddef.work.CalcSC001[0];				//パーティDC

				// With condFlg[10] set, the SE018 amount is taken back out of the SKILL and PARTY
				// cuts only, leaving NORMAL as summed.
				if (com.defDataList[effIndex].defData[defIndex].condFlg[10])
				{
					//属性スキル発動中は属性以外のDC無効
					def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.SKILL] -= def.units[0].work.CalcSE018[0];
					def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.PARTY] -= pddef.work.CalcSE018[0];
				}
			}
		}

		/// <summary>
		/// 通常ダメージ計算
		/// </summary>
		/// <param name="com"></param>
		/// <param name="effIndex"></param>
		/// <param name="defIndex"></param>
		/// <param name="checkAdd"></param>
		/// <param name="overridePower"></param>
		/// <param name="swSF001"></param>
		/// <param name="flgPrePost"></param>
		/// <returns></returns>
		public List<int> CalcDamage(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex, bool checkAdd = false, int overridePower = 0, int swSF001 = 0, bool flgPrePost = false)
		{
			// Every slot starts at zero. A path that never writes a slot returns 0 there, and a
			// miss returns a list that is all zeros.
			List<int> ret = DataSetDef.SetInitialize<int>((int)BattleParam.RetDefDamage.MAX, 0);

			//攻撃者、防御者のユニット
			DataSet.DivisionData atk = com.atk;
			DataSet.DivisionData def = com.defDataList[effIndex].defData[defIndex].def;
			DataSet.ActiveSkillData asd = com.asd;	//使用スキル
			// The attacker's party is read through the lead unit's work command rather than from
			// com directly.
			DataSet.PartyData pdatk = com.atk.units[0].work.com.pdatk;
			DataSet.PartyData pddef = com.pddef;

			if (asd != null)
			{
				Debug.Log("CalcDamage()    atk = " + atk.unique + "  def = " + def.unique + "  skill = " + asd.datas.name + "  hit = " + com.defDataList[effIndex].defData[defIndex].hit);
			}

			//固定ダメージ（main power値表示のもの）
			bool flgPower = swSF001 == 0 ? false : swSF001 > 1 ? true : _funcDS.skillsControlF.CheckSF001(pdatk, atk) == null ? false : true;

			if (!flgPower)
			{
				if (com.defDataList[effIndex].defData[defIndex].hit)
				{
					//ダメージ計算
					//[眠りによるダメージ増加]
					int slpDamRate = 1000;
					// Set by CalcDamageDef from CheckSE008. A value of 1250 is a 25% increase once
					// it is applied as a per-mille factor further down.
					if (com.defDataList[effIndex].defData[defIndex].condFlg[11])
					{
						slpDamRate = 1250;
					}
					Debug.Log("slpDamRate = " + slpDamRate);
					//属性カット実効ダメージ算出
					int damcutDef = def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.NORMAL]
						+ def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.SKILL]
						- def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.REGULATION]
						+ def.units[0].work.valDefDamCut[(int)BattleParam.DamageCutType.PARTY];

					damcutDef -= atk.units[0].work.valAtkDamCut[(int)BattleParam.DamageCutType.NORMAL]
						+ atk.units[0].work.valAtkDamCut[(int)BattleParam.DamageCutType.SKILL]
						+ atk.units[0].work.valAtkDamCut[(int)BattleParam.DamageCutType.REGULATION]
						+ atk.units[0].work.valAtkDamCut[(int)BattleParam.DamageCutType.PARTY];

					//負の値はダメージで吸収する
					if (0 < damcutDef)
					{
						// A critical halves a positive cut, so 400 becomes 200. A cut that falls
						// to zero or below is treated as no cut at all.
						damcutDef = com.defDataList[effIndex].defData[defIndex].critical == false ? damcutDef : damcutDef / 2;
					}
					else
					{
						damcutDef = 0;
					}
					Debug.Log("damcutDef = " + damcutDef);

					//攻撃側と防御側の属性毎の補正値を足して差を求める（差がそのままダメージになる）
					List<int> valAtkDamage = atk.units[0].work.valAtkDamage;
					List<int> valDefDamage = def.units[0].work.valDefDamage;
					// Per-mille correction starting at 1000. For example, attacker slots
					// {100,0,0,50} against defender {40,20,0,10} give 1000+60-20-0+40 = 1080.
					int corr = 1000 + (valAtkDamage[0] - valDefDamage[0]) + (valAtkDamage[1] - valDefDamage[1]) - (valAtkDamage[2] - valDefDamage[2]) + (valAtkDamage[3] - valDefDamage[3]);
					// The same for every call: 1000 plus four fixed coefficients. It scales the
					// damage after the critical factor.
					int rate = 1000 + ExtraConstants.VAL_DAMAGE_RATE_COEFF_ATK + ExtraConstants.VAL_DAMAGE_RATE_COEFF_DEF + ExtraConstants.VAL_DAMAGE_RATE_COEFF_SPECIAL + ExtraConstants.VAL_DAMAGE_RATE_COEFF_SPECIAL_PARTY;


					Debug.Log("   val" + String.Join(",    val", valAtkDamage.Select((value, index) => String.Format("[{0}]{1}", index, value)).ToArray()));
					Debug.Log("valdef" + String.Join(", valdef", valDefDamage.Select((value, index) => String.Format("[{0}]{1}", index, value)).ToArray()));

					Debug.Log("corr = " + corr);
					Debug.Log("rate = " + rate);

					// A cut of 1000 or more would bring the (1000 - damcutDef) factor to zero or
					// below, so that case skips the whole chain and writes zero damage and
					// recovery.
					if (damcutDef < 1000)
					{
						//ステータス差の補正
						int corr2;
						int baseDam;
						// The attack type picks both the stat ratio that scales corr and the base
						// damage. For example, a physical attack with pow 300 and mnd 150 gives
						// baseDam (600+150)/3 = 250. All of this is integer math, so remainders
						// are dropped.
						switch (atk.units[0].work.atkType)
						{
							case (int)Skill.SK001Type.Physical:
								// The ratio is integer-divided by the defender's stats: corr 1080
								// with (300+150)/(200+250) gives 1080.
								corr2 = corr * (atk.status.pow + atk.status.mnd) / (def.status.mnd + def.status.def);
								Debug.Log("物理６属性攻撃");
								baseDam = (atk.status.pow * 2 + atk.status.mnd) / 3;
								Debug.Log("baseDam = (atk.status.pow(" + atk.status.pow + ") * 2 + atk.status.mnd(" + atk.status.mnd + ")) / 3 = " + baseDam);
								break;
							case (int)Skill.SK001Type.Spell:
								corr2 = corr * (atk.status.mnd * 2 + atk.status.tec) / (def.status.mnd * 3);
								Debug.Log("術式攻撃");
								baseDam = (atk.status.mnd * 2 + atk.status.tec) / 3;
								Debug.Log("baseDam = (atk.status.mnd(" + atk.status.mnd + ") * 2 + atk.status.tec(" + atk.status.tec + ")) / 3 = " + baseDam);
								break;
							default:
								corr2 = corr * (atk.status.pow * 2 + atk.status.tec) / (def.status.mnd * 3);
								Debug.Log("物理無属性攻撃");
								baseDam = (atk.status.pow * 2 + atk.status.tec) / 3;
								Debug.Log("baseDam = (atk.status.pow(" + atk.status.pow + ") * 2 + atk.status.tec(" + atk.status.tec + ")) / 3 = " + baseDam);
								break;
						}

						Debug.Log("corr2 = " + corr2);
						//調整値リミット
						corr2 = Math.Min(ExtraConstants.MAX_STATUS_CORRE,
							Math.Max(ExtraConstants.MIN_STATUS_CORRE, corr2));
						Debug.Log("corr2[0.01~3.00] = " + corr2);

						//attriCorre変数は、スキルの使用者と対象者の該当属性値の比ではなく、
						//スキルデータの属性を直接参照している様子。
						int attriCorre = (asd.datas.attribute[com.asdAttri] + 100 - def.attribute[com.asdAttri]) * 10;
						Debug.Log("attriCorre = (asd.datas.attribute[" + com.asdAttri + "](" + asd.datas.attribute[com.asdAttri] + ") + 100 - def.attribute[" + com.asdAttri + "](" + def.attribute[com.asdAttri] + ")) * 10 =  " + attriCorre);

						//調整値リミット
						attriCorre = Math.Min(ExtraConstants.MAX_ATTRIBUTE_COMP,
							Math.Max(ExtraConstants.MIN_ATTRIBUTE_COMP, attriCorre));

						Debug.Log("属性相性値 = " + attriCorre);
						Debug.Log("属性相性値反映後  corr2 = " + corr2);

						//クリティカルと高揚の整合性はクラスで判断
						double criRateD = 0;
						// Only a critical gets a bonus. The base rate, deadlyVal and the sum of
						// the GetValueFind entries are clamped, then divided by 1000 below, so 500
						// becomes 0.5.
						if (com.defDataList[effIndex].defData[defIndex].critical)
						{
							//威力増加
							List<int> calCri = DataSetDef.SetInitialize<int>((int)BattleParam.AddPowerType.MAX, 0);
							GetValueFind(pdatk, atk, calCri);
							criRateD = (float)Math.Min(
								ExtraConstants.MAX_DAMAGE_CRITICAL_RATE,
								Math.Max(
									ExtraConstants.MIN_DAMAGE_CRITICAL_RATE,
									ExtraConstants.VAL_DAMAGE_CRITICAL_RATE_BASE + com.defDataList[effIndex].defData[defIndex].deadlyVal + calCri.Sum()
									)
								);
						}
						// Block and resist subtract fixed doubles in the same factor as the
						// critical bonus.
						double bloRateD = com.defDataList[effIndex].defData[defIndex].block ? ExtraConstants.DOUBLE_DAMAGE_BLOCK : 0;
						double regRateD = com.defDataList[effIndex].defData[defIndex].resist ? ExtraConstants.DOUBLE_DAMAGE_RESIST : 0;

						Debug.Log("ＣＲ威力倍率  criRateD = " + criRateD);

						criRateD /= 1000d;
						// overridePower replaces the whole base. Otherwise baseDam*power/100 is
						// integer-divided first, then scaled by the proficiency gap over 10000.
						// For example, 250*150/100 = 375, and a gap of 500 gives 375*1.05 =
						// 393.75.
						double dam = overridePower != 0 ? (double)(float)overridePower : (double)(float)(baseDam * asd.datas.effect[effIndex].GetPower(com.asdLevel)[0] / 100) * ((double)(float)(atk.units[0].proficiency - def.units[0].proficiency) / 10000d + 1);

						//攻撃側パーティスキル　パワー変動値適応

						//	加算
						List<int> calSA021 = DataSetDef.SetInitialize<int>((int)BattleParam.AddPowerType.MAX, 0);
						GetValueAddPowerSA021(pdatk, atk, calSA021);
						// Totals the per-mille power change from the attacker's SA021 entries.
						int sumSA021 = calSA021[(int)BattleParam.AddPowerType.UP]
							+ calSA021[(int)BattleParam.AddPowerType.HIGH_UP]
							- calSA021[(int)BattleParam.AddPowerType.DOWN]
							+ calSA021[(int)BattleParam.AddPowerType.HIGH_DOWN];
						// sumSA021 is per mille and the added part is rounded away from zero. DOWN is
						// subtracted, while HIGH_DOWN is added as it stands.
						dam += (int)Math.Round(dam * sumSA021 / 1000d, MidpointRounding.AwayFromZero);

						Debug.Log((sumSA021 <= 0 ? "SA021（Ｅバースト）なし" : "SA021（Ｅバースト）あり　累計power = " + sumSA021 + "    加算後 dam = " + dam));

						//---------------------------------------------------------
						//	ダメージ計算

						dam *= corr2;
						Debug.Log("dam *= corr2(" + corr2 + ")    dam = " + dam);

						dam /= 1000d;
						Debug.Log("dam /= 1000d    dam = " + dam);

						//	クリティカル
						dam *= 1 + criRateD - bloRateD - regRateD;
						Debug.Log("dam *= 1d + criRateD(" + criRateD + ") - bloRateD(" + bloRateD + ") - regRateD(" + regRateD + ")    dam = " + dam);

						//防御補正値を、1.0が1000になる値として考えてみる。相対的なバランス比較では、攻隊と防御の比較のみ判定するので。
						dam *= rate;
						Debug.Log("dam *= rate(" + rate + ")    dam = " + dam);
						dam /= 1000d;
						Debug.Log("dam /= 1000d    dam = " + dam);

						//	ランダム
						//0 ～ 9 の値を加算
						dam = (dam > 0) ? dam + UnityEngine.Random.Range(0, 10) : 0;
						Debug.Log("dam(ランダム追加後) = " + dam);
						//---------------------------------------------------------

						//---------------------------------------------------------
						//[眠りによるダメージ増加]
						dam *= slpDamRate;
						Debug.Log("dam *= slpDamRate(" + slpDamRate + ")    dam = " + dam);
						dam /= 1000d;
						Debug.Log("dam /= 1000    dam(眠りによるダメージ増加後) = " + dam);
						//---------------------------------------------------------

						//防具属性でのダメージカット
						dam *= (1000 - damcutDef);
						Debug.Log("dam *= 1000 - damcutDef(" + damcutDef + ")    dam = " + dam);
						dam /= 1000d;
						Debug.Log("dam /= 1000    dam(防御によるダメージカット後) = " + dam);

						//燃焼、毒気
						//ダメージ燃焼毒補正倍率
						int damRatedam = 1000;

						if (_funcDS.skillsControlF.CheckSE001(pdatk, atk))
						{
							damRatedam -= 50;
							Debug.Log("攻撃側燃焼あり　与ダメージ-5％");
						}
						if (_funcDS.skillsControlF.CheckSE003(pddef, def))
						{
							damRatedam += 50;
							Debug.Log("防御側毒気あり　与ダメージ+5％");
						}
						// The attribute factor is applied here, after the cut, rather than beside
						// corr2. An attriCorre of 1200 raises the damage by 20%.
						dam *= attriCorre;
						Debug.Log("dam *= attriCorre(" + attriCorre + ")    dam = " + dam);
						dam /= 1000d;
						Debug.Log("dam /= 1000    dam(燃焼・毒気後) = " + dam);

						dam *= damRatedam;
						Debug.Log("dam *= damRatedam(" + damRatedam + ")    dam = " + dam);
						dam /= 1000d;
						Debug.Log("dam /= 1000    dam(燃焼・毒気後) = " + dam);

						//渾身
						if (checkAdd && atk.work.CalcSC016[0] > 0)
						{
							Debug.Log("atk.work.CalcSC016[0](" + atk.work.CalcSC016[0] + ") > 0");
							dam *= atk.units[0].work.CalcSC016[0] + 1000;
							Debug.Log("dam *= atk.units[0].work.CalcSC016[0](" + atk.units[0].work.CalcSC016[0] + ") + 1000    dam = " + dam);
							dam /= 1000d;
							Debug.Log("dam /= 1000    dam(渾身) = " + dam);
							DelSkillSC016(atk.units[0].skills);
						}

						//背水
						List<int> calSC017 = DataSetDef.SetInitialize<int>((int)BattleParam.AddPowerType.MAX, 0);
						GetValueAddPowerSC017(pdatk, atk, calSC017);
						// Scales with one minus atk.hp.Per. For example, Per 0.4 with a per-mille
						// sum of 500 gives 0.6*0.5 = 0.3. The bonus is truncated to an int before
						// it is added, so 1000 becomes 1300.
						double valAtkParcentRev = (1d - atk.hp.Per) * (calSC017[(int)BattleParam.AddPowerType.UP] + calSC017[(int)BattleParam.AddPowerType.HIGH_UP] - calSC017[(int)BattleParam.AddPowerType.DOWN] + calSC017[(int)BattleParam.AddPowerType.HIGH_DOWN]) / 1000d;
						dam += (int)(dam * valAtkParcentRev);
						Debug.Log("SC017（背水）    rate(double) = " + valAtkParcentRev + "    →  dam = " + dam);

						//重撃
						List<int> calSC018 = DataSetDef.SetInitialize<int>((int)BattleParam.AddPowerType.MAX, 0);
						GetValueAddPowerSC018(pdatk, atk, calSC018);
						// Unlike the SC017 step above, this per-mille bonus is added without
						// truncation.
						dam += dam * (calSC018[(int)BattleParam.AddPowerType.UP] + calSC018[(int)BattleParam.AddPowerType.HIGH_UP] - calSC018[(int)BattleParam.AddPowerType.DOWN] + calSC018[(int)BattleParam.AddPowerType.HIGH_DOWN]) / 1000d;
						Debug.Log("SC018（重撃）    rate = " + (calSC018[(int)BattleParam.AddPowerType.UP] + calSC018[(int)BattleParam.AddPowerType.HIGH_UP] - calSC018[(int)BattleParam.AddPowerType.DOWN] + calSC018[(int)BattleParam.AddPowerType.HIGH_DOWN]) + "    →  dam = " + dam);

						//防御側スキルによるダメージ調整
						//かばう SC024
						if (com.defDataList[effIndex].defData[defIndex].sc024Val > 0)
						{
							// sc024Val is per mille of the damage removed, so 300 takes away 30%.
							dam -= dam * com.defDataList[effIndex].defData[defIndex].sc024Val / 1000d;
						}
						Debug.Log("SC024（かばう）    rate = " + com.defDataList[effIndex].defData[defIndex].sc024Val + "    →  dam = " + dam);


						//調整値適用
						ret[(int)BattleParam.RetDefDamage.DAMAGE] = Math.Min(ExtraConstants.MAX_DAMAGE,
							Math.Max(ExtraConstants.MIN_DAMAGE, (int)dam));

						Debug.Log("ret(最終ダメージdamリミット後)  ret[0] = " + ret[(int)BattleParam.RetDefDamage.DAMAGE]);

						//シールド削りをチェックする
						CheckSC026(pddef, def);
						//その他状態の計算
						if (com.attackType == 0)
						{
							ExtraDamageProc(com, effIndex, defIndex, ref ret);
						}
						CalcAssaultAddDamage(com, ref ret);
					}
					else
					{
						// A cut of 1000 or more means no damage and no HP recovery. The remaining
						// slots stay zero.
						ret[(int)BattleParam.RetDefDamage.DAMAGE] = ret[(int)BattleParam.RetDefDamage.RECOVERY_HP] = 0;
					}

					if (com.attackType == 0)
					{
						DelCondSkill(com, effIndex, defIndex);
					}
				}


			}
			else
			{
				Debug.Log("ダメージ固定値用(Skill_SF001あり)");
				//固定ダメージ（main power値表示のもの）
				double dam = (float)(overridePower != 0 ? overridePower : asd.datas.effect[effIndex].GetPower(com.asdLevel)[0]);

				//かばう SC024
				if (com.defDataList[effIndex].defData[defIndex].sc024Val > 0)
				{
					dam -= dam * com.defDataList[effIndex].defData[defIndex].sc024Val / 1000d;
				}
				Debug.Log("SC024（かばう）    rate = " + com.defDataList[effIndex].defData[defIndex].sc024Val + "    →  dam = " + dam);

				//調整値適用
				ret[(int)BattleParam.RetDefDamage.DAMAGE] = Math.Min(ExtraConstants.MAX_DAMAGE,
					Math.Max(ExtraConstants.MIN_DAMAGE, (int)dam));

				Debug.Log("ret(最終ダメージdamリミット後)  ret[0] = " + ret[(int)BattleParam.RetDefDamage.DAMAGE]);

				// Runs before CheckSC026 here, whereas the normal path checks the shield first.
				CalcAssaultAddDamage(com, ref ret);

				//シールド削りをチェックする
				CheckSC026(pddef, def);

			}

			//hp0以上のダメージの場合にスキルを完了させる
			if ((from i in ret select i).Sum() > 0 && com.defDataList[effIndex].defData[defIndex].RUNNegateSkill != (int)NegateSkill.RunNegate)
			{
				// Runs whenever the sum is positive and RUNNegateSkill is not RunNegate, on either
				// path. A miss leaves ret all zeros, so nothing is removed.
				_funcDS.skillsControlF.CheckSE008Del(pddef, def);
			}

			return ret;
		}


		//------------------------------------------------------------------
		//	被ダメージ軽減（シールド）処理

		/// <summary>
		/// 軽減スキル発動確認
		/// </summary>
		/// <param name="pd"></param>
		/// <param name="dd"></param>
		/// <returns></returns>
		public bool CheckSC026(DataSet.PartyData pd, DataSet.DivisionData dd)
		{
			DataSet.PartyData pdRet;
			DataSet.DivisionData ddRet;

			// pdRet and ddRet are received but not read in this method.
			SkillConfig.SkillBase baseSkill = _funcDS.skillsControlF.CheckSC026(pd, dd, out pdRet, out ddRet);

			bool ret = false;

			//スキル発動
			if (baseSkill != null)
			{
				//SkillCheckのbaseSkill.useCount、baseSkill.countの更新だけだと、通常スキルのスキル回数を増やしてしまう为、
				//Skill_SC026の場合では、開始時と今のスキル回数が違うときだけ減らす様にする
				baseSkill.SetCountUseCountIndex(dd);
				// If either count is zero or below, the shield is not raised and one use is spent
				// instead. Otherwise flgSC026 is set on the lead unit.
				if (baseSkill.useCount > 0 && baseSkill.count > 0)
				{
					dd.units[0].work.flgSC026 = true;
					ret = true;
				}
				else
				{
					_funcDS.skillsControlF.SubUseCount(baseSkill, dd, 1);
				}
			}

			return ret;
		}

		/// <summary>
		/// ダメージ軽減処理
		/// </summary>
		/// <param name="pd"></param>
		/// <param name="dd"></param>
		/// <param name="dam"></param>
		/// <param name="flgDec"></param>
		/// <param name="retdam"></param>
		/// <returns></returns>
		public bool DecSC026(DataSet.PartyData pd, DataSet.DivisionData dd, int dam, bool flgDec, out int retdam)
		{
			// retdam keeps the incoming damage unless CheckDamageHP1 changes it.
			retdam = dam;

			DataSet.PartyData pdRet;
			DataSet.DivisionData ddRet;

			SkillConfig.SkillBase baseSkill = _funcDS.skillsControlF.CheckSC026(pd, dd, out pdRet, out ddRet);

			bool ret = false;

			//スキル発動
			if (baseSkill != null && dam > 0)
			{
				//SkillCheckのbaseSkill.useCount、baseSkill.countの更新だけだと、通常スキルのスキル回数を増やしてしまう为、
				//Skill_SC026の場合では、開始時と今のスキル回数が違うときだけ減らす様にする
				baseSkill.SetCountUseCountIndex(dd);
				if (baseSkill.useCount > 0 && baseSkill.count > 0)
				{
					// The assignment stores CheckDamageHP1's result as the return value. A use is
					// spent only when the shield applies and flgDec is true.
					if (ret = (dd.hp.CheckDamageHP1(dam, out retdam)))
					{
						if (flgDec)
						{
							_funcDS.skillsControlF.SubUseCount(baseSkill, dd, 1);
						}
					}
				}

				// Checked again after any spend above, so an exhausted shield is charged one more
				// use through SubUseCount.
				if (baseSkill.useCount <= 0 || baseSkill.count <= 0)
				{
					_funcDS.skillsControlF.SubUseCount(baseSkill, dd, 1);
				}
			}

			return ret;
		}

		/// <summary>
		/// その他スキル発動
		/// </summary>
		/// <param name="com"></param>
		/// <param name="effIndex"></param>
		/// <param name="defIndex"></param>
		/// <param name="dam"></param>
		private void ExtraDamageProc(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex, ref List<int> dam)
		{
			List<int> work;
			// Each GetValue call reads this copy, so it sees the clamped damage from before any
			// rewrite below, not the partly changed list.
			List<int> resultdam = DataSetDef.ListCopy<int>(dam);

			//インシュレート
			if (_funcDS.skillsControlF.CheckSA011(com.pdatk, com.atk, com.skills.skills))
			{
				// When SA011 applies, the damage becomes 0 and HP recovery takes its value from
				// the copy.
				work = this.GetValueSA011(com.pdatk, com.atk, resultdam);
				dam[(int)BattleParam.RetDefDamage.RECOVERY_HP] = work[(int)BattleParam.RetDefDamage.RECOVERY_HP];
				dam[(int)BattleParam.RetDefDamage.DAMAGE] = 0;
			}
			if (_funcDS.skillsControlF.CheckSA009(com.pdatk, com.atk, com.skills.skills))
			{
				work = this.GetValueSA009(com.pdatk, com.atk, resultdam);
				// SA009 and SA010 write HP and SP recovery into the effect entry, not into the
				// returned list.
				com.defDataList[effIndex].recovery[(int)BattleParam.RetAddRecoveryValue.HP] = work[(int)BattleParam.RetAddRecoveryValue.HP];
			}
			if (_funcDS.skillsControlF.CheckSA010(com.pdatk, com.atk, com.skills.skills))
			{
				work = this.GetValueSA010(com.pdatk, com.atk, resultdam);
				com.defDataList[effIndex].recovery[(int)BattleParam.RetAddRecoveryValue.SP] = work[(int)BattleParam.RetAddRecoveryValue.SP];
			}

			//ドレイン
			if (_funcDS.skillsControlF.CheckSA012(com.pdatk, com.atk, com.skills.skills))
			{
				// When SA012 applies, its recovery is added, and the damage is restored from the
				// copy. This undoes the zero written by SA011 if both skills apply.
				work = this.GetValueSA012(com.pdatk, com.atk, resultdam);
				dam[(int)BattleParam.RetDefDamage.RECOVERY_HP] += work[(int)BattleParam.RetDefDamage.RECOVERY_HP];
				dam[(int)BattleParam.RetDefDamage.DAMAGE] = resultdam[(int)BattleParam.RetDefDamage.DAMAGE];
			}

		}

	}



}
