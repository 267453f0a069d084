/*
 * Gathers skill correction values for battle calculations and turns some of them into a
 * critical-hit chance. The GetValue methods add into an int list the caller owns, one slot per
 * source. Slot 0 sums a value over every non-null unit of a division, slot 1 reads the division's
 * first unit, and slot 3 reads the party's own work; these methods leave slots 2 and 4 alone. The
 * SA009 to SA012 methods instead scale a damage value per source through a shared rounding and
 * capping helper. CalcCritical resets the per-unit work lists, refills them through the GetValue
 * methods, sets condition flags on the target entry, and combines the totals into one clamped
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace FunctionDataSets
{
	/// <summary>
	/// 戦闘データ生成（補正計算）
	/// </summary>
	public partial class BattleCalcFunction : FunctionDataSetBase
	{
		// 敵の攻撃による発動
		/// <summary>
		/// BattleSkillWork.CalcAC005 / BattleSkillWork.CalcSA006
		/// </summary>
		public void GetValueFind(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			// Slot 0 skips null units, but the lines below read units[0] and the party directly,
			// so the first unit and pdatk must be non-null, and val needs at least four entries.
			// Each Calc list is read at index 0 only.
			val[0] += atk.units.Where(a=>a != null).Sum(a=>a.work.CalcAC005[0]);
			// Two first-unit values share slot 1 here, and slot 3 likewise adds the party's AC005
			// and SC010 together.
			val[1] += atk.units[0].work.CalcSA006[0] + atk.units[0].work.CalcSC010[0];
			val[3] += pdatk.work.CalcAC005[0] + pdatk.work.CalcSC010[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAC022
		/// </summary>
		public void GetValueAvoid(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// Same slot layout as GetValueFind, read from the defending side: unit AC022 totals go
			// to slot 0, first-unit SC013 to slot 1, and party values to slot 3.
			val[0] += def.units.Where(a=>a != null).Sum(a=>a.work.CalcAC022[0]);
			val[1] += def.units[0].work.CalcSC013[0];
			val[3] += pddef.work.CalcAC022[0] + pddef.work.CalcSC013[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAB003
		/// </summary>
		public void GetValueHide(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// Defending side again: unit AB003 totals go to slot 0, while SC012 is read for slot 1
			// and added with AB003 for slot 3.
			val[0] += def.units.Where(a=>a != null).Sum(a=>a.work.CalcAB003[0]);
			val[1] += def.units[0].work.CalcSC012[0];
			val[3] += pddef.work.CalcAB003[0] + pddef.work.CalcSC012[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAC001 / BattleSkillWork.CalcSA002,005
		/// </summary>
		public void GetValueDeadly(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			// The party adds three values into slot 3. CalcCritical later totals slots 0 to 4 of
			// this list, subtracting slot 2.
			val[0] += atk.units.Where(a=>a != null).Sum(a=>a.work.CalcAC001[0]);
			val[1] += atk.units[0].work.CalcSA002[0] + atk.units[0].work.CalcSC005[0];
			val[3] += pdatk.work.CalcAC001[0] + pdatk.work.CalcSA002[0] + pdatk.work.CalcSC005[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAC023  ? / BattleSkillWork.CalcSC014
		/// </summary>
		public void GetValueAscertain(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// These results fill valDefCritical in CalcCritical, where each slot is subtracted
			// from the matching attacker slot.
			val[0] += def.units.Where(a=>a != null).Sum(a=>a.work.CalcAC023[0]);
			val[1] += def.units[0].work.CalcSC014[0];
			val[3] += pddef.work.CalcAC023[0] + pddef.work.CalcSC014[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAC019 / BattleSkillWork.CalcSC002
		/// </summary>
		public void GetValueBlockSkill(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			val[0] += def.units.Where(a=>a != null).Sum(a=>a.work.CalcAC019[0]);
			val[1] += def.units[0].work.CalcSC002[0];
			val[3] += pddef.work.CalcAC019[0] + pddef.work.CalcSC002[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAC020(未実装)
		/// </summary>
		public void GetValueResistSkill(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// NOTE: 未実装
			// そんな瞳カセットもないし
		}
		/// <summary>
		/// BattleSkillWork.CalcSB001
		/// </summary>
		public void GetValueRecoverySkillSB001(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// Recovery methods have no unit-wide total: only slot 1 from the first unit and slot 3
			// from the party are raised.
			val[1] += def.units[0].work.CalcSB001[0];
			val[3] += pddef.work.CalcSB001[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSB002
		/// </summary>
		public void GetValueRecoverySkillSB002(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			val[1] += def.units[0].work.CalcSB002[0];
			val[3] += pddef.work.CalcSB002[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSB003
		/// </summary>
		public void GetValueRecoverySkillSB003(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			val[1] += def.units[0].work.CalcSB003[0];
			val[3] += pddef.work.CalcSB003[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC003
		/// </summary>
		public void GetValueRecoverySkillSC003(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			val[1] += def.units[0].work.CalcSC003[0];
			val[3] += pddef.work.CalcSC003[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC004
		/// </summary>
		public void GetValueRecoverySkillSC004(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			val[1] += def.units[0].work.CalcSC004[0];
			val[3] += pddef.work.CalcSC004[0];
		}

		// 補正
		/// <summary>
		/// BattleSkillWork.CalcAC006
		/// </summary>
		public void GetValueAddAccuracyAC006(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			// Only slot 0 changes, and neither the first unit nor the party is read, so pdatk goes
			// unused here.
			val[0] += atk.units.Where(a => a != null).Sum(a => a.work.CalcAC006[0]);
		}
		/// <summary>
		/// BattleSkillWork.calcSC008
		/// </summary>
		public void GetValueAddAccuracySC008(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			// From here the accuracy and power methods add the first unit's value to slot 1 and
			// the party's value to slot 3.
			val[1] += atk.units[0].work.CalcSC008[0];
			val[3] += pdatk.work.CalcSC008[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSA021
		/// </summary>
		public void GetValueAddPowerSA021(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			val[1] += atk.units[0].work.CalcSA021[0];
			val[3] += pdatk.work.CalcSA021[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSA022
		/// </summary>
		public void GetValueAddAccuracySA022(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			val[1] += atk.units[0].work.CalcSA022[0];
			val[3] += pdatk.work.CalcSA022[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSA023
		/// </summary>
		public void GetValueAddPowerSA023(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			val[1] += atk.units[0].work.CalcSA023[0];
			val[3] += pdatk.work.CalcSA023[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC017
		/// </summary>
		public void GetValueAddPowerSC017(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			val[1] += atk.units[0].work.CalcSC017[0];
			val[3] += pdatk.work.CalcSC017[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC018
		/// </summary>
		public void GetValueAddPowerSC018(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			val[1] += atk.units[0].work.CalcSC018[0];
			val[3] += pdatk.work.CalcSC018[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC019
		/// </summary>
		public void GetValueAddPowerSC019(DataSet.PartyData pdatk, DataSet.DivisionData atk, List<int> val)
		{
			// Slot 0 totals AB004 from all non-null units, a different code from the SC019 read
			// into slots 1 and 3.
			val[0] += atk.units.Where(a => a != null).Sum(a => a.work.CalcAB004[0]);
			val[1] += atk.units[0].work.CalcSC019[0];
			val[3] += pdatk.work.CalcSC019[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC015
		/// </summary>
		public void GetValueSubAccuracy(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// Slot 0 totals AC024 over the defending units, while slots 1 and 3 read SC015.
			val[0] += def.units.Where(a => a != null).Sum(a => a.work.CalcAC024[0]);
			val[1] += def.units[0].work.CalcSC015[0];
			val[3] += pddef.work.CalcSC015[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcAB008,AB009 / BattleSkillWork.CalcSC016
		/// </summary>
		public void GetValueSkillAD008(DataSet.PartyData pddef, DataSet.DivisionData def, List<int> val)
		{
			// Only slot 0 is raised, from AB008, and pddef is not read. GetValueSC024 reads the
			// same AB008 total.
			val[0] += def.units.Where(a => a != null).Sum(a => a.work.CalcAB008[0]);
		}

		/// <summary>
		/// 全員生存時の加算
		/// </summary>
		public void GetValueAG001(DataSet.PartyData pdatk, List<int> val)
		{
			// Logs each step to the Unity console. The division list comes from GetBattleMember
			// with the flags true and false. Slot 0 accumulates across every division returned, so
			// an empty list leaves only the party value added to slot 3.
			Debug.Log("GetValueAG001()");
			List<DataSet.DivisionData> dd = GetBattleMember(pdatk,true,false);
			// 全員の合計
			for(int i1=0; i1<dd.Count; i1++){
				val[0] += dd[i1].units.Where(a=>a != null).Sum(a=>a.work.CalcAG001[0]);
				// The running total is logged after each division, so each message shows the sum
				// up to that division.
				Debug.Log( dd[i1].unique  + "  までのAG001[0]合計は " + val[0]);
			}
			val[3] += pdatk.work.CalcAG001[0];
			// Prints every slot as [index]value, for example "[0]12, [1]0".
			Debug.Log("val  "+  string.Join(", ", val.Select((value, index) => string.Format("[{0}]{1}", index, value)).ToArray()) );
		}
		/// <summary>
		/// 夜の加算
		/// </summary>
		public void GetValueAG002(DataSet.PartyData pdatk, List<int> val)
		{
			// Same pattern as GetValueAG001 without logging: unit totals over all divisions go to
			// slot 0 and the party's AG002 to slot 3.
			List<DataSet.DivisionData> dd = GetBattleMember(pdatk,true,false);
			for(int i1=0; i1<dd.Count; i1++){
				val[0] += dd[i1].units.Where(a=>a != null).Sum(a=>a.work.CalcAG002[0]);
			}
			val[3] += pdatk.work.CalcAG002[0];
		}
		/// <summary>
		/// 朝の加算
		/// </summary>
		public void GetValueAG003(DataSet.PartyData pdatk, List<int> val)
		{
			// Same accumulation as GetValueAG002, reading AG003.
			List<DataSet.DivisionData> dd = GetBattleMember(pdatk,true,false);
			for(int i1=0; i1<dd.Count; i1++){
				val[0] += dd[i1].units.Where(a=>a != null).Sum(a=>a.work.CalcAG003[0]);
			}
			val[3] += pdatk.work.CalcAG003[0];
		}

		//----------------------------------------------------------------
		/// <summary>
		///BattleSkillWork.CalcSA009
		/// </summary>
		private int CalcSA009SA012(int dam, int pow, int val)
		{
			double scaledDam;
			// dam * pow is multiplied as int and only then stored as double, so pow acts in
			// thousandths. For example, dam 200 with pow 150 gives 30000, which becomes 30.0 after
			// the division.
			scaledDam = dam * pow;
			scaledDam /= 1000;
			// Halves round away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
			int roundedDam = (int) System.Math.Round(scaledDam, MidpointRounding.AwayFromZero);
			// val is the upper limit for a single source. With roundedDam 30 and val 20, the
			// result is 20.
			return roundedDam <= val ? roundedDam : val;
		}
		/// <summary>
		/// BattleSkillWork.CalcSA009
		/// </summary>
		public List<int> GetValueSA009(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>dam)
		{
			// A new list is returned rather than adding into one the caller supplies, and only
			// dam[0] is read.
			List<int> val = DataSetDef.SetInitialize<int>(2,0);

			for(int i1=0;i1<DataSetDef.DIVISIONDATASET_UNITS;i1++){
				// Empty slots, and units whose index is at or below NONINDEX, add nothing.
				if (dd.units[i1] == null || dd.units[i1].index <= DataSetDef.NONINDEX) continue;
				// Each unit's power and cap combine its AC009 and SA009 entries, with index 0 as
				// the thousandths factor and index 1 as the cap. The cap therefore applies per
				// unit: two units each capped at 20 can together add 40.
				val[0] += CalcSA009SA012(dam[0],dd.units[i1].work.CalcAC009[0] + dd.units[i1].work.CalcSA009[0],dd.units[i1].work.CalcAC009[1] + dd.units[i1].work.CalcSA009[1]);
			}
			// The party adds its own separately capped share, computed from the same damage.
			val[0] += CalcSA009SA012(dam[0],pd.work.CalcSA009[0], pd.work.CalcSA009[1]);
			return val;
		}
		/// <summary>
		/// BattleSkillWork.CalcSA010
		/// </summary>
		public List<int> GetValueSA010(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>dam)
		{
			// Unlike GetValueSA009, this writes to slot 1, and slot 0 stays at its initial value.
			List<int> val = DataSetDef.SetInitialize<int>(2,0);
			for(int i1=0;i1<DataSetDef.DIVISIONDATASET_UNITS;i1++){
				if (dd.units[i1] == null || dd.units[i1].index <= DataSetDef.NONINDEX) continue;
				val[1] += CalcSA009SA012(dam[0],dd.units[i1].work.CalcAC010[0] + dd.units[i1].work.CalcSA010[0],dd.units[i1].work.CalcAC010[1] + dd.units[i1].work.CalcSA010[1]);
			}
			val[1] += CalcSA009SA012(dam[0],pd.work.CalcSA010[0], pd.work.CalcSA010[1]);
			return val;
		}
		/// <summary>
		/// BattleSkillWork.CalcSA011
		/// </summary>
		public List<int> GetValueSA011(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>dam)
		{
			// Same per-unit scaling as GetValueSA010, combining AC011 and SA011 into slot 1.
			List<int> val = DataSetDef.SetInitialize<int>(2,0);
			for(int i1=0;i1<DataSetDef.DIVISIONDATASET_UNITS;i1++){
				if (dd.units[i1] == null || dd.units[i1].index <= DataSetDef.NONINDEX) continue;
				val[1] += CalcSA009SA012(dam[0],dd.units[i1].work.CalcAC011[0] + dd.units[i1].work.CalcSA011[0], dd.units[i1].work.CalcAC011[1] + dd.units[i1].work.CalcSA011[1]);
			}
			val[1] += CalcSA009SA012(dam[0],pd.work.CalcSA011[0], pd.work.CalcSA011[1]);
			return val;
		}
		/// <summary>
		/// BattleSkillWork.CalcSA012
		/// </summary>
		public List<int> GetValueSA012(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>dam)
		{
			// Same per-unit scaling, combining AC012 and SA012 into slot 1.
			List<int> val = DataSetDef.SetInitialize<int>(2,0);
			for(int i1=0;i1<DataSetDef.DIVISIONDATASET_UNITS;i1++){
				if (dd.units[i1] == null || dd.units[i1].index <= DataSetDef.NONINDEX) continue;
				val[1] += CalcSA009SA012(dam[0],dd.units[i1].work.CalcAC012[0] + dd.units[i1].work.CalcSA012[0], dd.units[i1].work.CalcAC012[1] + dd.units[i1].work.CalcSA012[1]);
			}
			val[1] += CalcSA009SA012(dam[0],pd.work.CalcSA012[0], pd.work.CalcSA012[1]);
			return val;
		}

		// 防御補正忘れ
		/// <summary>
		/// BattleSkillWork.CalcSC023
		/// </summary>
		public void GetValueSC023(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>val)
		{
			// Slot 0 totals AB007 over non-null units, while slots 1 and 3 read SC023 from the
			// first unit and the party.
			val[0] += dd.units.Where(a => a != null).Sum(a => a.work.CalcAB007[0]);
			val[1] += dd.units[0].work.CalcSC023[0];
			val[3] += pd.work.CalcSC023[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC024
		/// </summary>
		public void GetValueSC024(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>val)
		{
			// Slot 0 totals AB008, while slots 1 and 3 read SC024.
			val[0] += dd.units.Where(a => a != null).Sum(a => a.work.CalcAB008[0]);
			val[1] += dd.units[0].work.CalcSC024[0];
			val[3] += pd.work.CalcSC024[0];
		}
		/// <summary>
		/// BattleSkillWork.CalcSC030
		/// </summary>
		public void GetValueSC030(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>val)
		{
			// Slot 0 totals AC027, while slots 1 and 3 read SC030.
			val[0] += dd.units.Where(a=>a != null).Sum(a=>a.work.CalcAC027[0]);
			val[1] += dd.units[0].work.CalcSC030[0];
			val[3] += pd.work.CalcSC030[0];
		}
		// 補正忘れ
		/// <summary>
		/// BattleSkillWork.CalcSA008
		/// </summary>
		public void GetValueSA008(DataSet.PartyData pd, DataSet.DivisionData dd, List<int>val)
		{
			// Slot 3 is not touched, so pd is not read and no party value enters.
			val[0] += dd.units.Where(a => a != null).Sum(a => a.work.CalcAC008[0]);
			val[1] += dd.units[0].work.CalcSA008[0];
		}

		/// <summary>
		/// クリティカル
		/// </summary>
		private int CalcCritical(DataSet.BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
		{
			// Stays 0 when the branch below is skipped, so a non-qualifying attack returns no
			// critical chance.
			int ret =  0;
			DataSet.DivisionData atk =  com.atk;
			// The target division comes from the first attacking unit's command entry at effIndex
			// and defIndex, so both indexes must lie within defDataList and its defData.
			DataSet.DivisionData def =  atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
			DataSet.ActiveSkillData asd = atk.units[0].work.com.asd;
			SkillConfig.SkillsControl skills = atk.units[0].work.com.skills.skills;
			DataSet.PartyData pdatk= atk.units[0].work.com.pdatk;
			DataSet.PartyData pddef= atk.units[0].work.com.pddef;
 			// Runs when attackType is non-zero, or when the skill type is not 1 and this target
 			// entry was hit.
 			if ((com.attackType != 0) || (asd.datas.type != 1 && atk.units[0].work.com.defDataList[effIndex].defData[defIndex].hit)) {
				// The GetValue methods add into these lists instead of overwriting them, so the
				// Clear calls run first. valDeadly is reset so that a failed deadly check
				// contributes 0.
				atk.units[0].work.ClearValAtkDeadly();
				List<int> valAtkDeadly = atk.units[0].work.valAtkDeadly; //それ殺
				atk.units[0].work.ClearValAtkCritical();
				List<int> valAtkCritical = atk.units[0].work.valAtkCritical;//会巣
				atk.units[0].work.valDeadly = 0;

				// 必殺確認
				if (_funcDS.skillsControlF.CheckDeadly(pdatk,atk, skills)) {
					GetValueDeadly(pdatk,atk, valAtkDeadly);
					// The total is stored both on the unit and on the target entry. Example: slots
					// 10, 5, 3, 2, 0 give 10 + 5 - 3 + 2 + 0 = 14. Slot 4 is read, so the list
					// must hold five entries.
					atk.units[0].work.valDeadly = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].deadlyVal = valAtkDeadly[0] + valAtkDeadly[1] - valAtkDeadly[2] + valAtkDeadly[3] + valAtkDeadly[4];
					atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[7] = true;
				}

				def.units[0].work.ClearValDefCritical();
				List<int> valDefCritical = def.units[0].work.valDefCritical;	//それ確
				// Fills the attacker's critical list. The defender's list is filled only when
				// CheckAscertain passes; otherwise it stays as cleared.
				GetValueRangeAttack(pdatk, atk, valAtkCritical);
				// 確実確認
				if (_funcDS.skillsControlF.CheckAscertain(pddef, def)) {
					GetValueAscertain(pddef, def, valDefCritical);
					atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[8] = true;
				}
				// When condFlg[1] is set on this entry, a flat 100 is added to the chance.
				atk.units[0].work.valDark = !atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[1] ? 0 : 100;
				// 間確認
				if (_funcDS.skillsControlF.CheckGap(pddef, def)) {
					// Both outcomes write condFlg[10] and valGap, so no value from an earlier
					// target remains.
					atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[10] = true;
					def.units[0].work.valGap = 100;
				} else {
					atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[10] = false;
					def.units[0].work.valGap = 0;
				}


				// Both lists pass through LimitCorrectionVal after all additions and before their
				// differences are taken.
				LimitCorrectionVal(valAtkCritical);
				LimitCorrectionVal(valDefCritical);


				// 率
				int rate = 1000
					+ ExtraConstants.VAL_CRITICAL_RATE_COEFF_ATK
					+ ExtraConstants.VAL_CRITICAL_RATE_COEFF_DEF
					+ ExtraConstants.VAL_CRITICAL_RATE_COEFF_SPECIAL;	//100を1000倍と考える

				// 補正取得（テクニック比較） boolはその能力が高いか }
				bool tecHigher = atk.status.tec > def.status.tec;
				// The tec bonus applies only when the attacker's tec is strictly higher; equal tec
				// gives the plain base. With tec 50, the square root 7.07 truncates to 7, which
				// adds 35.
				int baseCritical = !tecHigher ? ExtraConstants.VAL_CRITICAL_BASE : ExtraConstants.VAL_CRITICAL_BASE + ((int)Mathf.Sqrt(atk.status.tec) * 5);
				// Each slot is attacker minus defender. Slot 2 enters with the opposite sign,
				// matching the subtraction of valAtkDeadly[2] in the finishing-blow total.
				ret +=  baseCritical				// 基礎値
					+ (valAtkCritical[0] - valDefCritical[0]) + (valAtkCritical[1] - valDefCritical[1]) - (valAtkCritical[2] - valDefCritical[2]) + (valAtkCritical[3] - valDefCritical[3]) + (valAtkCritical[4] - valDefCritical[4])			// 特技
					+ atk.units[0].work.valDark							// 闇
					+ def.units[0].work.valGap;							// 間
				// rate is a per-mille factor of 1000 plus the three coefficients. With ret 40 and
				// rate 1100, 44000 / 1000 gives 44. The integer division truncates.
				ret *= rate;												// 補正計算
				ret/= 1000;												// 補正計算
				// The scaled chance is clamped to the critical-total range before the deadly value
				// is added. That value has its own clamp, so the result can exceed
				// MAX_CRITICAL_TOTAL by up to MAX_CRITICAL_DEADLY.
				ret = System.Math.Min(ExtraConstants.MAX_CRITICAL_TOTAL,
					System.Math.Max(ExtraConstants.MIN_CRITICAL_TOTAL,ret));
				ret+= System.Math.Min(ExtraConstants.MAX_CRITICAL_DEADLY,
					System.Math.Max(ExtraConstants.MIN_CRITICAL_DEADLY,atk.units[0].work.valDeadly));	// 必殺
			}
			return ret;
		}
	}
}
