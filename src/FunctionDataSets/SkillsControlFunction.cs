/*
 * Reads, runs and removes battle skills kept in SkillConfig.SkillsControl lists, which belong to a
 * party, to the units of a division, or stand alone. The ExecCalc methods copy a subset of skills,
 * chosen by timing, mode and hierarchy, into a temporary SkillsControl and run BattleSkillExecCalc
 * on it; some of them first clear per-id selection state in the unit's or party's work. Most Check
 * methods pass id arrays to CheckSkillPartyDivision or CheckSkillPartyDivisionRetSB. These search
 * the party, the division's lead unit (units[0]) and its other units, each with its own id list,
 * and all lookups go through CheckSkillId. Other methods use up or strip skills: they lower use
 * counts, delete ids at a random rate, filter targets by barrier, and run the SA008 removal. The
 * id lists built in the constructor are state shared by the barrier, post-skill and SA008 methods.
 */
using FunctionDataSets;
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft;
using Newtonsoft.Json;
using System.Linq;
using DataSet;

namespace FunctionDataSets
{
	/// <summary>
	/// 	スキル取得に関する全ての処理
	/// </summary>
	public class SkillsControlFunction : FunctionDataSetBase
	{
		/// <summary>
		/// Ids treated as barrier skills. CheckBarrierSkill uses this list to decide whether chkId
		/// names a specific barrier and to find barrier skills on targets. DelBarrierSkillAll
		/// deletes every id in it from a lead unit.
		/// </summary>
		public List<string>		idlist_Barrier;
		/// <summary>
		/// Ids searched by GetPostSkillSC021.
		/// </summary>
		public List<string>		idlist_PostSkill_1;
		/// <summary>
		/// Ids searched by GetPostSkill, which joins this list and idlist_PostSkill_3 in that
		/// order.
		/// </summary>
		public List<string>		idlist_PostSkill_2;
		public List<string>		idlist_PostSkill_3;

		/// <summary>
		/// Ids that ProcSA008 removes after setting their value, count and useCount to zero.
		/// </summary>
		List<string> SA008DELSKILLA;
		/// <summary>
		/// Ids that ProcSA008 always skips. This list is checked before the others, so an
		/// SC-prefixed id here survives even though other SC ids are removed.
		/// </summary>
		List<string> SA008UNDEL;
		List<string> SC025DEL;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SkillsControlFunction()
		{
			{
				// Each block builds a new list and assigns it. Every instance therefore owns its
				// own lists, and changing one instance's list leaves the others alone.
				List<string> idlist = new List<string>();
				idlist.Add("AB013");
				idlist.Add("SC029");
				idlist_Barrier		= idlist;
			}
			{
				List<string> idlist = new List<string>();
				idlist.Add("AB006");
				idlist.Add("SC021");
				idlist_PostSkill_1	= idlist;
			}
			{
				List<string> idlist = new List<string>();
				idlist.Add("AC020");
				idlist.Add("AC021");
				idlist.Add("SC003");
				idlist.Add("SC004");
				idlist_PostSkill_2	= idlist;
			}
			{
				List<string> idlist = new List<string>();
				idlist.Add("SE001");
				idlist.Add("SE003");
				idlist.Add("AC050");
				idlist.Add("SE027");
				idlist_PostSkill_3	= idlist;
			}

			{
				List<string> idlist		= new List<string>();
				idlist.Add("AB009");
				idlist.Add("AB010");
				idlist.Add("AB011");
				idlist.Add("AB014");
				idlist.Add("AB015");
				SA008DELSKILLA			= idlist;
			}
			{
				// This list includes SC021, which also sits in idlist_PostSkill_1, and SC062,
				// which CheckSC062 tests. Both are exempt from SA008 removal.
				List<string> idlist = new List<string>();
				idlist.Add("SC001");
				idlist.Add("SC002");
				idlist.Add("SC019");
				idlist.Add("SC020");
				idlist.Add("SC021");
				idlist.Add("SC023");
				idlist.Add("SC024");
				idlist.Add("SC028");
				idlist.Add("SC062");
				SA008UNDEL	= idlist;
			}
			{
				List<string> idlist = new List<string>();
				idlist.Add("SC025");
				SC025DEL	= idlist;
			}
		}

		/// <summary>
		/// 戦闘画面スタート時に大元の能力値計算
		/// [倍率計算]
		/// [通常攻撃スキル取得]
		/// [その他のアビリティスキル取得]
		/// </summary>
		public void ExecCalcStatusCoeffSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			// A temporary SkillsControl makes BattleSkillExecCalc see only the filtered skills.
			// FindAll builds a new list but keeps the same SkillBase objects, so changes made
			// while the skills run land on the source skills.
			SkillConfig.SkillsControl	tmpsc = new SkillConfig.SkillsControl();
			// Timing is compared with ==, so only skills whose timing is exactly 計算 match. The
			// battle-init, turn-start and attack methods below use a bit test instead. Mode must
			// be Status and hierarchy one of Passive0 to Passive9.
			tmpsc.skill	= sctrl.skill.FindAll(a => a.timing == SkillConfig.SkillBase.SkillTiming.計算
												&& a.mode == SkillConfig.SkillBase.SkillMode.Status
												&& (a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive0
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive1
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive2
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive3
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive4
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive5
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive6
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive7
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive8
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive9));
			// The unit is passed both as the fourth argument and as a one-element target list.
			// When ud is null, both are null.
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, ud, ud != null ? new List<UnitData>() { ud } : null);
			if(ud != null)
			{
				AbilityBase	ab		= ud.work.statusCoeff;
				ab	= ud.work.statusCoeffAC;
			}
		}

		/// <summary>
		/// 戦闘画面スタート時に大元のバフ能力値計算
		/// [倍率計算]
		/// [通常攻撃スキル取得]
		/// [その他のアビリティスキル取得]
		/// </summary>
		public void ExecCalcStatusBuffSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			SkillConfig.SkillsControl	tmpsc = new SkillConfig.SkillsControl();
			// Selects 計算 skills in Enhance mode with hierarchy Active0 to Active4 or Last.
			tmpsc.skill	= sctrl.skill.FindAll(a => a.timing == SkillConfig.SkillBase.SkillTiming.計算
												&& a.mode == SkillConfig.SkillBase.SkillMode.Enhance
												&& (a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active0
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active1
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active2
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active3
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active4
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Last));
			// Unlike the status and passive methods, the fourth argument is always null. The unit
			// reaches the calculation only through the target list.
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, ud != null ? new List<UnitData>() { ud } : null);
		}

		/// <summary>
		/// 戦闘画面スタート時に大元のデバフ能力値計算
		/// [倍率計算]
		/// [通常攻撃スキル取得]
		/// [その他のアビリティスキル取得]
		/// </summary>
		public void ExecCalcStatusDebuffSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			SkillConfig.SkillsControl	tmpsc = new SkillConfig.SkillsControl();
			// Same selection as the buff method, but with Abnormal mode.
			tmpsc.skill	= sctrl.skill.FindAll(a => a.timing == SkillConfig.SkillBase.SkillTiming.計算
												&& a.mode == SkillConfig.SkillBase.SkillMode.Abnormal
												&& (a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active0
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active1
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active2
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active3
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Active4
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Last));
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, ud != null ? new List<UnitData>() { ud } : null);
		}

		public void ExecCalcPassiveSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			// The unit's statusCoeff gets Init called on it before the passive skills run, and
			// this happens only when a unit is given.
			if(ud != null)
			{
				ud.work.statusCoeff.Init();
			}
			SkillConfig.SkillsControl	tmpsc = new SkillConfig.SkillsControl();
			// mode != Status is the complement of ExecCalcStatusCoeffSkillCalc's filter over the
			// same Passive hierarchies. Between them, the two methods cover every 計算 skill in
			// Passive0 to Passive9.
			tmpsc.skill	= sctrl.skill.FindAll(a => a.timing == SkillConfig.SkillBase.SkillTiming.計算
												&& a.mode != SkillConfig.SkillBase.SkillMode.Status
												&& (a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive0
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive1
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive2
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive3
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive4
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive5
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive6
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive7
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive8
												||	a.hierarchy == SkillConfig.SkillBase.SkillHierarchy.Passive9));
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, ud, ud != null ? new List<UnitData>() { ud } : null);
		}

		/// <summary>
		/// 戦闘画面スタート時の計算
		/// </summary>
		public void ExecCalcBattleInitSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			if(ud != null)
			{
				// The unit's work gets ClearBattleInit before the battle-start skills run.
				ud.work.ClearBattleInit();
			}
			SkillConfig.SkillsControl	tmpsc = new SkillConfig.SkillsControl();
			// A bit test with & means a skill whose timing combines several flags, 戦闘開始直後 among
			// them, is still selected.
			tmpsc.skill					= sctrl.skill.FindAll(a => (a.timing & SkillConfig.SkillBase.SkillTiming.戦闘開始直後) > 0);
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, ud != null ? new List<UnitData>() { ud } : null);
		}

		/// <summary>
		/// ターン開始時に発動するスキル(主にバフ・デバフスキル)
		/// </summary>
		public void ExecCalcBattleContinueSkillCalc(PartyData pd, UnitData ud)
		{
			SkillConfig.SkillsControl	tmpsc	= new SkillConfig.SkillsControl();
			// Turn-start skills are picked with the ターン開始時 bit from the party's own skill list.
			// The party pass runs first and the unit pass second.
			tmpsc.skill	= pd.skills.skills.skill.FindAll(a => (a.timing & SkillConfig.SkillBase.SkillTiming.ターン開始時) > 0);
			List<string>				skids	= new List<string>();
			if(pd != null)
			{
				for(int i = 0; i < tmpsc.skill.Count; i ++)
				{
					// skids removes duplicate ids. ClearSelect runs once per id even when several
					// party skills share that id.
					if(!skids.Contains(tmpsc.skill[i].id))
					{
						pd.work.ClearSelect(tmpsc.skill[i].id);
						skids.Add(tmpsc.skill[i].id);
					}
				}
			}
			// The party pass gets no unit and no target list.
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, null);

			// tmpsc is reused. Its skill list is replaced with the unit's turn-start skills, so
			// the second BattleSkillExecCalc sees only the unit's skills.
			tmpsc.skill	= ud.skills.skills.skill.FindAll(a => (a.timing & SkillConfig.SkillBase.SkillTiming.ターン開始時) > 0);
			skids	= new List<string>();
			if(ud != null)
			{
				for(int i = 0; i < tmpsc.skill.Count; i ++)
				{
					if(!skids.Contains(tmpsc.skill[i].id))
					{
						ud.work.ClearSelect(tmpsc.skill[i].id);
						skids.Add(tmpsc.skill[i].id);
					}
				}
			}
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, ud != null ? new List<UnitData>() { ud } : null);
		}

		/// <summary>
		/// 攻撃時計算[オートスキル可～]
		/// UNIT/ケース
		/// </summary>
		public void ExecCalcBattleRoundSkillCalc(SkillConfig.SkillsControl sctrl, UnitData ud = null)
		{
			Debug.Log("ExecCalcBattleRoundSkillCalc()");
			SkillConfig.SkillsControl	tmpsc	= new SkillConfig.SkillsControl();
			// Selects skills whose timing has the 攻撃直後 bit. Before they run, each distinct id's
			// selection is cleared in the unit's work.
			tmpsc.skill	= sctrl.skill.FindAll(a => (a.timing & SkillConfig.SkillBase.SkillTiming.攻撃直後) > 0);
			List<string>				skids	= new List<string>();
			if(ud != null)
			{
				for(int i = 0; i < tmpsc.skill.Count; i ++)
				{
					if(!skids.Contains(tmpsc.skill[i].id))
					{
						ud.work.ClearSelect(tmpsc.skill[i].id);
						skids.Add(tmpsc.skill[i].id);
					}
				}
			}
			tmpsc.BattleSkillExecCalc(tmpsc, null, null, null, ud != null ? new List<UnitData>() { ud } : null);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[forBreak]
		/// </summary>
		public List<SkillConfig.SkillBase> CheckSkillId(SkillConfig.SkillsControl sc, bool checkActive, bool checkCount, params string[] ids)
		{
			// Forwards with a null DivisionData, so the checkActive and checkCount filters apply
			// instead of per-division counts.
			return CheckSkillId(sc, checkActive, checkCount, null, ids);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[forBreak]
		/// </summary>
		public List<SkillConfig.SkillBase> CheckSkillId(SkillConfig.SkillsControl sc, bool checkActive, bool checkCount, DivisionData dd, params string[] ids)
		{
			// When sc or ids is null, the result is a new empty list and never null. Callers can
			// read .Count directly.
			if(sc != null && ids != null)
			{
				List<SkillConfig.SkillBase>	ret	= sc.GetSkillId(ids);
				// When dd is given, checkActive and checkCount are ignored. Each hit is tied to
				// dd's count slot with SetCountUseCountIndex and kept only if CheckCount passes
				// for the lead unit. The loop runs backwards so RemoveAt does not shift entries it
				// has not reached yet.
				if(dd != null)
				{
					for(int i = ret.Count - 1; i >= 0; i --)
					{
						ret[i].SetCountUseCountIndex(dd);
						// flgPlayer is true only for PLAYER dominion. For any other dominion,
						// CheckCount sets countIndex to -1 instead of tying the skill to the
						// division.
						if(!CheckCount(ret[i], dd.units[0], dd.dominion == DOMINION.PLAYER ? true : false))
						{
							ret.RemoveAt(i);
						}
					}
					return ret;
				}
				else
				{
					// Without dd, checkActive true keeps only execActive skills and checkCount
					// true keeps only count > 0. With both false, every hit is returned. For
					// example, with checkActive true and checkCount false, an active skill with
					// count 0 is kept.
					return ret.FindAll(a => ((checkActive && a.execActive) || !checkActive)
										&&	((checkCount && a.count > 0) || !checkCount));
				}
			}
			return new List<SkillConfig.SkillBase>();
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[割り込み判定用]
		/// </summary>
		public bool CheckSkillPartyDivision(PartyData pd, DivisionData dd, string[] chkstr0, string[] chkstr1, string[] chkstr2, bool checkActive = true, bool checkCount = true)
		{
			// Searches in this order: the party with chkstr0, then the lead unit with chkstr1,
			// then the other units with chkstr2. It stops at the first match. The party lookup
			// passes no DivisionData, so the flags filter it. The division lookups pass dd, so
			// they are filtered by CheckCount instead.
			bool			ret = false;
			if(pd != null && chkstr0 != null && chkstr0.Length > 0)
			{
				ret	= CheckSkillId(pd.skills.skills, checkActive, checkCount, chkstr0).Count > 0 ? true : false;
			}
			// The division stage runs only when dd and chkstr1 are both given. Because the
			// follower search is nested inside it, a null chkstr1 also skips the followers.
			if(!ret && dd != null && chkstr1 != null && chkstr1.Length > 0)
			{
				ret	= CheckSkillId(dd.units[0].skills.skills, checkActive, checkCount, dd, chkstr1).Count > 0 ? true : false;
				if(!ret && chkstr2 != null && chkstr2.Length > 0)
				{
					// Scans slots 1 to DIVISIONDATASET_UNITS - 1. A slot counts as occupied only
					// when it is non-null and its index is above NONINDEX.
					for(int u = 1; u < DataSetDef.DIVISIONDATASET_UNITS; u ++)
					{
						if(dd.units[u] != null && dd.units[u].index > DataSetDef.NONINDEX)
						{
							ret	= CheckSkillId(dd.units[u].skills.skills, checkActive, checkCount, dd, chkstr2).Count > 0 ? true : false;
							if(ret)
							{
								break;
							}
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[割り込み判定用]
		/// </summary>
		public SkillConfig.SkillBase CheckSkillPartyDivisionRetSB(PartyData pd, DivisionData dd, string[] chkstr0, string[] chkstr1, string[] chkstr2, out PartyData retpd, out DivisionData retdd, bool checkActive = true, bool checkCount = true)
		{
			// Searches the division before the party, the reverse of CheckSkillPartyDivision.
			// retdd is set to dd when a division unit matched, and retpd to pd when the party
			// matched. Both stay null when nothing matched.
			List<SkillConfig.SkillBase>	ret	= null;
			retpd	= null;
			retdd	= null;
			if(dd != null && chkstr1 != null && chkstr1.Length > 0)
			{
				ret	= CheckSkillId(dd.units[0].skills.skills, checkActive, checkCount, dd, chkstr1);
				if(ret == null || ret.Count == 0)
				{
					if(chkstr2 != null && chkstr2.Length > 0)
					{
						for(int u = 1; u < DataSetDef.DIVISIONDATASET_UNITS; u ++)
						{
							if(dd.units[u] != null && dd.units[u].index > DataSetDef.NONINDEX)
							{
								ret	= CheckSkillId(dd.units[u].skills.skills, checkActive, checkCount, dd, chkstr2);
								if(ret != null && ret.Count > 0)
								{
									break;
								}
							}
						}
					}
				}
			}
			// The party is consulted only when no division unit produced a hit.
			if(ret == null || ret.Count == 0)
			{
				if(pd != null && chkstr0 != null && chkstr0.Length > 0)
				{
					ret	= CheckSkillId(pd.skills.skills, checkActive, checkCount, chkstr0);
					if(ret != null && ret.Count > 0)
					{
						retpd	= pd;
					}
				}
			}
			else
			{
				retdd	= dd;
			}
			// Only the first hit is returned. Which one comes first depends on the order
			// GetSkillId returns.
			return ret != null && ret.Count > 0 ? ret[0] : null;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[割り込み判定用]
		/// </summary>
		public List<SkillConfig.SkillBase> CheckSkillPartyDivisionRetSBAll(PartyData pd, DivisionData dd, string[] chkstr0, string[] chkstr1, string[] chkstr2, bool checkActive = true, bool checkCount = true)
		{
			// Collects hits from every source instead of stopping at the first: the lead unit,
			// then every occupied follower (even if the lead matched), then the party. Returns
			// null, not an empty list, when nothing matched.
			List<SkillConfig.SkillBase>	ret	= null;
			List<SkillConfig.SkillBase>	skl	= null;
			if(dd != null && chkstr1 != null && chkstr1.Length > 0)
			{
				skl	= CheckSkillId(dd.units[0].skills.skills, checkActive, checkCount, dd, chkstr1);
				if(skl != null && skl.Count > 0)
				{
					ret	= ret == null ? new List<SkillConfig.SkillBase>() : ret;
					ret.AddRange(skl);
				}
				for(int u = 1; u < DataSetDef.DIVISIONDATASET_UNITS; u ++)
				{
					if(dd.units[u] != null && dd.units[u].index > DataSetDef.NONINDEX)
					{
						skl	= CheckSkillId(dd.units[u].skills.skills, checkActive, checkCount, dd, chkstr2);
						if(skl != null && skl.Count > 0)
						{
							ret	= ret == null ? new List<SkillConfig.SkillBase>() : ret;
							ret.AddRange(skl);
						}
					}
				}
			}
			if(pd != null && chkstr0 != null && chkstr0.Length > 0)
			{
				skl	= CheckSkillId(pd.skills.skills, checkActive, checkCount, chkstr0);
				if(skl != null && skl.Count > 0)
				{
					ret	= ret == null ? new List<SkillConfig.SkillBase>() : ret;
					ret.AddRange(skl);
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[養護判定用]
		/// </summary>
		/// 引数: PartyData		pd			対象のパーティーデータ
		/// 引数: DivisionData	dd			対象のユニットデータ
		/// 引数: SkillBase		out sb		取得したスキル
		/// 戻値: 発動可能かどうかの判定
		public bool CheckYobou(PartyData pd, DivisionData dd, out SkillConfig.SkillBase sb)
		{
			// SC027 is searched on the party and on the lead, and AB011 on the lead and on the
			// followers.
			string[]			chkstr0 = new string[]{"SC027"};
			string[]			chkstr1 = new string[]{"SC027", "AB011"};
			string[]			chkstr2 = new string[]{"AB011"};
			PartyData			retpd;
			DivisionData		retdd;
			bool				ret		= false;
			sb	= CheckSkillPartyDivisionRetSB(pd, dd, chkstr0, chkstr1, chkstr2, out retpd, out retdd);
			if(sb != null)
			{
				// The found skill is tied to dd's count slot again before its counters are read.
				sb.SetCountUseCountIndex(dd);
				// Both inner branches return true. CheckSkillPartyDivisionRetSB sets retpd or
				// retdd whenever it returns a skill, so any found skill with positive useCount and
				// count gives true.
				if(sb.useCount > 0 && sb.count > 0)
				{
					if(retdd != null)
					{
						ret	= true;
					}
					else if(retpd != null)
					{
						ret	= true;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[無敵判定用]
		/// </summary>
		/// 引数: PartyData		pd			対象のパーティーデータ
		/// 引数: DivisionData	dd			対象のユニットデータ
		/// 引数: SkillBase		out sb		取得したスキル
		/// 戻値: 発動可能かどうかの判定
		public bool CheckMuteki(PartyData pd, DivisionData dd, out SkillConfig.SkillBase sb)
		{
			string[]			chkstr0 = new string[]{"SC028"};
			string[]			chkstr1 = new string[]{"SC028", "AB012"};
			string[]			chkstr2 = new string[]{"AB012"};
			PartyData			retpd;
			DivisionData		retdd;
			bool				ret		= false;
			Debug.Log("CheckMuteki()  pd = " + (pd == null ? "null" : pd.unique) + "  dd = " + (dd == null ? "null" : dd.unique));
			// The flags only affect the party lookup. The division lookups pass dd, so CheckCount
			// filters them regardless of these arguments.
			sb	= CheckSkillPartyDivisionRetSB(pd, dd, chkstr0, chkstr1, chkstr2, out retpd, out retdd, true, false);	//アビリティの無敵はカウント関係ない
			Debug.Log("sb = " + (sb == null ? "null" : sb.id + "(" + sb.name + ")"));
			if(sb != null)
			{
				sb.SetCountUseCountIndex(dd);
				Debug.Log("sb.useCount = " + sb.useCount + "  sb.count = " + sb.count);
				// After the lookup, both useCount and count must still be above zero for the
				// result to be true.
				if(sb.useCount > 0 && sb.count > 0)
				{
					if(retdd != null)
					{
						ret	= true;
					}
					else if(retpd != null)
					{
						ret	= true;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[反養護チェック]
		/// </summary>
		public bool CheckAntiYobou(PartyData pd, DivisionData dd, SkillConfig.SkillsControl sc)
		{
			// chkstr1 holds the lead unit's ids and chkstr2 the followers' ids. Both contain
			// AC007. chkstr3 holds SA007, which is checked against sc.
			string[]	chkstr2	= new string[]{"AC007"};
			string[]	chkstr1	= new string[]{"AC007"};
			string[]	chkstr3	= new string[]{"SA007"};
			PartyData		retpd;
			DivisionData	retdd;
			// sc is consulted first and wins outright. After that only the division is searched:
			// the lead for chkstr1 and the other units for chkstr2. The party is not searched
			// because null is passed for its ids.
			List<SkillConfig.SkillBase>	skl	= CheckSkillId(sc, true, true, chkstr3);
			if(skl != null && skl.Count > 0)
			{
				return true;
			}
			// The returned skill is discarded. Only the out parameters decide the result.
			CheckSkillPartyDivisionRetSB(pd, dd, null, chkstr1, chkstr2, out retpd, out retdd);
			if(retdd != null)
			{
				return true;
			}
			else if(retpd != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[SC18チェック]
		/// </summary>
		public bool CheckSC018(PartyData pd, DivisionData dd)
		{
			// SC018 is searched with checkActive true and checkCount false and without
			// DivisionData, so per-division counts are never consulted. The party is checked
			// first, then every occupied unit, including the lead at slot 0.
			string[]	chkstr0	= new string[]{"SC018"};
			if(pd != null && CheckSkillId(pd.skills.skills, true, false, chkstr0).Count > 0)
			{
				return true;
			}
			else if(dd != null)
			{
				for(int u = 0; u < DataSetDef.DIVISIONDATASET_UNITS; u ++)
				{
					if(dd.units[u] != null && dd.units[u].index > DataSetDef.NONINDEX)
					{
						if(CheckSkillId(dd.units[u].skills.skills, true, false, chkstr0).Count > 0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[ターン1のみ敵行動不可用]
		/// </summary>
		public bool CheckSC062(PartyData pd, int subVal=-1)
		{
			// The PartyData and UnitData overloads pass their own skill list to the SkillsControl
			// overload. A null owner returns false.
			bool	ret	= false;
			if(pd != null)
			{
				ret	= CheckSC062(pd.skills.skills, subVal);
			}
			return ret;
		}

		public bool CheckSC062(UnitData ud, int subVal=-1)
		{
			bool	ret	= false;
			if(ud != null)
			{
				ret	= CheckSC062(ud.skills.skills, subVal);
			}
			return ret;
		}

		public bool CheckSC062(SkillConfig.SkillsControl sc, int subVal=-1)
		{
			// AC049 and SC062 are both looked up, but only an SC062 hit with value above zero
			// gives true.
			string[]	chkstr	= new string[]{"AC049", "SC062"};
			bool		ret		= false;
			List<SkillConfig.SkillBase>	skl	= CheckSkillId(sc, true, false, chkstr);
			if(skl != null && skl.Count > 0)
			{
				SkillConfig.SkillBase	sb	= skl.Find(a => a.id == "SC062");
				if(sb != null && sb.value > 0)
				{
					// A successful check uses up SC062 by setting power and value to zero. A
					// second call on the same list returns false.
					sb.power	= sb.value	= 0;
					ret		= true;
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[必殺判定用]
		/// </summary>
		/// 引数: PartyData				pd		対象のパーティーデータ
		/// 引数: DivisionData			dd		対象のユニットデータ
		/// 引数: SkillsControl			asdsc	対象のSkillsControl(G-rush or ドグラマ)
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckInfallible(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SC006"};
			string[]	chkstr1	= new string[]{"AC002", "SC006"};
			string[]	chkstr2	= new string[]{"AC002"};
			string[]	chkstr3	= new string[]{"SA003"};
			bool		ret		= false;
			// The SA003 check runs only when asdsc is given. Otherwise the party and division
			// search decides alone.
			if(asdsc != null)
			{
				ret	= CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : false;
			}
			if(!ret)
			{
				ret	= CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[成仏判定用]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSC031(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC031"};
			string[]	chkstr1	= new string[]{"AC028", "SC031"};
			string[]	chkstr2	= new string[]{"AC028"};
			// Null is passed for the follower ids, so only the party and the lead unit are
			// searched for these ids.
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[キャプチャチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE002(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE002"};
			string[]	chkstr1	= new string[]{"SE002"};
			// Only the party and the lead unit are searched. Follower units are not checked for
			// SE002.
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[底力チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE004(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE004"};
			string[]	chkstr1	= new string[]{"SE004"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[決死チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE007(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE007"};
			string[]	chkstr1	= new string[]{"SE007"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[飛行チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckFly(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"AB002", "SC011"};
			string[]	chkstr1	= new string[]{"AB002", "SC011"};
			string[]	chkstr2	= new string[]{"AB002"};
			// The party and the lead accept AB002 or SC011. Followers are checked only for AB002.
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[潜伏チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckHide(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"AB003", "SC012"};
			string[]	chkstr1	= new string[]{"AB003", "SC012"};
			string[]	chkstr2	= new string[]{"AB003"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[遠距離チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 引数: SkillsControl			asdsc		アビリティスキルのみのSkillControl
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckRangeAttack(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"AC004", "SC009"};
			string[]	chkstr1	= new string[]{"AC004", "SC009"};
			string[]	chkstr2	= new string[]{"AC004"};
			string[]	chkstr3	= new string[]{"SA005"};
			// asdsc is checked for SA005 first. CheckSkillId returns an empty list for a null
			// asdsc, so a null asdsc falls through to the party and division search.
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[索敵チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 引数: SkillsControl			asdsc		アビリティスキルのみのSkillControl
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckFind(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"AC005", "SC010"};
			string[]	chkstr1	= new string[]{"AC005", "SC010"};
			string[]	chkstr2	= new string[]{"AC005"};
			string[]	chkstr3	= new string[]{"SA006"};
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[30%粉砕チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE009(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE009"};
			string[]	chkstr1	= new string[]{"SE009"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[10%粉砕チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSA009(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SA009"};
			string[]	chkstr1	= new string[]{"AC009", "SA009"};
			string[]	chkstr2	= new string[]{"AC009"};
			string[]	chkstr3	= new string[]{"SA009"};
			// SA009 counts when it is found in asdsc or on the party. The lead unit also accepts
			// AC009, and followers accept only AC009.
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[20%粉砕チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSA010(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SA010"};
			string[]	chkstr1	= new string[]{"AC010", "SA010"};
			string[]	chkstr2	= new string[]{"AC010"};
			string[]	chkstr3	= new string[]{"SA010"};
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[40%粉砕チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSA011(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SA011"};
			string[]	chkstr1	= new string[]{"AC011", "SA011"};
			string[]	chkstr2	= new string[]{"AC011"};
			string[]	chkstr3	= new string[]{"SA011"};
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[50%粉砕チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSA012(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SA012"};
			string[]	chkstr1	= new string[]{"AC012", "SA012"};
			string[]	chkstr2	= new string[]{"AC012"};
			string[]	chkstr3	= new string[]{"SA012"};
			return CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[必殺チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 引数: SkillsControl			asdsc		アビリティスキルのみのSkillControl
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckDeadly(PartyData pd, DivisionData dd, SkillConfig.SkillsControl asdsc)
		{
			string[]	chkstr0	= new string[]{"SC005"};
			string[]	chkstr1	= new string[]{"AC001", "SC005"};
			string[]	chkstr2	= new string[]{"AC001"};
			string[]	chkstr3	= new string[]{"SA002"};
			bool		ret		= false;
			if(asdsc != null)
			{
				ret	= CheckSkillId(asdsc, true, true, chkstr3).Count > 0 ? true : false;
			}
			if(!ret)
			{
				// Falls back to the party and division search only when asdsc is null or holds no
				// active SA002 with count > 0.
				ret	= CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
			}
			return ret;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[確定チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckAscertain(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"AC023", "SC014"};
			string[]	chkstr1	= new string[]{"AC023", "SC014"};
			string[]	chkstr2	= new string[]{"AC023"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[壁抜けチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckGap(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE018"};
			string[]	chkstr1	= new string[]{"SE018"};
			// A null follower list limits the search to the party and the lead unit.
			string[]	chkstr2	= null;
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[スキル封印チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckBlockSkill(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"AC019", "SC002"};
			string[]	chkstr1	= new string[]{"AC019", "SC002"};
			string[]	chkstr2	= new string[]{"AC019"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[スキル封印チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckResistSkill(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE006"};
			string[]	chkstr1	= new string[]{"SE006"};
			string[]	chkstr2	= null;
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[窮鼠チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE001(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE001"};
			string[]	chkstr1	= new string[]{"SE001"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[狂乱チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE003(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE003"};
			string[]	chkstr1	= new string[]{"SE003"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[必殺2段]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE005(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE005"};
			string[]	chkstr1	= new string[]{"SE005"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, null, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[SE008チェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSE008(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE008"};
			string[]	chkstr1	= new string[]{"SE008"};
			string[]	chkstr2	= null;
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// SE8だけは（先に発動したほうを消す必要があるので）別
		/// </summary>
		public void CheckSE008Del(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SE008"};
			string[]	chkstr1	= new string[]{"SE008"};
			// The lead unit is tried first. The party's SE008 is deleted only when the lead's Del
			// returns false, so each call deletes from one side at most. After a delete, the
			// selection state for the id is cleared in the matching work.
			if(dd.units[0].skills.skills.Del(chkstr1))
			{
				foreach (string str in chkstr1)
				{
					dd.units[0].work.ClearSelect(str);
				}
			}
			else if(pd.skills.skills.Del(chkstr0))
			{
				foreach (string str in chkstr1)
				{
					pd.work.ClearSelect(str);
				}
			}
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[肩代わりチェック]
		/// </summary>
		public SkillConfig.SkillBase CheckSC025(PartyData pd, DivisionData dd, int scope)
		{
			string[]	chkstr0	= new string[]{"SC025"};
			string[]	chkstr1	= new string[]{"AB009", "SC025"};
			string[]	chkstr2	= new string[]{"AB009"};
			PartyData		retpd;
			DivisionData	retdd;
			// Scopes 0, 14 and 10 return the found skill only if its useCount is above zero once
			// it is tied to dd's slot. Any other scope returns null and sends AB009 and SC025 to
			// DelSkillsRate.
			SkillConfig.SkillBase	ret			= CheckSkillPartyDivisionRetSB(pd, dd, chkstr0, chkstr1, chkstr2, out retpd, out retdd);
			SkillConfig.SkillBase	ableSkill	= null;
			if(ret != null)
			{
				switch(scope)
				{
				case 0:	//発動時
				case 14://全体攻撃時
				case 10://通常攻撃時
					ret.SetCountUseCountIndex(dd);
					if(ret.useCount > 0)
					{
						ableSkill	= ret;
					}
					break;
				default:
					// cnt -1 means every matching skill is taken. The removal still depends on the
					// outer DelSkillsRate roll against RATE1000.
					DelSkillsRate(pd, dd, DataSetDef.RATE1000, -1, new string[] { "AB009", "SC025" });
					break;
				}
			}
			return ableSkill;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[ガード]
		/// </summary>
		public SkillConfig.SkillBase CheckSC026(PartyData pd, DivisionData dd, out PartyData retpd, out DivisionData retdd)
		{
			string[]	chkstr0	= new string[]{"SC026"};
			string[]	chkstr1	= new string[]{"AB010", "SC026"};
			string[]	chkstr2	= new string[]{"AB010"};
			// Same party, lead and follower search as the other checks. The out parameters tell
			// the caller whether the hit came from the party or from the division.
			return CheckSkillPartyDivisionRetSB(pd, dd, chkstr0, chkstr1, chkstr2, out retpd, out retdd);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[特性き自動やられ]
		/// </summary>
		public bool CheckSC030(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC030"};
			string[]	chkstr1	= new string[]{"AC027", "SC030"};
			string[]	chkstr2	= new string[]{"AC027"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[AB_INVALID_ADD_ELEMENTチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSC032(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC032"};
			string[]	chkstr1	= new string[]{"AB014", "SC032"};
			string[]	chkstr2	= new string[]{"AB014"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[AB_INVALID_CHANGE_ELEMENTチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSC033(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC033"};
			string[]	chkstr1	= new string[]{"AB015", "SC033"};
			string[]	chkstr2	= new string[]{"AB015"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[AB_INVALID_CHANGE_ID_DEAD_XXXチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSC034(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC034"};
			string[]	chkstr1	= new string[]{"AB016", "SC034"};
			string[]	chkstr2	= new string[]{"AB016"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[AB_INVALID_CHANGE_ID_DAMAGE_XXXチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public bool CheckSC035(PartyData pd, DivisionData dd)
		{
			string[]	chkstr0	= new string[]{"SC035"};
			string[]	chkstr1	= new string[]{"AB017", "SC035"};
			string[]	chkstr2	= new string[]{"AB017"};
			return CheckSkillPartyDivision(pd, dd, chkstr0, chkstr1, chkstr2, true, true);
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[SC34とSC35で最新取得したのをチェック]
		/// </summary>
		/// 引数: PartyData				pd			対象のパーティーデータ
		/// 引数: DivisionData			dd			対象のユニットデータ
		/// 戻値: オートスキルを持っているかどうかの判定
		public int CheckSC034035Order(PartyData pd, DivisionData dd)
		{
			// Returns 0 when the last collected skill is AB016 or SC034, 1 when it is AB017 or
			// SC035, and NONINDEX when none was found.
			string[]					chkstr0	= new string[]{"AB016", "AB017"};
			string[]					chkstr1	= new string[]{"SC034", "SC035"};
			string[]					chkstr2	= new string[]{"AB016", "SC034",};
			// The party's SC034 or SC035 takes precedence. The division is searched only when the
			// party has neither.
			List<SkillConfig.SkillBase>	skl		= pd.skills.skills.GetSkillId(chkstr1);
			if(skl.Count == 0)
			{
				// This loop runs over dd.units.Count rather than DIVISIONDATASET_UNITS. The AB ids
				// of every occupied unit, the lead included, are collected first.
				for(int i = 0; i < dd.units.Count; i ++)
				{
					if(dd.units[i] != null && dd.units[i].index > DataSetDef.NONINDEX)
					{
						skl.AddRange(dd.units[i].skills.skills.GetSkillId(chkstr0));
					}
				}
				// The lead's SC ids are appended last, so when present they decide the result. For
				// example, with no party hit, unit 0 holding AB017, unit 1 holding AB016 and no SC
				// on the lead, the last entry is AB016 and the result is 0.
				skl.AddRange(dd.units[0].skills.skills.GetSkillId(chkstr1));
			}
			if(skl.Count > 0)
			{
				return chkstr2.Contains(skl[skl.Count - 1].id) ? 0 : 1;
			}
			return DataSetDef.NONINDEX;
		}

		/// <summary>
		/// 指定されたスキルがあるかどうかのチェック[SF001チェック]
		/// </summary>
		public SkillConfig.SkillBase CheckSF001(PartyData pd, DivisionData dd)
		{
			string[]					chkstr0	= new string[]{"SF001"};
			string[]					chkstr1	= new string[]{"SF001"};
			string[]					chkstr2	= new string[]{"SF001"};
			PartyData					retpd;
			DivisionData				retdd;
			// Both flags are false, so the party lookup returns any SF001 regardless of active
			// state or count.
			SkillConfig.SkillBase		sb		= CheckSkillPartyDivisionRetSB(pd, dd, chkstr0, chkstr1, chkstr2, out retpd, out retdd, false, false);
			Debug.Log("CheckSF001()    " + pd.unique + "    " + dd.unique);
			Debug.Log(sb == null ? "SF001なし" : "SF001あり");
			return sb;
		}

		/// <summary>
		/// 内部カウント処理
		/// </summary>
		public void SubUseCount(SkillConfig.SkillBase sb, DivisionData dd, int subcount=1)
		{
			if(sb != null)
			{
				// Ties the skill to dd's count slot before the count is reduced, so the reduction
				// applies to that division's counters.
				sb.SetCountUseCountIndex(dd);
				Debug.Log("SubUseCount()  dd = " + dd.unique + "  sb = " + sb.id + "  subcount = " + subcount + "  sb.useCount = " + sb.useCount + "  sb.count = " + sb.count);
				// Subtracts with a floor of zero. useCount 3 with subcount 1 gives 2. useCount 1
				// with subcount 2 gives 0, which also forces count to 0.
				sb.useCount	= sb.useCount <= subcount ? 0 : sb.useCount - subcount;
				if(sb.useCount == 0)
				{
					sb.count	= 0;
				}
				Debug.Log("減算後  dd = " + dd.unique + "  sb = " + sb.id + "  subcount = " + subcount + "  sb.useCount = " + sb.useCount + "  sb.count = " + sb.count);
				// When CheckUseCount reports false, InactiveSkillBase runs with its defaults. That
				// deactivates the skill and sets power, value, count and useCount to zero.
				if(!sb.CheckUseCount())
				{
					InactiveSkillBase(sb);
				}
			}
		}

		/// <summary>
		/// 無効化する
		/// </summary>
		void InactiveSkillBase(SkillConfig.SkillBase sb, int pow=0, int val=0, int cnt=0, int useCnt=0)
		{
			// Each argument of -1 or below keeps the current field, and any other value overwrites
			// it. The defaults of 0 clear everything. For example, InactiveSkillBase(sb, -1) keeps
			// power and clears the other three counters.
			sb.execActive	= false;
			sb.power	= pow	<= -1 ? sb.power	: pow;
			sb.value	= val	<= -1 ? sb.value	: val;
			sb.count	= cnt	<= -1 ? sb.count	: cnt;
			sb.useCount	= useCnt <= -1 ? sb.useCount	: useCnt;
		}

		/// <summary>
		/// 内部カウント処理
		/// </summary>
		public bool DeCSkillValueCount(SkillConfig.SkillBase sb, int scope)
		{
			// Always returns false.
			bool	ret	= false;
			switch(scope)
			{
			// For these scopes, value drops by one and the skill ends when it reaches zero. Value
			// 2 becomes 1 and stays active. Value 1 becomes 0, and CheckEndSkillValueCount
			// deactivates the skill and sets count to zero.
			case 0:		//発動時
			case 14:	//全体攻撃時
			case 10:	//通常攻撃時
				if(sb != null)
				{
					sb.value	= sb.value > 0 ? --(sb.value) : 0;
					CheckEndSkillValueCount(sb);
				}
				break;
			// Any other scope ends the skill at once, whatever value it held.
			default:
				sb.value	= 0;
				sb.execActive	= ret	= false;
				sb.count		= 0;
				break;
			}
			return ret;
		}

		/// <summary>
		/// 内部カウント処理
		/// </summary>
		public void CheckEndSkillValueCount(SkillConfig.SkillBase sb)
		{
			// A negative value is also clamped to zero and ends the skill.
			if(sb.value <= 0)
			{
				sb.value	= 0;
				sb.execActive	= false;
				sb.count		= 0;
			}
		}

		/// <summary>
		/// バリアの計算
		/// </summary>
		/// 引数: 対象のユニットのHPの最大値
		/// 引数: スキルの数値(千分率)
		/// 戻値: バリアの計算結果
		public int CalcBarrierSkillPower(int hpMax, int skillPower)
		{
			Debug.Log("CalcBarrierSkillPower()  skillPower(" + skillPower + ") * hpMax(" + hpMax + ") / 1000  = " + (skillPower * hpMax / DataSetDef.RATE1000));
			// Integer arithmetic: the product is formed in int first, then divided by RATE1000,
			// and the remainder is dropped. If RATE1000 is 1000 as the log text shows, power 250
			// with hpMax 4000 gives 1000, and power 333 with hpMax 100 gives 33.
			return (skillPower * hpMax / DataSetDef.RATE1000);//計算上端数は切り捨て
		}

		/// <summary>
		/// バリアチェック
		/// </summary>
		public void CheckBarrierSkill(List<UnitData> toUnit, List<DivisionData> toDiv, out List<UnitData> toUnit2, out List<DivisionData> toDiv2, string chkId=null, int pow=-1)
		{
			//バリアがあった場合
			//バリアがないか、バリアよりも弱ければ排除
			int		barrierStatus	= 0;//	0：バリアが存在しない	1：バリアが存在する	2：特定のバリアが存在する

			//処理を行うものデータ
			List<UnitData>		toWork	= null;

			//処理を行ったデータの結果
			toUnit2	= new List<UnitData>();
			// Both output lists are always created, so callers receive empty lists rather than
			// null when there are no targets.
			toDiv2	= new List<DivisionData>();

			// toUnit takes precedence. Only when it is null or empty are the lead units of toDiv
			// used as targets.
			if(toUnit != null && toUnit.Count > 0)
			{
				toWork	= toUnit;
			}
			else if(toDiv != null && toDiv.Count > 0)
			{
				toWork	= new List<UnitData>();
				for(int i = 0; i < toDiv.Count; i ++)
				{
					toWork.Add(toDiv[i].units[0]);
				}
			}

			if(toWork != null && toWork.Count > 0)
			{
				// When chkId is empty per StringExtensions.IsEmpty or is not listed in
				// idlist_Barrier, status 1 applies and every target passes through unchanged.
				if(!StringExtensions.IsEmpty(chkId) && idlist_Barrier.Contains(chkId))
				{
					barrierStatus	= 2;//特定のバリア
				}
				else
				{
					barrierStatus	= 1;//通常バリア
				}
				for(int i = 0; i < toWork.Count; i ++)
				{
					if (barrierStatus != 2)
					{
						toUnit2.Add(toWork[i]);
						// toDiv2 holds each target's DIVISION, so several units of one division
						// add that division several times.
						toDiv2.Add(toWork[i].DIVISION);
						continue;
					}
					// Only the first barrier skill found on the unit is compared.
					SkillConfig.SkillBase sb	= toWork[i].skills.skills.skill.Find(a => idlist_Barrier.Contains(a.id));
					// A target with a barrier skill is kept only when a power above the barrier's
					// is given, and its barrier skills are then stripped. Otherwise it is dropped
					// from both outputs.
					if(sb != null)
					{
						// With the default pow of -1, a target that has a barrier is always
						// dropped. pow 500 against a barrier power of 300 keeps the target, while
						// equal powers drop it.
						if(pow != -1 && pow > sb.power)
						{
							DelBarrierSkillAll(toWork[i].DIVISION);
							toUnit2.Add(toWork[i]);
							toDiv2.Add(toWork[i].DIVISION);
						}
					}
					else
					{
						toUnit2.Add(toWork[i]);
						toDiv2.Add(toWork[i].DIVISION);
					}
				}
			}
		}

		/// <summary>
		/// バリアを剥がす
		/// </summary>
		public void DelBarrierSkillAll(DivisionData dd)
		{
			if(dd != null)
			{
				// Barrier ids are deleted from the lead unit only, and only when the division's
				// barrier HP is zero or below.
				if(dd.hp.barrier <= 0)
				{
					dd.units[0].skills.skills.Del(idlist_Barrier.ToArray());
				}
			}
		}

		/// <summary>
		/// 攻撃後に発動するアビリティスキル取得[SC021]
		/// UNIT/ケース
		/// 引数: dd				nullの場合はカウント制限を無視
		/// </summary>
		public List<SkillConfig.SkillBase> GetPostSkillSC021(SkillConfig.SkillsControl sc, DivisionData dd = null)
		{
			// The ids are copied into a new list, so idlist_PostSkill_1 is not passed to the
			// lookup itself.
			List<string>	idlist	= new List<string>();
			idlist.AddRange(idlist_PostSkill_1);
			// With dd, hits are kept by CheckCount for the lead unit. Without dd, the active and
			// count > 0 filters apply instead.
			List<SkillConfig.SkillBase>	skl	= CheckSkillId(sc, true, true, dd, idlist.ToArray());
			if(dd != null)
			{
				for(int i = skl.Count - 1; i >= 0; i --)
				{
					if(!CheckCount(skl[i], dd.units[0], dd.dominion == DOMINION.PLAYER ? true : false))
					{
						skl.RemoveAt(i);
					}
				}
			}
			return skl;
		}

		/// <summary>
		/// 攻撃後に発動するアビリティスキル取得
		/// UNIT/ケース
		/// </summary>
		public List<SkillConfig.SkillBase> GetPostSkill(SkillConfig.SkillsControl sc)
		{
			List<string>	idlist	= new List<string>();
			idlist.AddRange(idlist_PostSkill_2);
			idlist.AddRange(idlist_PostSkill_3);
			// No DivisionData is passed, so skills must be active and have count above zero.
			return CheckSkillId(sc, true, true, idlist.ToArray());
		}

		/// <summary>
		/// 攻撃後に発動する邪魔者判定
		/// UNIT/ケース
		/// </summary>
		public List<bool> GetPrePostSkillCheck(SkillConfig.SkillsControl sc)
		{
			// Returns 20 flags. Index i is true when idlist[i] is present, active and has count >
			// 0, so only the first six indices can ever become true. For example, a list holding
			// SE008 sets found[2].
			List<bool>	found	= DataSetDef.SetInitialize<bool>(20, false);
			List<string>	idlist;
			idlist	= new List<string>(){ "SE002", "SE006", "SE008", "SE009", "SE021", "SE022" };
			List<SkillConfig.SkillBase>	sbl		= CheckSkillId(sc, true, true, idlist.ToArray());
			if(sbl != null && sbl.Count > 0)
			{
				for(int i = 0; i < sbl.Count; i ++)
				{
					int		idx	= idlist.FindIndex(a => a == sbl[i].id);
					if(idx > -1)
					{
						found[idx]	= true;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// 邪魔に入るタイミングまでに発動するスキル取得
		/// [SC20][AB05相当]
		/// UNIT/ケース
		/// 引数: dd					nullの場合はカウント制限を無視
		/// </summary>
		public List<SkillConfig.SkillBase> GetPreSkill(SkillConfig.SkillsControl sc, DivisionData dd = null)
		{
			List<string>	idlist;
			idlist	= new List<string>(){ "AB005", "SC020" };
			// With dd, CheckCount decides per lead unit. Without it, skills need to be active with
			// count > 0.
			return CheckSkillId(sc, true, true, dd, idlist.ToArray());
		}

		/// <summary>
		/// 邪魔に入るタイミングまでに発動するスキル取得
		/// [SC031][AC028相当]
		/// UNIT/ケース
		/// </summary>
		public List<SkillConfig.SkillBase> GetSuicideSkill(SkillConfig.SkillsControl sc)
		{
			List<string>	idlist;
			idlist	= new List<string>(){ "AC028", "SC031" };
			// Selects active AC028 or SC031 with count above zero and no per-division count check.
			return CheckSkillId(sc, true, true, idlist.ToArray());
		}

		/// <summary>
		/// 指定したスキルが一定確率でゼロになる
		/// </summary>
		public void DelSkillsRate(PartyData pd, DivisionData dd, int rate, int cnt, params string[] delId)
		{
			// The roll is made once here for the whole side. The nested calls are given RATE1000
			// and -1 rather than rate and cnt, so the party and units do not roll separately.
			bool	flgDel	= DataSetDef.Rand1000() < rate ? true : false;
			// When the roll fails or delId is null, nothing is deleted. A null pd or dd just skips
			// that side.
			if(flgDel && delId != null)
			{
				if(pd != null)
				{
					DelSkillsRate(pd.skills.skills, DataSetDef.RATE1000, -1, pd.work, delId);
				}
				if(dd != null)
				{
					// Every occupied slot, the lead included, has the ids deleted from its own
					// skills, and its own work has the selection cleared.
					for(int u = 0; u < dd.units.Count; u ++)
					{
						if(dd.units[u] != null && dd.units[u].index > DataSetDef.NONINDEX)
						{
							DelSkillsRate(dd.units[u].skills.skills, DataSetDef.RATE1000, -1, dd.units[u].work, delId);
						}
					}
				}
			}
		}

		/// <summary>
		/// 指定したスキルが一定確率でゼロになる
		/// </summary>
		public void DelSkillsRate(SkillConfig.SkillsControl sc, int rate, int cnt, DataSet.BattleSkillWork work, params string[] delId)
		{
			// Does nothing unless sc has skills and at least one id is given.
			if(sc != null && sc.skill != null && sc.skill.Count > 0 && delId != null && delId.Length > 0)
			{
				// A rate at or above RATE1000 skips the roll, which lets the party-and-division
				// overload call this without a second roll.
				if(rate >= DataSetDef.RATE1000 || DataSetDef.Rand1000() < rate)
				{
					int			counter	= 0;
					List<int>	idxlist	= new List<int>();
					for(int i = 0; i < delId.Length; i ++)
					{
						for(int u = 0; u < sc.skill.Count; u ++)
						{
							if(sc.skill[u].id == delId[i])
							{
								idxlist.Add(u);
								// With cnt of -1, every match is collected.
								if(cnt > -1 && ++ counter >= cnt)
								{
									break;
								}
							}
						}
					}
					// Indices are sorted ascending and removed from the highest down, so each
					// removal leaves the lower indices still to be removed in place.
					idxlist.Sort();
					for(int i = idxlist.Count - 1; i >= 0; i --)
					{
						// ClearSelect runs before Del because it reads the id from the list slot
						// that Del removes.
						work.ClearSelect(sc.skill[idxlist[i]].id);
						sc.Del(idxlist[i]);
					}
				}
			}
		}

		/// <summary>
		/// SC016カウント処理
		/// </summary>
		public void CheckSkillSC016(DivisionData dd)
		{
			// The lead unit's SC016 is used first. The party is searched only when the lead has no
			// active SC016 with count above zero.
			List<SkillConfig.SkillBase>	sl	= CheckSkillId(dd.units[0].skills.skills, true, true, "SC016");
			if(sl.Count > 0)
			{
				// Only the first hit is processed: execCalac is called on it and its count is set
				// to 0.
				sl[0].execCalac();
				sl[0].SetCount(0);
			}
			else
			{
				// A non-player division reads the enemy party at its partyIndex from
				// UserDataSet.Save, and a player division reads the player party.
				PartyData	pd	= dd.dominion != DOMINION.PLAYER ? UserDataSet.Save.partys.enemy[dd.partyIndex] : UserDataSet.Save.partys.player;
				sl	= CheckSkillId(pd.skills.skills, true, true, "SC016");
				if(sl.Count > 0)
				{
					sl[0].execCalac();
					sl[0].SetCount(0);
				}
			}
		}

		/// <summary>
		/// Only ids containing "AB" anywhere are checked, and every other skill returns true. For
		/// the player, counters are first tied to the unit's division. For others, countIndex is
		/// set to -1. The result is true when count or useCount is positive, so count 0 with
		/// useCount 2 passes.
		/// </summary>
		public bool CheckCount(SkillConfig.SkillBase sb, UnitData ud, bool flgPlayer=true)
		{
			if(sb.id.Contains("AB"))
			{
				if(flgPlayer)
				{
					sb.SetCountUseCountIndex(ud.DIVISION);
					Debug.Log("CheckCount()  sb = " + sb.id +"(" + sb.name + ")" + "  ud = " + ud.unique + "  sb.count = " + sb.count + "  sb.useCount = " + sb.useCount);
				}
				else
				{
					sb.countIndex = -1;
				}
				return (sb.count <= 0 && sb.useCount <= 0 ? false : true);
			}
			return true;
		}

		/// <summary>
		/// For every occupied unit, each skill whose id starts with "AB" is tied to dd's count slot
		/// and then has count and useCount set to zero in that slot.
		/// </summary>
		public void ClearABCount(DivisionData dd)
		{
			foreach (UnitData ud in dd.units)
			{
				if(ud != null && ud.index > DataSetDef.NONINDEX)
				{
					List<SkillConfig.SkillBase> skl = ud.skills.skills.skill.FindAll(a => a.id.Substring(0, 2) == "AB");
					if(skl != null && skl.Count > 0)
					{
						foreach (SkillConfig.SkillBase s in skl)
						{
							s.SetCountUseCountIndex(dd);
							s.count		= 0;
							s.useCount	= 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// For each control, walks skills from the end and removes up to pow of them. SA008UNDEL
		/// ids are kept. SA008DELSKILLA ids have their counters zeroed and are removed. Other
		/// SC-prefixed ids are removed. Everything else is skipped without using up pow. For
		/// example, with pow 2 and [AB009, SC001, SC005, AC001], AC001 is skipped, SC005 is
		/// removed, SC001 is kept, AB009 is removed, and then the loop stops.
		/// </summary>
		public void ProcSA008(UnitData atk, List<SkillConfig.SkillsControl> sc, int pow)
		{
			Debug.Log("ProcSA008()  消去処理    atk = " + atk);
			for(int i = 0 ; i < sc.Count ; i ++)
			{
				if(sc == null)
				{
					continue;
				}
				Debug.Log("sc[" + i + "]  " + string.Join(", ", sc[i].skill.Select((value, index) => string.Format("[{0}]{1}({2})", index, value.id, value.name)).ToArray()));
				// The budget is checked only after a removal, so pow of 0 or below still removes
				// the first eligible skill.
				int			proccnt	= pow;
				// Walking backwards keeps RemoveAt from shifting entries that have not been
				// visited yet.
				for (int s = sc[i].skill.Count - 1; s >= 0; s --)
				{
					if(sc[i].skill[s] == null)
					{
						continue;
					}
					Debug.Log("sc[" + i + "].skill[" + s + "] = " + sc[i].skill[s].id + "(" + sc[i].skill[s].name + ")");
					if (SA008UNDEL.Contains(sc[i].skill[s].id)) {
						continue;
					}
					if (SA008DELSKILLA.Contains (sc [i].skill [s].id)) {
						Debug.Log ("消去対象アビリティスキル（ABの一部）");
						// Ties the skill to the attacker's division before zeroing it, so the
						// cleared counters are that division's.
						sc [i].skill [s].SetCountUseCountIndex (atk.DIVISION);
						sc [i].skill [s].value = 0;
						sc [i].skill [s].count = 0;
						sc [i].skill [s].useCount = 0;
						// Each removal sets the attacker's flgDelSkill.
						atk.work.flgDelSkill = true;
						Debug.Log ("atk.work.flgDelSkill = " + atk.work.flgDelSkill);
						sc [i].skill.RemoveAt (s);
					} else if (sc [i].skill [s].id.Substring (0, 2) == "SC") {
						Debug.Log ("アクティブスキルなら消去");
						atk.work.flgDelSkill = true;
						Debug.Log ("atk.work.flgDelSkill = " + atk.work.flgDelSkill);
						sc [i].skill.RemoveAt (s);
					} else {
						continue;
					}
					if ((--proccnt) <= 0) {
						break;
					}
				}
				Debug.Log("消去適用後");
				Debug.Log("sc[" + i + "]  " + string.Join(", ", sc[i].skill.Select((value, index) => string.Format("[{0}]{1}({2})", index, value.id, value.name)).ToArray()));
			}
		}

		public void DelWholeAttack()
		{
		}

		public List<string> InternalSkillExecCalc(SkillConfig.SkillsControl scSource, DivisionData fromDiv, UnitData fromUnit)
		{
			return new List<string>();
		}
	}
}
