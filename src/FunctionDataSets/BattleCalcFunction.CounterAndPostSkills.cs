/*
 * Resolves battle effects that sit around the main attack: a counter strike with its absorbing
 * skills, end-of-turn skills, pruning of skills by id prefix, recast and countdown updates, and
 * clearing of per-battle work state. For end-of-turn skills, ExecCalcBattlePostSkill1 and
 * ExecCalcBattlePostSkill2 collect post skills from a party and from every occupied unit of each
 * living member. They pass those skills to ExecCalcBattlePostSkillProc, which gates each skill by
 * check flags and either runs it, records its id, or sends it to SkillProcPostDamage. In
 * ExecCalcBattlePostSkill2, the recorded ids are then merged and turned by ExecCalcBattlePostProc
 * into recovery and damage totals on the member's leader unit. Damage helpers build a temporary
 * BTLCommand in a unit's work.com slot before calling the damage pipeline.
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
		/// Returns -1 when SC030 does not apply, the counter misses, or it lands for no added
		/// damage. Returns the counter's damage when it lands, -2 when an SC025 skill absorbs it,
		/// and -3 when a muteki skill absorbs it. If only a muteki skill is present and its use
		/// count is already spent, none of the three branches runs and the result stays -1.
		/// </summary>
		public int ProcCounter(DataSet.PartyData pdatk, DataSet.PartyData pddef, DataSet.DivisionData atk, DataSet.DivisionData def)
		{
			int result = -1;
			if (this._funcDS.skillsControlF.CheckSC030(pddef, def))
			{
				// Both original commands are saved here and put back at the end, so the temporary
				// counter command does not stay in the defender's slot after the call.
				DataSet.BattleSkillWork.BTLCommand defCom = def.units[0].work.com;
				DataSet.BattleSkillWork.BTLCommand atkCom = atk.units[0].work.com;
				// The roles are swapped: the defender becomes the attacker of a one-target command
				// aimed at the attacker's division, using the counter-damage active skill.
				def.units[0].work.com = new DataSet.BattleSkillWork.BTLCommand(def, null, atk, this._user.activeSkill.GetActiveSkill(ExtraConstants.SKILL_COUNTER_DAMAGE), 1);
				def.units[0].work.com.SetDefData(0, new List<DataSet.DivisionData>
				{
					atk
				}, null);
				def.units[0].work.com.attackType = 1;
				SkillConfig.SkillBase sc025Skill = FunctionDataSet.Instance.skillsControlF.CheckSC025(pdatk, atk, 0);
				bool counterLands = false;
				bool sc025Absorbs = false;
				bool mutekiAbsorbs = false;
				SkillConfig.SkillBase mutekiSkill;
				bool hasMuteki = this._funcDS.skillsControlF.CheckMuteki(pdatk, atk, out mutekiSkill);
				if (def != null && FunctionDataSet.Instance.battleCalcF.CheckHit(def.work.com, 0, 0))
				{
					if (sc025Skill == null && !hasMuteki)
					{
						counterLands = true;
					}
					else
					{
						// SC025 is checked first, and while it still has uses it takes priority;
						// the muteki skill is consulted only when SC025 did not absorb.
						if (sc025Skill != null)
						{
							sc025Skill.SetCountUseCountIndex(atk);
							if (sc025Skill.useCount <= 0)
							{
								counterLands = true;
							}
							else
							{
								sc025Absorbs = true;
							}
						}
						if (!sc025Absorbs && mutekiSkill != null)
						{
							mutekiSkill.SetCountUseCountIndex(atk);
							if (mutekiSkill.useCount > 0)
							{
								counterLands = false;
								mutekiAbsorbs = true;
							}
						}
					}
				}
				// On a landed counter, the crit, block, registry and both damage-side steps run in
				// order on the counter command before GetValueSC030 fills the four-entry bonus
				// list. CalcDamage uses the summed bonus, for example 30+0+20+0 = 50; a sum of 0
				// leaves the result at -1.
				if (counterLands)
				{
					FunctionDataSet.Instance.battleCalcF.CheckCR(def.work.com, 0, 0);
					FunctionDataSet.Instance.battleCalcF.CheckBlock(def.work.com, 0, 0);
					FunctionDataSet.Instance.battleCalcF.CheckRegistry(def.work.com, 0, 0);
					FunctionDataSet.Instance.battleCalcF.CalcDamageAtk(def.work.com, 0, 0, 0);
					FunctionDataSet.Instance.battleCalcF.CalcDamageDef(def.work.com, 0, 0);
					List<int> proc = DataSetDef.SetInitialize(4, 0);
					this.GetValueSC030(pddef, def, proc);
					int addval = proc.Sum();
					if (addval > 0)
					{
						result = FunctionDataSet.Instance.battleCalcF.CalcDamage(def.work.com, 0, 0, true, addval, 0, false)[0];
					}
				}
				else if (sc025Absorbs)
				{
					result = -2;
					// One use is consumed. When the count reaches zero, DelNoExecActive is run on
					// the attacking party and on each occupied unit of the attacking division.
					this._funcDS.skillsControlF.SubUseCount(sc025Skill, atk, 1);
					if (sc025Skill.useCount <= 0)
					{
						if (pdatk != null)
						{
							pdatk.skills.skills.DelNoExecActive();
						}
						if (atk != null)
						{
							for (int i = 0; i < atk.units.Count; i++)
							{
								if (atk.units[i] != null && atk.units[i].index > DataSetDef.NONINDEX)
								{
									atk.units[i].skills.skills.DelNoExecActive();
								}
							}
						}
					}
				}
				else if (mutekiAbsorbs)
				{
					result = -3;
					this._funcDS.skillsControlF.SubUseCount(mutekiSkill, atk, 1);
					if (mutekiSkill.useCount <= 0)
					{
						if (pdatk != null)
						{
							pdatk.skills.skills.DelNoExecActive();
						}
						if (atk != null)
						{
							for (int j = 0; j < atk.units.Count; j++)
							{
								if (atk.units[j] != null && atk.units[j].index > DataSetDef.NONINDEX)
								{
									atk.units[j].skills.skills.DelNoExecActive();
								}
							}
						}
					}
				}
				def.units[0].work.com = defCom;
				atk.units[0].work.com = atkCom;
			}
			return result;
		}

		/// <summary>
		/// Appends the effect id to every defender entry of the list; an id already present is
		/// added again.
		/// </summary>
		public void AddExecIdAll(DataSet.BattleSkillWork.BTLDefDataList defDataList, string effid)
		{
			for (int i = 0; i < defDataList.defData.Count; i++)
			{
				this.AddExecId(defDataList.defData[i], effid);
			}
		}

		public void AddExecId(DataSet.BattleSkillWork.BTLDefData defData, string addId)
		{
			defData.execId.Add(addId);
		}

		public void DelSkillSC016(SkillConfig.SkillDataControl skills)
		{
			skills.skills.Del("SC016");
		}

		public void DelSkillSC(SkillConfig.SkillDataControl skills, int cnt, params string[] undelId)
		{
			this.DelSkillProc(skills, cnt, "SC", undelId);
		}

		public void DelSkillSE(SkillConfig.SkillDataControl skills, int cnt, params string[] undelId)
		{
			this.DelSkillProc(skills, cnt, "SE", undelId);
		}

		/// <summary>
		/// Removes skills whose id starts with the prefix st, sparing ids listed in undelId. A cnt
		/// of -1 removes every match. Otherwise removal stops after cnt matches, but at least one
		/// is removed, since the break test runs after the first increment. Example with cnt 2 on
		/// SC001, SE002, SC003, SC004 and prefix SC: indices 0 and 2 are removed.
		/// </summary>
		private void DelSkillProc(SkillConfig.SkillDataControl skills, int cnt, string st, params string[] undelId)
		{
			int delCount = 0;
			List<int> delIndex = new List<int>();
			for (int i = 0; i < skills.skills.skill.Count; i++)
			{
				if (skills.skills.skill[i].id.StartsWith(st, StringComparison.Ordinal))
				{
					if (undelId == null || !undelId.Contains(skills.skills.skill[i].id))
					{
						delIndex.Add(i);
						if (cnt > -1)
						{
							if (++delCount >= cnt)
							{
								break;
							}
						}
					}
				}
			}
			// Indices are removed from the highest down, so each stored index still refers to the
			// same entry when it is deleted.
			for (int j = delIndex.Count - 1; j >= 0; j--)
			{
				skills.Del(delIndex[j]);
			}
		}

		/// <summary>
		/// Lowers the recast charge by sub on every active-skill slot of each occupied unit in the
		/// division, passing limit through to SubRecastCharge.
		/// </summary>
		public void SubRecastAll(DataSet.DivisionData dd, int sub, int limit = 0)
		{
			for (int i = 0; i < DataSetDef.DIVISIONDATASET_UNITS; i++)
			{
				if (dd.units[i] != null && dd.units[i].index != DataSetDef.NONINDEX)
				{
					for (int j = 0; j < DataSetDef.UNITDATASET_ACTIVE; j++)
					{
						UserDataSet.Save.activeSkill.SubRecastCharge(dd.units[i].activeIndex[j], sub, 0, limit);
					}
				}
			}
		}

		/// <summary>
		/// Counts down SE010 on each battle member's leader. The first entry that reaches zero or
		/// below kills that member. The result is a flat list of pairs, skill index then the HP
		/// before death; for example, a member with 350 HP whose entry 0 expires adds 0 and 350.
		/// </summary>
		public List<int> DecSE010(DataSet.PartyData pd)
		{
			List<int> defeated = new List<int>();
			List<DataSet.DivisionData> battleMember = this.GetBattleMember(pd, true, false);
			for (int i = 0; i < battleMember.Count; i++)
			{
				List<SkillConfig.SkillBase> skill = battleMember[i].units[0].skills.skills.GetSkill("SE010");
				if (skill != null)
				{
					// Every SE010 entry is decremented before any is tested, so one call lowers
					// all of them even when the first one kills the member.
					for (int j = 0; j < skill.Count; j++)
					{
						skill[j].count--;
					}
					for (int k = 0; k < skill.Count; k++)
					{
						if (skill[k].count <= 0)
						{
							defeated.Add(k);
							defeated.Add(battleMember[i].hp.now);
							battleMember[i].hp.now = 0;
							this.DeathUnitProc(battleMember[i], null);
							break;
						}
					}
				}
			}
			return defeated;
		}

		/// <summary>
		/// Raises valSE020 to addval on each running active skill that has a nonzero recast cost
		/// and whose current valSE020 is below addcnt; skills with zero cost are left alone.
		/// </summary>
		public void AddSE020(DataSet.PartyData pd, DataSet.DivisionData dd, int addval, int addcnt)
		{
			if (this.runActiveSkill.Count > 0)
			{
				foreach (BattleCalcFunction.RunActiveSkill s in this.runActiveSkill)
				{
					if (s.asd.datas.recast.cost != 0 && s.valSE020 < addcnt)
					{
						s.valSE020 = addval;
					}
				}
			}
		}

		public void ExecCalcBattleInitSkillCalcAll(DataSet.PartyData pd)
		{
			foreach (DataSet.DivisionData divisionData in pd.division)
			{
				// An index above NONINDEX marks an occupied slot.
				if (divisionData != null && divisionData.index > DataSetDef.NONINDEX)
				{
					foreach (DataSet.UnitData unitData in divisionData.units)
					{
						if (unitData != null && unitData.index > DataSetDef.NONINDEX)
						{
							FunctionDataSet.Instance.skillsControlF.ExecCalcBattleInitSkillCalc(unitData.skills.skills, unitData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the init pass, only the leader unit of each division is passed, and divisions are
		/// selected by inequality with NONINDEX rather than by being above it.
		/// </summary>
		public void ExecCalcBattleContinueSkillCalcAll(DataSet.PartyData pd)
		{
			for (int i = 0; i < pd.division.Count; i++)
			{
				if (pd.division[i] != null && pd.division[i].index != DataSetDef.NONINDEX)
				{
					FunctionDataSet.Instance.skillsControlF.ExecCalcBattleContinueSkillCalc(pd, pd.division[i].units[0]);
				}
			}
		}

		/// <summary>
		/// Combines two flag lists element by element. The result takes the longer length, and
		/// entries past the shorter list are copied from the longer one unchanged, whatever the
		/// mode. Example: [T,F,T] combined with [F,T] by OR gives [T,T,T], and by AND gives
		/// [F,F,T].
		/// </summary>
		private List<bool> CalcBoolList(List<bool> lst1, List<bool> lst2, BattleCalcFunction.CalcBoolListMode mod)
		{
			int count;
			List<bool> longer;
			List<bool> shorter;
			if (lst1.Count >= lst2.Count)
			{
				count = lst1.Count;
				longer = lst1;
				shorter = lst2;
			}
			else
			{
				count = lst2.Count;
				longer = lst2;
				shorter = lst1;
			}
			List<bool> ret = DataSetDef.SetInitialize(count, false);
			for (int i = 0; i < shorter.Count; i++)
			{
				ret[i] = this.CalcBoolList(longer[i], shorter[i], mod);
			}
			for (int j = shorter.Count; j < count; j++)
			{
				ret[j] = longer[j];
			}
			return ret;
		}

		/// <summary>
		/// 論理積 gives AND and 排他的論理和 gives XOR; any other mode, including 論理和, falls through to OR.
		/// </summary>
		private bool CalcBoolList(bool val1, bool val2, BattleCalcFunction.CalcBoolListMode mod)
		{
			if (mod != BattleCalcFunction.CalcBoolListMode.論理積)
			{
				if (mod == BattleCalcFunction.CalcBoolListMode.排他的論理和)
				{
					return val1 ^ val2;
				}
				return val1 | val2;
			}
			else
			{
				return val1 & val2;
			}
		}

		public void ClearBattlePre(DataSet.PartyData pd)
		{
			List<DataSet.DivisionData> battleMember = this.GetBattleMember(pd, false, false);
			for (int i = 0; i < battleMember.Count; i++)
			{
				battleMember[i].units[0].work.ClearBattlePre();
			}
		}

		public void ClearBattlePost(DataSet.PartyData pd, int sw)
		{
			List<DataSet.DivisionData> battleMember = this.GetBattleMember(pd, false, false);
			for (int i = 0; i < battleMember.Count; i++)
			{
				this.ClearBattlePost(battleMember[i], sw);
			}
		}

		/// <summary>
		/// A sw of 1 clears only the first post state and 2 clears only the second; any other value
		/// clears both. ClearBattlePostAnther runs in every case.
		/// </summary>
		private void ClearBattlePost(DataSet.DivisionData dd, int sw)
		{
			switch (sw)
			{
				default:
					dd.units[0].work.ClearBattlePost1();
					dd.units[0].work.ClearBattlePost2();
					break;
				case 1:
					dd.units[0].work.ClearBattlePost1();
					break;
				case 2:
					dd.units[0].work.ClearBattlePost2();
					break;
			}
			dd.units[0].work.ClearBattlePostAnther();
		}

		/// <summary>
		/// Clears the defending party's first post state, then runs the attacking party's SC021
		/// post skills against the defender. After that, each living attacking member runs the
		/// SC021 skills of its occupied units, with that member passed as the attacker. Each member
		/// call uses only that member's leader check flags.
		/// </summary>
		public void ExecCalcBattlePostSkill1(DataSet.PartyData pdatk, DataSet.PartyData pddef)
		{
			Debug.Log("ExecCalcBattlePostSkill1()");
			this.ClearBattlePost(pddef, 1);
			List<SkillConfig.SkillBase> postSkillSC = this._funcDS.skillsControlF.GetPostSkillSC021(pdatk.skills.skills, null);
			List<bool> prePostSkillCheck = this._funcDS.skillsControlF.GetPrePostSkillCheck(pdatk.skills.skills);
			List<string> partyIds = this.ExecCalcBattlePostSkillProc(pddef, null, postSkillSC, prePostSkillCheck, null);
			List<DataSet.DivisionData> battleMember = this.GetBattleMember(pdatk, true, false);
			for (int i = 0; i < battleMember.Count; i++)
			{
				if (!battleMember[i].DEATH)
				{
					postSkillSC = this._funcDS.skillsControlF.GetPostSkillSC021(battleMember[i].units[0].skills.skills, battleMember[i]);
					List<bool> memberPrePostSkillCheck = this._funcDS.skillsControlF.GetPrePostSkillCheck(battleMember[i].units[0].skills.skills);
					int j;
					// Slot 0 was read above, so units start at 1; empty slots are skipped.
					for (j = 1; j < DataSetDef.DIVISIONDATASET_UNITS; j++)
					{
						if (battleMember[i].units[j] != null && battleMember[i].units[j].index != DataSetDef.NONINDEX)
						{
							postSkillSC.AddRange(this._funcDS.skillsControlF.GetPostSkillSC021(battleMember[i].units[j].skills.skills, battleMember[i]));
						}
					}
					List<string> memberIds = this.ExecCalcBattlePostSkillProc(pddef, null, postSkillSC, memberPrePostSkillCheck, battleMember[i]);
					List<string> mergedIds = DataSetDef.ListCopy(partyIds);
					for (j = 0; j < memberIds.Count; j++)
					{
						if (!partyIds.Contains(memberIds[j]))
						{
							mergedIds.Add(memberIds[j]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Party-wide post skills run against all of the party's battle members. Each living member
		/// then runs its own units' post skills with flags ORed from the party and leader checks.
		/// Ids from both passes are merged without duplicates, party ids first, and
		/// ExecCalcBattlePostProc applies them to that member.
		/// </summary>
		public void ExecCalcBattlePostSkill2(DataSet.PartyData pd)
		{
			this.ClearBattlePost(pd, 2);
			List<SkillConfig.SkillBase> postSkill = this._funcDS.skillsControlF.GetPostSkill(pd.skills.skills);
			List<bool> prePostSkillCheck = this._funcDS.skillsControlF.GetPrePostSkillCheck(pd.skills.skills);
			List<string> partyIds = this.ExecCalcBattlePostSkillProc(pd, null, postSkill, prePostSkillCheck, null);
			List<DataSet.DivisionData> battleMember = this.GetBattleMember(pd, true, false);
			for (int i = 0; i < battleMember.Count; i++)
			{
				if (!battleMember[i].DEATH)
				{
					postSkill = this._funcDS.skillsControlF.GetPostSkill(battleMember[i].units[0].skills.skills);
					List<bool> memberPrePostSkillCheck = this._funcDS.skillsControlF.GetPrePostSkillCheck(battleMember[i].units[0].skills.skills);
					int j;
					for (j = 1; j < DataSetDef.DIVISIONDATASET_UNITS; j++)
					{
						if (battleMember[i].units[j] != null && battleMember[i].units[j].index != DataSetDef.NONINDEX)
						{
							postSkill.AddRange(this._funcDS.skillsControlF.GetPostSkill(battleMember[i].units[j].skills.skills));
						}
					}
					List<string> memberIds = this.ExecCalcBattlePostSkillProc(null, battleMember[i], postSkill, this.CalcBoolList(prePostSkillCheck, memberPrePostSkillCheck, BattleCalcFunction.CalcBoolListMode.論理和), battleMember[i]);
					List<string> mergedIds = new List<string>();
					for (j = 0; j < partyIds.Count; j++)
					{
						if (!mergedIds.Contains(partyIds[j]))
						{
							mergedIds.Add(partyIds[j]);
						}
					}
					for (j = 0; j < memberIds.Count; j++)
					{
						if (!mergedIds.Contains(memberIds[j]))
						{
							mergedIds.Add(memberIds[j]);
						}
					}
					this.ExecCalcBattlePostProc(pd, battleMember[i], mergedIds);
				}
			}
		}

		private void ClearTurnEndSkill(DataSet.PartyData pd, DataSet.DivisionData dd)
		{
			if (pd != null)
			{
				pd.work.ClearBattleTurnEnd();
			}
			if (dd != null)
			{
				foreach (DataSet.UnitData unitData in dd.units)
				{
					if (unitData != null && unitData.index > DataSetDef.NONINDEX)
					{
						unitData.work.ClearBattleTurnEnd();
					}
				}
			}
		}

		/// <summary>
		/// The chkFlg list must have at least six entries when a PostSkill_1 or PostSkill_2 id
		/// appears. Entry 3 blocks PostSkill_2 ids, entries 0, 1, 2, 4 and 5 block PostSkill_1 ids,
		/// and all other ids are never blocked. ClearTurnEndSkill runs first, so turn-end work
		/// values start empty before skills write to them.
		/// </summary>
		private List<string> ExecCalcBattlePostSkillProc(DataSet.PartyData pd, DataSet.DivisionData dd, List<SkillConfig.SkillBase> sbl, List<bool> chkFlg, DataSet.DivisionData ddatk = null)
		{
			Debug.Log("ターン終了時スキルのexecCalac　　　　ExecCalcBattlePostSkillProc(pd = " + ((pd == null) ? "null" : pd.unique) + ", dd = " + ((dd == null) ? "null" : dd.unique) + ", sbl = " + ((sbl == null || sbl.Count <= 0) ? "null" : string.Join(", ", sbl.Select((SkillConfig.SkillBase value, int index) => {
				return string.Format("[{0}]{1}", index, value.id);
			}).ToArray())) + ", ddatk = " + ((ddatk == null) ? "null" : ddatk.unique) + ",");
			Debug.Log("chkFlg = " + ((chkFlg == null || chkFlg.Count <= 0) ? "null" : string.Join(", ", chkFlg.Select((bool value, int index) => {
				return string.Format("[{0}]{1}", index, value);
			}).ToArray())));
			List<string> deferredPrefixes = new List<string>
			{
				"AC",
				"AD",
				"AG"
			};
			List<string> execIds = new List<string>();
			List<string> postSkill1And3Ids = new List<string>();
			postSkill1And3Ids.AddRange(this._funcDS.skillsControlF.idlist_PostSkill_1);
			postSkill1And3Ids.AddRange(this._funcDS.skillsControlF.idlist_PostSkill_3);
			List<string> postSkill2Ids = new List<string>(this._funcDS.skillsControlF.idlist_PostSkill_2);
			this.ClearTurnEndSkill(pd, dd);
			for (int i = 0; i < sbl.Count; i++)
			{
				bool canExec = true;
				if (postSkill2Ids.Contains(sbl[i].id))
				{
					canExec = !chkFlg[3];
				}
				else if (this._funcDS.skillsControlF.idlist_PostSkill_1.Contains(sbl[i].id))
				{
					canExec = (!chkFlg[0] && !chkFlg[1] && !chkFlg[2] && !chkFlg[4] && !chkFlg[5]);
				}
				if (canExec)
				{
					// Ids not in PostSkill_1 are returned for ExecCalcBattlePostProc. Ids with an
					// AC, AD or AG prefix are recorded without running execCalac, except AC050,
					// which is both run and recorded.
					if (!this._funcDS.skillsControlF.idlist_PostSkill_1.Contains(sbl[i].id))
					{
						string prefix = sbl[i].id.Substring(0, 2);
						if (!deferredPrefixes.Contains(prefix) || sbl[i].id == "AC050")
						{
							sbl[i].execCalac();
						}
						execIds.Add(sbl[i].id);
					}
					else
					{
						// PostSkill_1 ids are never returned; they deal damage right away to every
						// battle member of pd, or to dd alone when pd is null.
						List<DataSet.DivisionData> targets = new List<DataSet.DivisionData>();
						if (pd != null)
						{
							targets.AddRange(this.GetBattleMember(pd, true, false));
						}
						else
						{
							targets.Add(dd);
						}
						for (int j = 0; j < targets.Count; j++)
						{
							this.SkillProcPostDamage(pd, targets[j], sbl[i], ExtraConstants.SKILL_POST_DAMAGE, ddatk);
						}
					}
				}
			}
			return execIds;
		}

		/// <summary>
		/// Lazily built map from post-effect id to switch case, created on first use and kept on
		/// the instance for later calls.
		/// </summary>
		private Dictionary<string, int> postProcCaseIndex;

		/// <summary>
		/// Turns recorded ids into turn-end totals on the division's leader. AC020 and AC021 sum pd
		/// with the leader, crest units and equip-slot unit; SC003 and SC004 use pd and the leader
		/// only. pd must be non-null for those ids and for SE001 and SE003. Ids missing from the
		/// map and SC021 change nothing.
		/// </summary>
		private void ExecCalcBattlePostProc(DataSet.PartyData pd, DataSet.DivisionData dd, List<string> idlst)
		{
			int val;
			int addval;
			bool appliedAC050 = false;
			bool appliedSE027 = false;
			List<DataSet.UnitData> units = new List<DataSet.UnitData>();
			units.Add(dd.units[0]);
			units.AddRange(this._funcDS.divisionDataF.GetCrest(dd));
			if (dd.units[DataSetDef.MAX_DIVISIONDATACONTROL_EQUIP] != null)
			{
				units.Add(dd.units[DataSetDef.MAX_DIVISIONDATACONTROL_EQUIP]);
			}
			for (int i = 0; i < idlst.Count; i++)
			{
				string key = idlst[i];
				if (key == null)
				{
					continue;
				}
				if (postProcCaseIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
					dictionary.Add("AC020", 0);
					dictionary.Add("SC003", 1);
					dictionary.Add("AC021", 2);
					dictionary.Add("SC004", 3);
					dictionary.Add("SC021", 4);
					dictionary.Add("SE001", 5);
					dictionary.Add("SE003", 6);
					dictionary.Add("AC050", 7);
					dictionary.Add("SE027", 8);
					postProcCaseIndex = dictionary;
				}

				if (postProcCaseIndex.TryGetValue(key, out val))
				{
					switch (val)
					{
						case 0:
						{
							dd.units[0].work.postRecovery2[0] += (pd.work.CalcAC020[0] + units.Sum((DataSet.UnitData a) => a.work.CalcAC020[0]));
							break;
						}
						case 1:
						{
							dd.units[0].work.postRecovery2[0] += (pd.work.CalcSC003[0] + dd.units[0].work.CalcSC003[0]);
							break;
						}
						case 2:
						{
							dd.units[0].work.postRecovery2[1] += (pd.work.CalcAC021[0] + units.Sum((DataSet.UnitData a) => a.work.CalcAC021[0]));
							break;
						}
						case 3:
						{
							dd.units[0].work.postRecovery2[1] += (pd.work.CalcSC004[0] + dd.units[0].work.CalcSC004[0]);
							break;
						}
						case 4:
							break;
						case 5:
						{
							addval = pd.work.CalcSE001[0] + dd.units[0].work.CalcSE001[0];
							val = dd.hp.now / 10;
							// SE001 damage is capped at a tenth of current HP. Example: HP 1234
							// gives 123, so an addval of 200 adds 123 and an addval of 80 adds 80.
							dd.units[0].work.postDamage2[0] += ((val >= addval) ? addval : val);
							break;
						}
						case 6:
						{
							addval = pd.work.CalcSE003[0] + dd.units[0].work.CalcSE003[0];
							val = dd.hp.max / 20;
							// SE003 uses a twentieth of maximum HP as the cap instead; for
							// example, a max of 8000 limits it to 400.
							dd.units[0].work.postDamage2[0] += ((val >= addval) ? addval : val);
							break;
						}
						case 7:
							Debug.Log("AC050（継続被害）");
							if (!appliedAC050)
							{
								Debug.Log("dd.units[0].work.postDamage2[0] = " + dd.units[0].work.postDamage2[0]);
								addval = units.Sum((DataSet.UnitData a) => a.work.CalcAC050[1]);
								double powerAC050 = (double)units.Sum((DataSet.UnitData a) => a.work.CalcAC050[0]);
								Debug.Log("CalcAC050[0]（威力合計） = " + powerAC050);
								Debug.Log("CalcAC050[1]（精度合計） = " + addval);
								// Power is read in thousandths of maximum HP, truncated, then
								// capped by the summed second field. Example: power 50 and max
								// 8000 give 400; a cap of 300 adds 300.
								powerAC050 /= 1000.0;
								val = (int)((double)dd.hp.max * powerAC050);
								dd.units[0].work.postDamage2[0] += ((val >= addval) ? addval : val);
								// appliedAC050 keeps AC050 from being applied twice when its id
								// appears more than once. SE027 uses appliedSE027 the same way.
								appliedAC050 = true;
								Debug.Log("dd.units[0].work.postDamage2[0] = " + dd.units[0].work.postDamage2[0]);
							}
							break;
						case 8:
							Debug.Log("SE027（継続被害）");
							if (!appliedSE027)
							{
								Debug.Log("dd.units[0].work.postDamage2[0] = " + dd.units[0].work.postDamage2[0]);
								// Unlike AC050, SE027 reads only the leader's own values, not the
								// crest or equip units.
								addval = dd.units[0].work.CalcSE027[1];
								double powerSE027 = (double)dd.units[0].work.CalcSE027[0];
								Debug.Log("CalcSE027[0]（威力合計） = " + powerSE027);
								Debug.Log("CalcSE027[1]（精度合計） = " + addval);
								powerSE027 /= 1000.0;
								val = (int)((double)dd.hp.max * powerSE027);
								dd.units[0].work.postDamage2[0] += ((val >= addval) ? addval : val);
								appliedSE027 = true;
								Debug.Log("dd.units[0].work.postDamage2[0] = " + dd.units[0].work.postDamage2[0]);
							}
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Units whose type matches entries 1 or 2 of STR_UNITDATASET_TYPE map to the player party.
		/// Their division is player 0's when its release is 1, otherwise player 1's. Other units
		/// use their own division, in an enemy party when dominion is nonzero and in the player
		/// party otherwise.
		/// </summary>
		private void GetPartyDivision(DataSet.UnitData ud, out DataSet.PartyData pd, out DataSet.DivisionData dd)
		{
			if (ud.unitDatas.type == DataSetDef.STR_UNITDATASET_TYPE[1] || ud.unitDatas.type == DataSetDef.STR_UNITDATASET_TYPE[2])
			{
				pd = this._user.partys.player;
				dd = ((this._user.unitData.player[0].release == 1) ? this._user.unitData.player[0].DIVISION : this._user.unitData.player[1].DIVISION);
				return;
			}
			if (ud.DIVISION.dominion != 0)
			{
				pd = this._user.partys.enemy[ud.DIVISION.partyIndex];
			}
			else
			{
				pd = this._user.partys.player;
			}
			dd = ud.DIVISION;
		}

		/// <summary>
		/// Does nothing to a dead target. Attack stats come from the division found by
		/// GetPartyDivision for ddatk's leader, or for the skill's CheckFrom unit when ddatk is
		/// null. The active skill with id sid must exist in the save, or the Find result is
		/// dereferenced as null.
		/// </summary>
		private void SkillProcPostDamage(DataSet.PartyData pd, DataSet.DivisionData dd, SkillConfig.SkillBase sb, string sid, DataSet.DivisionData ddatk = null)
		{
			Debug.Log(string.Concat(new object[]
			{
				"SkillProcPostDamage()    pd = ",
				pd,
				"    dd = ",
				dd.unique,
				"    sb = ",
				sb.id,
				"(",
				sb.name,
				")    sid = ",
				sid
			}));
			if (dd.DEATH)
			{
				return;
			}
			DataSet.UnitData unitData = (ddatk != null) ? ddatk.units[0] : sb.CheckFrom();
			DataSet.PartyData providerPd;
			DataSet.DivisionData providerDd;
			if (ddatk != null)
			{
				this.GetPartyDivision(ddatk.units[0], out providerPd, out providerDd);
			}
			else
			{
				this.GetPartyDivision(unitData, out providerPd, out providerDd);
			}
			Debug.Log("追討打スキル提供者（スキル提供者のパラメータで攻撃）    " + providerDd.unique);
			Debug.Log("追討打スキルpower = " + sb.power);
			DataSet.ActiveSkillData activeSkillData = UserDataSet.Save.activeSkill.skills.Find((DataSet.ActiveSkillData a) => a.datas.id == sid);
			DataSet.SkillData skillData = activeSkillData.datas.effect.Find((DataSet.SkillData a) => a.id == "SA001");
			unitData.work.com = new DataSet.BattleSkillWork.BTLCommand(providerDd, null, dd, activeSkillData, 1);
			unitData.work.com.SetDefData(0, new List<DataSet.DivisionData>
			{
				dd
			}, null);
			this.CheckResistAtrribute(unitData.work.com, 0, 0);
			// Hit is forced true, so this damage has no hit roll; attribute resistance is still
			// checked first.
			unitData.work.com.defDataList[0].defData[0].hit = true;
			SkillConfig.SkillBase skillBase;
			// With no muteki, the CalcDamage result at power sb.power adds to postDamage1[0]. A
			// muteki skill leaves the total unchanged and loses one use.
			if (!this._funcDS.skillsControlF.CheckMuteki(null, unitData.work.com.defDataList[0].defData[0].def, out skillBase))
			{
				this.CalcDamageAtk(unitData.work.com, 0, 0, 0);
				this.CalcDamageDef(unitData.work.com, 0, 0);
				dd.units[0].work.postDamage1[0] = dd.units[0].work.postDamage1[0] + this.CalcDamage(unitData.work.com, 0, 0, false, sb.power, 0, true)[0];
			}
			else
			{
				dd.units[0].work.postDamage1[0] = dd.units[0].work.postDamage1[0];
				this._funcDS.skillsControlF.SubUseCount(skillBase, unitData.work.com.defDataList[0].defData[0].def, 1);
			}
			Debug.Log("SkillProcPostDamage()    追討打ダメージ");
			Debug.Log(dd.unique + "    postDamage1" + string.Join(", postDamage1", dd.units[0].work.postDamage1.Select((int value, int index) => {
				return string.Format("[{0}]{1}", index, value);
			}).ToArray()));
		}

		/// <summary>
		/// Deals pre-turn damage from one command to every living division in dd, adding each
		/// result to its leader's preDamage[0]. The list must be non-empty, since dd[0] is the
		/// command's main target. defData entries are read by the same index as dd, and nothing
		/// happens when sid has no active skill.
		/// </summary>
		private void SkillProcPreDamage(List<DataSet.DivisionData> dd, SkillConfig.SkillBase sb, string sid, DataSet.DivisionData atkdd)
		{
			Debug.Log("SkillProcPreDamage()");
			DataSet.UnitData unitData = (atkdd == null) ? sb.CheckFrom() : atkdd.units[0];
			DataSet.ActiveSkillData activeSkillData = UserDataSet.Save.activeSkill.skills.Find((DataSet.ActiveSkillData a) => a.datas.id == sid);
			if (activeSkillData != null)
			{
				unitData.work.com = new DataSet.BattleSkillWork.BTLCommand(unitData.DIVISION, null, dd[0], activeSkillData, 1);
				unitData.work.com.SetDefData(0, dd, null);
				for (int i = 0; i < dd.Count; i++)
				{
					if (!unitData.work.com.defDataList[0].defData[i].def.DEATH)
					{
						unitData.work.com.defDataList[0].defData[i].hit = true;
						SkillConfig.SkillBase skillBase;
						// As in SkillProcPostDamage, a muteki defender takes no damage but loses
						// one use of its skill.
						if (!this._funcDS.skillsControlF.CheckMuteki(null, unitData.work.com.defDataList[0].defData[i].def, out skillBase))
						{
							this.CalcDamageAtk(unitData.work.com, 0, i, 0);
							this.CalcDamageDef(unitData.work.com, 0, i);
							unitData.work.com.defDataList[0].defData[i].def.units[0].work.preDamage[0] = unitData.work.com.defDataList[0].defData[i].def.units[0].work.preDamage[0] + this.CalcDamage(unitData.work.com, 0, i, false, sb.power, 0, true)[0];
						}
						else
						{
							unitData.work.com.defDataList[0].defData[i].def.units[0].work.preDamage[0] = unitData.work.com.defDataList[0].defData[i].def.units[0].work.preDamage[0];
							this._funcDS.skillsControlF.SubUseCount(skillBase, unitData.work.com.defDataList[0].defData[i].def, 1);
						}
					}
				}
			}
		}
	}
}
