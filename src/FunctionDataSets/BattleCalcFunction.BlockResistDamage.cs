/*
 * Computes per-target block and resist values and collects the attacker's damage bonus and
 * damage-cut terms for one battle command. Each target is addressed as
 * defDataList[effIndex].defData[defIndex] under the attacker's units[0].work.com. CalcResist first
 * runs CheckResistAtrribute, which picks an attribute index, stores attri, attriVal and the raw
 * values on that target entry and copies attri to com.asdAttri. CheckResistStatusDiff then divides
 * by that attriVal, and CalcDamageAtk switches on whatever attri was last stored for the target.
 * CalcBlock and CalcResist both clear and refill the defender's single valDefBlock list, so
 * whichever runs later leaves its terms there. Block and resist share one shape: a base term plus
 * correction slots [0]+[1]-[2]+[3], scaled by a per-mille rate and clamped to ExtraConstants
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataSetDefine;
using DataSet;
using SkillConfig;

namespace FunctionDataSets {
    //-------------------------------------------------------------------------------
    public partial class BattleCalcFunction : FunctionDataSetBase {
        //-------------------------------------------------------------------------------

        ///////////////////////////////////////////////////
        //  ブロック値計算
        ///////////////////////////////////////////////////
        private int CalcBlock(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
            // Every early exit returns 0: attackType 0 with asd.datas.type 1, a miss, a critical
            // hit, or a defender for whom CheckBlockSkill is false.
            int block = 0;

            DivisionData          atk      = com.atk;						// 攻撃側ユニット
            // The defender comes from the target entry rather than from com, so effIndex and
            // defIndex must be valid indices into defDataList and its defData.
            DivisionData          def      = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;				// 防御側ユニット
            ActiveSkillData       asd      = atk.units[0].work.com.asd;										// アクティブスキル情報
            SkillsControl         skills   = atk.units[0].work.com.skills.skills;									// スキル制御用
            PartyData             pdatk    = atk.units[0].work.com.pdatk;
            PartyData             pddef    = atk.units[0].work.com.pddef;

            // 魔法は単体のみ有効なので単体効果のスキルで計算する
            if (com.attackType == 0 && asd.datas.type == 1)
            {
                return block;
            }

            // 命中していなければブロック計算は行わない
            if (atk.units[0].work.com.defDataList[effIndex].defData[defIndex].hit == false)
            {
                return block;
            }

            if (atk.units[0].work.com.defDataList[effIndex].defData[defIndex].critical == true)
            {
                // クリティカル発生だったら回避計算しない
                return block;
            }

            // Block is computed only when the defending party and unit pass CheckBlockSkill;
            // otherwise the defender gets no block at all.
            if(_funcDS.skillsControlF.CheckBlockSkill(pddef, def) == false)
            {
                return block;
            }
            
            {
                // 防御側の精神を取得
                double defMnd = (double)(float)((com.attackType == 1 || com.attackType == 2 || asd.datas.category == 0)?def.status.def:def.status.mnd);

				// ブロック計算の基本式
				int baseAdd = ExtraConstants.VAL_BLOCK_BASE + (int)Math.Sqrt(defMnd)*5;

                // baseAdd truncates the square root before multiplying. A stat of 50 gives sqrt
                // 7.07, truncated to 7, times 5 = 35 on top of VAL_BLOCK_BASE. The stat is def for
                // attackType 1 or 2 or category 0, and mnd otherwise. Clearing is needed because
                // GetValueBlockSkill fills this list in place.
                def.units[0].work.ClearValDefBlock();
                List<int> valBlock = def.units[0].work.valDefBlock;

                // rate is per mille: 1000 plus the four block coefficient constants. For example,
                // coefficients summing to 200 give 1200, which scales block by 1.2.
                int rate = 1000 + ExtraConstants.VAL_BLOCK_RATE_COEFF_ATK + ExtraConstants.VAL_BLOCK_RATE_COEFF_DEF + ExtraConstants.VAL_BLOCK_RATE_COEFF_SPECIAL + ExtraConstants.VAL_BLOCK_RATE_COEFF_SPECIAL_PARTY;

                // スキルによる防御側補正値（加算値1）
                GetValueBlockSkill(pddef, def, valBlock);

                // 補正値を調節  1回目/2回目でかかる加算・減算・乗算値を調節
                LimitCorrectionVal(valBlock);

                // ブロック値
                block = baseAdd + valBlock[0] + valBlock[1] - valBlock[2] + valBlock[3];

                // 倍率変化
                block *= rate;
                // Integer division truncates, so a pre-scale block of 57 at rate 1200 becomes
                // 68400/1000 = 68. The clamp afterwards bounds the result between MIN_BLOCK_TOTAL
                // and MAX_BLOCK_TOTAL.
                block /= 1000;

                // 最終チェック
                block = System.Math.Min(ExtraConstants.MAX_BLOCK_TOTAL, System.Math.Max(ExtraConstants.MIN_BLOCK_TOTAL, block));
            }

            return block;
        }

        ////////////////////////////////////////////////////////////////
        //  レジスト(UI表記[異常耐性])
        ////////////////////////////////////////////////////////////////
        private int CalcResist(BattleSkillWork.BTLCommand com, int effIndex, int defIndex) {
            // resist is either 1000 when the attribute ratio is below 1 or the clamped sum
            // computed below; in both cases the final check can still force it to 0.
            int    resist   = 0;

            DivisionData          atk      = com.atk;
            DivisionData          def      = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
            ActiveSkillData       asd      = atk.units[0].work.com.asd;
            SkillsControl         skills   = atk.units[0].work.com.skills.skills;
            PartyData             pdatk    = atk.units[0].work.com.pdatk;
            PartyData             pddef    = atk.units[0].work.com.pddef;
            
            // 異常率計算
            // アクティブスキル属性値（上位/下位のチェックを行い、対応する値を設定する）
            CheckResistAtrribute(com, effIndex, defIndex);

            // 対応属性が無いアクティブスキルの場合、等倍で計算を行う
            if(  atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attriVal < 1 )
            {
                // CheckResistAtrribute clamps attriVal to 0..3000 and maps negatives to 10, so
                // only a ratio of exactly 0 reaches this branch. Taking it also keeps
                // CheckResistStatusDiff from dividing by zero.
                resist = 1000;
            }
            else
            {
                // 数値差（数値差によるレジスト調整）
                def.units[0].work.resistVal = CheckResistStatusDiff(com, effIndex, defIndex);

                // 抵抗率増加
                if(_funcDS.skillsControlF.CheckResistSkill(pddef, def) == true)
                {
                    // resSub is added to valResist[2], which is subtracted, so a passing resist skill
                    // takes 100 off before LimitCorrectionVal. condFlg[9] is written in both
                    // branches so that no earlier value remains.
                    def.units[0].work.resSub = 100;
                    atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[9] = true;
                }
                else
                {
                    def.units[0].work.resSub = 0;
                    atk.units[0].work.com.defDataList[effIndex].defData[defIndex].condFlg[9] = false;
                }

                // This is the same valDefBlock list CalcBlock uses, cleared first, so block terms
                // left by an earlier CalcBlock call are overwritten here.
                def.units[0].work.ClearValDefBlock();
                List<int> valResist = def.units[0].work.valDefBlock;

                // スキルによる防御側補正値（加算値1）
                GetValueResistSkill(pddef, def, valResist);

                // 補正値を調節  1回目/2回目でかかる加算・減算・乗算値を調節
                valResist[2] += def.units[0].work.resSub;
                // resSub is folded into slot [2] before LimitCorrectionVal runs, so the 100
                // reduction passes through that adjustment together with the skill values.
                LimitCorrectionVal(valResist);

                int rate = 1000 + ExtraConstants.VAL_RESIST_RATE_COEFF_ATK + ExtraConstants.VAL_RESIST_RATE_COEFF_DEF + ExtraConstants.VAL_RESIST_RATE_COEFF_SPECIAL + ExtraConstants.VAL_RESIST_RATE_COEFF_SPECIAL_PARTY;

				// resistVal takes the place of the block base. For example, resistVal 80 with
				// slots 10, 5, 100, 0 gives 80+10+5-100+0 = -5; rate 1000 leaves it at -5 before
				// the clamp to MIN_RESIST_TOTAL..MAX_RESIST_TOTAL.
				resist = def.units[0].work.resistVal + valResist[0] + valResist[1] - valResist[2] + valResist[3];
                resist *= rate;
                resist /= 1000;

                // 最終チェック
                resist = System.Math.Min(ExtraConstants.MAX_RESIST_TOTAL, System.Math.Max(ExtraConstants.MIN_RESIST_TOTAL, resist));
            }

            // 以下は、計算結果の打ち消し  回避・防御を省いたものがこの値となるため
            if (com.attackType == 1 || com.attackType == 2 || asd.datas.type == 1 || asd.datas.category == 0 ||
                atk.units[0].work.com.defDataList[effIndex].defData[defIndex].hit == true && atk.units[0].work.com.defDataList[effIndex].defData[defIndex].critical == true)
            {
                // && binds tighter than ||, so a hit that is also critical zeroes resist, as do
                // attackType 1 or 2, data type 1 and category 0. This also overrides the 1000
                // path, while condFlg[9] and resSub keep the values written above.
                resist = 0;
            }

            return resist;
        }

        //-------------------------------------------------------------------------------
        // 異常率計算  アクティブスキル属性値（上位/下位のチェックを行い、対応する値を設定する）
        //-------------------------------------------------------------------------------
        private int CheckResistAtrribute(BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
        {
			// Index 6 is used as the fixed attribute in two branches, so asd.datas.attribute,
			// attribute1, attribute2 and def.attribute must each have at least seven entries.
			double ActiveSkillAttributeVal;	// アクティブスキル属性値
			double UnitAttributeVal;			// 対応属性値（ユニット）

            DivisionData        atk = com.atk;
            DivisionData        def = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;
            ActiveSkillData     asd = atk.units[0].work.com.asd;
            SkillsControl       skills = atk.units[0].work.com.skills.skills;									// スキル制御用
            PartyData           pdatk = atk.units[0].work.com.pdatk;
            PartyData           pddef = atk.units[0].work.com.pddef;

			// 1ステップ目：戦闘に用いているのがスキルか通常攻撃なのかを区別
			if (com.attackType == 0){
				// 通常攻撃の場合は、単体対象の攻撃属性が設定されているものであれば、それを利用（全て未設定(6)であれば、+属性を使用）
				if(asd.datas.attribute.Sum() > 0){
					// アクティブスキル属性値（通常）
					com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri = DataSetDef.GetListIndex(asd.datas.attribute, true);
					// attri is whatever DataSetDef.GetListIndex returns for the skill's attribute
					// list; it is then also used to index STR_ATTRIBUTE for the log line.
					int attriNo = com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri;
					Debug.Log(asd.datas.name + "スキル　　attri = " + attriNo + " は " + DataSetDef.STR_ATTRIBUTE[attriNo] + " 属性");
					// The skill's own attribute value at the chosen index is added to the
					// attacker's attribute1 at that same index.
					ActiveSkillAttributeVal = (double)(float)(asd.datas.attribute[attriNo] + atk.units[0].work.attribute1[attriNo]);
					Debug.Log("アクティブスキル属性値  asd.datas.attribute[" + attriNo + "](" + asd.datas.attribute[attriNo] + ") + atk.units[0].work.attribute1[" + attriNo + "](" +atk.units[0].work.attribute1[attriNo] + ")    =  " + ActiveSkillAttributeVal);
				}else{
					// 全て未設定の場合は、+属性の値を使用
					com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri = 6;
					int attriNo = com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri;
					// When the skill's attribute values sum to 0 or less, attackType 0 uses only
					// the attacker's attribute2[6], and no skill value is added.
					ActiveSkillAttributeVal = (double)(float)atk.units[0].work.attribute2[attriNo];
					Debug.Log("アクティブスキル属性値  各属性値が0なので　atk.units[0].work.attribute1[" + attriNo + "](" + atk.units[0].work.attribute1[attriNo] + ")のみ    =  " + ActiveSkillAttributeVal);
				}
			}else{
				// 魔法攻撃の場合は、+属性を固定で使用
				com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri = 6;
				int attriNo = com.atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri;
				// Any nonzero attackType fixes attri at 6 and, unlike the fallback above, adds the
				// skill value to attribute1 instead of reading attribute2.
				ActiveSkillAttributeVal = (double)(float)(asd.datas.attribute[attriNo] + atk.units[0].work.attribute1[attriNo]);
				Debug.Log("アクティブスキル属性値  asd.datas.attribute[" + attriNo + "](" + asd.datas.attribute[attriNo] + ") + atk.units[0].work.attribute1[" + attriNo + "](" +atk.units[0].work.attribute1[attriNo] + ")    =  " + ActiveSkillAttributeVal);
			}

			int attri = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri;
			// The chosen index is kept on the command as com.asdAttri as well as on the target
			// entry.
			com.asdAttri = attri;

			// 防御側 対応属性値（ユニット）
			UnitAttributeVal = (double)(float)def.attribute[attri];
			Debug.Log("防御側アクティブスキル対応属性値(def.attribute[" + attri + "]) = " + def.attribute[attri] + "    =  " + UnitAttributeVal);
			int attriValTemp;
			// Adding 10 to both sides damps small values. Attacker 20 against defender 5 gives
			// 30/15*1000 = 2000, the reverse gives 15/30*1000 = 500, and equal values give 1000.
			attriValTemp = (int)((ActiveSkillAttributeVal + 10d) / (UnitAttributeVal + 10d) * 1000d);
			Debug.Log("atkval(" + ActiveSkillAttributeVal + " + 10) / defval(" + UnitAttributeVal + " + 10) * 1000 = " + attriValTemp);
			Debug.Log("属性相性値  " + ((attriValTemp <= 3000) ? ((attriValTemp >= 0) ? attriValTemp.ToString() : "10") : "3000"));

			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attriAtkVal = ActiveSkillAttributeVal;
			atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attriDefVal = UnitAttributeVal;
			// The ratio is capped at 3000, and a negative ratio becomes 10 rather than 0. The raw
			// attacker and defender values are stored beside it, and the assigned attriVal is what
			// gets returned.
			return atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attriVal = (attriValTemp <= 3000) ? ((attriValTemp >= 0) ? attriValTemp : 10) : 3000;
        }

        //-------------------------------------------------------------------------------
        // レジスト(数値差)計算  数値差による影響
        //-------------------------------------------------------------------------------
        private int CheckResistStatusDiff(BattleSkillWork.BTLCommand com, int effIndex, int defIndex)
        {
            // This reads the attriVal already stored on the target entry, so CheckResistAtrribute
            // must have run for the same indices first and left a nonzero value.
            int statusDiffTotal;															// 数値差によるレジスト修正値

            DivisionData        atk      = com.atk;
            DivisionData        def      = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def;

            // 防御側ユニットの精神
            double              defMnd = (double)(float)def.status.mnd;

            // 攻撃側精神が防御側精神より大きい数値の場合、マイナスになる
            if(def.status.mnd < atk.status.mnd)
            {
                double          statusMnd;                                              // 数値差 　C式・D式で使用
                // The square root of the mind gap is subtracted when the attacker's mind is higher
                // and added in the other branch; equal minds add sqrt(0) = 0.
                statusMnd = (double)(float)(atk.status.mnd - def.status.mnd);

                // 数値差によるレジスト修正値  Sq(防御側精神基本値) - Sq(攻防間精神差)
                statusDiffTotal = (int)(ExtraConstants.VAL_RESIST_BASE + Math.Sqrt(defMnd) - Math.Sqrt(statusMnd));
            }
            // 攻撃側精神が防御側精神以下の場合、プラスになる
            else
            {
                double          statusMnd;                                              // 数値差 　C式・D式で使用
                statusMnd = (double)(float)(def.status.mnd - atk.status.mnd);

                // 数値差によるレジスト修正値  Sq(防御側精神基本値) + Sq(攻防間精神差)
                statusDiffTotal = (int)(ExtraConstants.VAL_RESIST_BASE + Math.Sqrt(defMnd) + Math.Sqrt(statusMnd));
            }

            // Scaling by 1000/attriVal lowers the value as the attribute ratio rises. Defender
            // mind 36 and attacker mind 20 give VAL_RESIST_BASE+6+4, and an attriVal of 2000
            // halves that before the clamp to MIN_RESIST_DIFF..MAX_RESIST_DIFF.
            statusDiffTotal *= 1000;
            statusDiffTotal /= atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attriVal;

			// 最終チェック
            return System.Math.Min(ExtraConstants.MAX_RESIST_DIFF, System.Math.Max(ExtraConstants.MIN_RESIST_DIFF, statusDiffTotal));
        }

        //-------------------------------------------------------------------------------
        // ダメージ加算減算計算
        //-------------------------------------------------------------------------------
        public void CalcDamageAtk(BattleSkillWork.BTLCommand com, int effIndex, int defIndex, int swCounter = 0)
        {
            // The method only fills the attacker's valAtkDamage and valAtkDamCut lists and returns
            // nothing. A miss returns before either list is cleared, so both keep their earlier
            // contents.
            DivisionData atk = com.atk;								                        // 攻撃側ユニット
            ActiveSkillData asd = atk.units[0].work.com.asd;										// アクティブスキル情報
            PartyData pdatk = atk.units[0].work.com.pdatk;                                 // パーティ情報

            if(atk.units[0].work.com.defDataList[effIndex].defData[defIndex].hit == false)
            {
                return;
            }


            // Slots as filled below: [0] is card values summed over every non-null attacking unit,
            // [1] is units[0] status values, [2] is penetration, and [3] is party values from
            // pdatk.
            atk.units[0].work.ClearValAtkDamage();
            List<int> valDamage = atk.units[0].work.valAtkDamage;

            // [0]札[1]ｽﾃ[2]魔による地則、以外は相性で加算減算込み
            if (com.attackType == 1 || com.attackType == 2 || asd.datas.category == 0) // 物理・投擲・投薬攻撃	// atkType==0：物理攻撃  atkType==1：魔法攻撃
            {
				// 札
				foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
				{
					// Card values are summed over every non-null unit in the attacking division,
					// while status, penetration and party values come from units[0] and pdatk
					// only. valDamage[2] gets only the part of penetration above atk.resist[9], never a
					// negative amount.
					valDamage[0] += unit.work.CalcAC029[0];
				}
				
				// ステータス
				valDamage[1] += atk.units[0].work.CalcSC042[0];

				// 防御貫通　もし、防御貫通＞防御なら、防御貫通-防御を地則複勝に用いる
				valDamage[2] += (atk.units[0].work.CalcSE023[0] <= atk.resist[9] ? 0 : atk.units[0].work.CalcSE023[0] - atk.resist[9]);

                // スキルデータ
                valDamage[3] += (pdatk.work.CalcAC029[0] + pdatk.work.CalcSC042[0]);

                // atkType 0 marks the physical branch. The attribute switch below turns 0 into 1
                // for attributes 0..5, while 2 from the other branch is left alone.
                atk.units[0].work.atkType = 0;  // 判定用　物理攻撃
            }
            else
            {
                
				// 札
				foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
				{
					// The non-physical branch mirrors the physical one using the next-numbered
					// values: AC030, SC043 and SE024.
					valDamage[0] += unit.work.CalcAC030[0];
				}
				
				// ステータス
				valDamage[1] += atk.units[0].work.CalcSC043[0];

				// 防御貫通　もし、防御貫通＞防御なら、防御貫通-防御を地則複勝に用いる
				valDamage[2] += (atk.units[0].work.CalcSE024[0] <= atk.resist[9] ? 0 : atk.units[0].work.CalcSE024[0] - atk.resist[9]);				
				
				// スキルデータ
				valDamage[3] += (pdatk.work.CalcAC030[0] + pdatk.work.CalcSC043[0]);
				
				atk.units[0].work.atkType = 2;  // 判定用　魔法攻撃
            }		


            // 防御位置に割り振る前に、まずは肉体依存要素の倍率掛けを行う。
            string defTribe = atk.units[0].work.com.defDataList[effIndex].defData[defIndex].def.units[0].tribe;
            // Tribe bonuses are keyed on the defender's units[0].tribe string. A tribe outside the
            // six cases adds nothing, and no tribe case touches slot [2].
            switch (defTribe)
            {
                case "自然":
                    // 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
                        valDamage[0] += unit.work.CalcAC013[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA014[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC013[0] + pdatk.work.CalcSA014[0]);
					break;
				case "水棲":
					// 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
						valDamage[0] += unit.work.CalcAC014[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA015[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC014[0] + pdatk.work.CalcSA015[0]);
					break;
				case "不死":
					// 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
						valDamage[0] += unit.work.CalcAC015[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA016[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC015[0] + pdatk.work.CalcSA016[0]);
					break;
				case "変異":
					// 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
						valDamage[0] += unit.work.CalcAC016[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA017[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC016[0] + pdatk.work.CalcSA017[0]);
					break;
				case "器物":
					// 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
						valDamage[0] += unit.work.CalcAC017[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA018[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC017[0] + pdatk.work.CalcSA018[0]);
					break;
				case "竜族":
					// 札
					foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
					{
						valDamage[0] += unit.work.CalcAC018[0];
					}
					
					// ステータス
					valDamage[1] += atk.units[0].work.CalcSA019[0];
					
					// スキルデータ
					valDamage[3] += (pdatk.work.CalcAC018[0] + pdatk.work.CalcSA019[0]);   
					break;
				}

                // attri is whatever CheckResistAtrribute last stored for this target. Cases 0..5
                // add that attribute's own value plus the shared AC038/SC051 terms to slots [0],
                // [1] and [3].
                switch (atk.units[0].work.com.defDataList[effIndex].defData[defIndex].attri)
                {
                    // 自然属性の地則複勝
                    case 0:
                        // 札
                        foreach(UnitData unit in atk.units.Where(a => { return a != null; }))
                        {  
                            valDamage[0] += unit.work.CalcAC032[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC045[0] + atk.units[0].work.CalcSC051[0];

                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC032[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC045[0]+ pdatk.work.CalcSC051[0]);
                        
                        // Only an atkType of 0 is promoted to 1; a value of 2 passes through
                        // unchanged.
                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                    // 水棲属性の地則複勝
                    case 1:
                        // 札
                        foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
                        {
                            valDamage[0] += unit.work.CalcAC033[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC046[0] + atk.units[0].work.CalcSC051[0];
                        
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC033[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC046[0] + pdatk.work.CalcSC051[0]);
                        
                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                    // 不死属性の地則複勝
                    case 2:
                        // 札
                        foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
                        {
                            valDamage[0] += unit.work.CalcAC034[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC047[0] + atk.units[0].work.CalcSC051[0];
                        
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC034[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC047[0] + pdatk.work.CalcSC051[0]);
                        
                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                    // 変異属性の地則複勝
                    case 3:
                        // 札
                        foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
                        {
                            valDamage[0] += unit.work.CalcAC035[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC048[0] + atk.units[0].work.CalcSC051[0];
                        
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC035[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC048[0] + pdatk.work.CalcSC051[0]);
                        
                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                    // 器物属性の地則複勝
                    case 4:
                        // 札
                        foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
                        {
                            valDamage[0] += unit.work.CalcAC036[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC049[0] + atk.units[0].work.CalcSC051[0];
                        
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC036[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC049[0] + pdatk.work.CalcSC051[0]);
                        
                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                    // 竜族属性の地則複勝
                    case 5:
                        // 札
                        foreach (UnitData unit in atk.units.Where(a => { return a != null; }))
                        {
                            valDamage[0] += unit.work.CalcAC037[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC050[0] + atk.units[0].work.CalcSC051[0];
                        
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC037[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC050[0] + pdatk.work.CalcSC051[0]);

                        atk.units[0].work.atkType = atk.units[0].work.atkType == 0 ? 1 : atk.units[0].work.atkType;
                        break;

                        // unit指定なしだが、地則複勝も効果あり
                    default:
                        // 札
                        foreach(UnitData unit in atk.units.Where(a=>{return a!=null;}))
                        {
                            // Any other attri, such as the fixed 6, still gets the AC038 and SC051
                            // terms plus AC031 and SC044, but leaves atkType unchanged.
                            valDamage[0] += unit.work.CalcAC031[0] + unit.work.CalcAC038[0];
                        }
                        
                        // ステータス
                        valDamage[1] += atk.units[0].work.CalcSC044[0] + atk.units[0].work.CalcSC051[0];
                            
                        // スキルデータ
                        valDamage[3] += (pdatk.work.CalcAC031[0] + pdatk.work.CalcAC038[0] + pdatk.work.CalcSC044[0] + pdatk.work.CalcSC051[0]);
                        break;
                }

            // 最後にダメージ軽減処理
            atk.units[0].work.ClearValAtkDamCut();
            // Damage cut uses its own list. [0] sums AC003 over every non-null attacking unit, [1]
            // comes from units[0] only, and [2] stays as ClearValAtkDamCut left it.
            atk.units[0].work.valAtkDamCut[0] = atk.units.Where(a => { return a != null; }).Sum(a => { return a.work.CalcAC003[0]; });
            atk.units[0].work.valAtkDamCut[1] = atk.units[0].work.CalcSA004[0] + atk.units[0].work.CalcSC007[0];
            // Party cut values come from pdatk.work alone and are not summed per unit.
            atk.units[0].work.valAtkDamCut[3] = pdatk.work.CalcAC003[0] + pdatk.work.CalcSA004[0] + pdatk.work.CalcSC007[0];  
        }
    }

    //-------------------------------------------------------------------------------
}
