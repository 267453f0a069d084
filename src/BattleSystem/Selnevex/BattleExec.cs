/*
 * Turns the battle state held by BattleCalc, the view settings and the save data into encoded tag
 * strings for battle presentation. It covers scene registration, unit creation and status,
 * active-skill actions, round-end damage and recovery, scripted dialogue and the results window.
 * Each builder fills encoder objects such as RegisterCode, StatusCode, SpriteCode, ActionCode,
 * SpecialCode, ScriptCode and ResultCode, then calls Encode on them. Several builders also change
 * battle state as they go: CreateActionTagList spends MP and applies damage, healing, absorption
 * and death, the round-end builders apply HP and MP changes, and CreateResultTag grants gold,
 * ether, items and experience. The round-end pair shares dmHP and dmMP, so RestDMBackup and then
 * the action builder must run before the status builder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using BattleSystem;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Component whose serialized references must be set in the Inspector. Parties and gauges are
    /// read from calc, display switches and unit script data from view, and the battle result is
    /// also written into ctrl.
    /// </summary>
    public class BattleExec : MonoBehaviour
    {
        //------
        // デバッグ用コード登録
        //
        [SerializeField]
        TestMain testcode;
        //
        //------

        [SerializeField]
        private BattleView view;
        [SerializeField]
        private BattleControl ctrl;
        [SerializeField]
        private BattleCalc calc;
        [SerializeField]
        private UiHandler ui;

        /// <summary>
        /// Indexed by side in CreateRoundEndActionTagCode (0 for the player party, 1 for the enemy
        /// party), so it must keep at least two entries.
        /// </summary>
        private List<string> continualFX = new List<string>{ "52S_Explode01", "52S_Explode01" };

        /// <summary>
        /// Shared output list. InitBattleField, TagDefend, PreScriptEvent and InitBattleUnit clear
        /// it, and the SetTag methods append to it, so tags gathered earlier are lost when one of
        /// the clearing methods runs.
        /// </summary>
        [HideInInspector]
        public List<string> tags;

        /// <summary>
        /// Holds one int list per side, each with PARTYDATA_BATTLEMEMBER slots that start as
        /// NONINDEX.
        /// </summary>
        public class CommandList
        {
            public List<int> player = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, DataSetDef.NONINDEX);
            public List<int> enemy = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, DataSetDef.NONINDEX);
        }

        public CommandList InputCommandList = new CommandList();
        public CommandList inputUnitList = new CommandList();

        private bool isCutin;

        // スキルの不発判定要素 (対象ユニットがいなくても発動するスキルのためにここで定義）
        private List<string> ailmentID = new List<string>();

        // 隠蔽スキル
        private List<string> hideIDList = new List<string>{ "SB001", "SB002", "SB003", "SB004", "SB006",
                                                            "SA001", "SA002", "SA003", "SA004", "SA005", "SA006", "SA007",
                                                            "SA009", "SA010", "SA011", "SA012", "SA013", "SA014", "SA015", "SA016", "SA017",
                                                            "SA018", "SA019", "SA021", "SA022", "SA023", "SA024",
                                                            "SF001" };
        /// <summary>
        /// Effect ids whose skill-name panel stays hidden until the attacker's flgDelSkill is set;
        /// see CheckPanelViewEffectIDDel.
        /// </summary>
        private List<string> delIDList = new List<string>{ "AC008", "SA008" };

        // 戦闘データセット取得

        private DataSet.GameData gamedata { get { return UserDataSet.Save.gameData; } }
        /// <summary>
        /// These properties read through UserDataSet on every access, so they reflect the current
        /// save rather than a copy taken at startup.
        /// </summary>
        private DataSet.UnitDataControl unitdata { get { return UserDataSet.Save.unitData; } }
        private DataSet.DivisionDataControl divisions { get { return UserDataSet.Save.divisions; } }
        private DataSet.LDUnitDataSet unitDataSet { get { return UserDataSet.unitDataSet; } }
        private DataSet.ItemDataControl itemDC { get { return UserDataSet.Save.itemData; } }

        // 戦闘行動アクション

        private List<int> dmHP = new List<int>();
        /// <summary>
        /// Last HP and MP change per unit, indexed as side * PARTYDATA_BATTLEMEMBER + slot. Both
        /// lists start empty, so RestDMBackup must size them before the round-end builders index
        /// into them.
        /// </summary>
        private List<int> dmMP = new List<int>();

        // スキル情報を取得して、AilmentIDリストを作る
        private List<string> GetAilmentSkills(DataSet.UnitData ud)
        {
            // アクティブスキル、パッシブスキル　
            List<string> skill = new List<string>();

            // スキル内からの判定
            foreach (SkillConfig.SkillBase sk in ud.skills.skills.skill)
            {
                // Skips ids already collected, so a skill listed twice on the unit yields one
                // entry.
                if (skill.FindIndex(a => a == sk.id) == -1)      // 追加スキルがリストと被っていないか
                {
                    // Keeps only skills whose id appears in ailmentID. Find returns null for a
                    // missing string, which is what this test relies on.
                    if (ailmentID.Find(a => a == sk.id) != null)
                    {
                        skill.Add(sk.id);
                    }
                }
            }
            // Example: unit skills [X, Y, X] with ailmentID [X] give [X]; with an empty ailmentID
            // the result is always empty.
            return skill;
        }

        // 戦闘登録タグ生成

        public void SetTagRegister()
        {
            // Appends to the shared tags list without clearing it, so the caller controls ordering
            // and resets.
            tags.AddRange(TagRegister());
        }

        /// <summary>
        /// Builds exactly one RegisterCode line from the time of week, the battle field and point,
        /// the BGM, an opening voice, a sound, the camera position, the view's clear flags and sky
        /// number, and both sides' gauge values.
        /// </summary>
        private List<string> TagRegister()
        {
            List<string> tl = new List<string>();
            RegisterCode rc = new RegisterCode();

            rc.name = string.Empty;
            rc.time = gamedata.weekTime.time;
            rc.scene = gamedata.battleData.field;
            rc.point = gamedata.battleData.point;
            rc.music = GetBGM();
            rc.voice = Getvoice();
            rc.sound = GetSound();
            rc.camera = GetCameraPos();
            rc.flag = (int)view.cameraClearFlags;
            rc.sky = view.skyNo;

            // Both sides' gauges are set with (0, 0) before their display values are computed. The
            // player value combines specialGauge entries 1 and 0, and the enemy value uses entry
            // 2.
            calc.BTL_Player.SetGauge(0, 0);
            calc.BTL_Enemy.SetGauge(0, 0);
            rc.gaugeP = calc.BTL_Player.CalcGauge(calc.specialGauge[1], calc.specialGauge[0]);
            rc.gaugeE = calc.BTL_Enemy.CalcGauge(calc.specialGauge[2]);

            tl.Add(rc.Encode());
            return tl;
        }

        private string GetBGM()
        {
            string bgm = string.Empty;
            // The BGM comes from the enemy party dataset entry keyed by battleData.enemyData.
            DataSet.EnemyPartyDataSet ep = DataSet.LDDataSetBase<DataSet.LDEnemyPartyDataSet, DataSet.EnemyPartyDataSet>.Instance[gamedata.battleData.enemyData];
            bgm = ep.music;
            UnityEngine.Debug.Log("BGM:" + bgm);
            return bgm;
        }

        // 生存している味方ユニットから戦闘開始ボイスを選ぶ
        private string Getvoice()
        {
            // Random slots are drawn until one holds a living division whose chosen line is
            // non-empty. The loop therefore ends only if at least one living member has a usable
            // inBattle line.
            string voice = string.Empty;
            do
            {
                int slot = UnityEngine.Random.Range(0, DataSetDef.PARTYDATA_BATTLEMEMBER);
                if (calc.BTL_Player.division[slot] == null || calc.BTL_Player.division[slot].DEATH)
                {
                    continue;
                }

                int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == calc.BTL_Player.division[slot].units[0].unitDatas.name);
                // On route 2 the fixed inBattle[3] line is used. On other routes Random.Range with
                // int bounds returns 0, 1 or 2, so only the first three lines are drawn.
                if (gamedata.route == 2)
                {
                    voice = view.LDunitScriptDataSet[scriptIdx].inBattle[3];
                }
                else
                {
                    voice = view.LDunitScriptDataSet[scriptIdx].inBattle[UnityEngine.Random.Range(0, 3)];
                }
            }
            while (string.IsNullOrEmpty(voice));

            return voice;
        }

        private string GetSound()
        {
            // Always returns the first entry of STR_BATTLE_SOUNDS.
            return DataSetDef.STR_BATTLE_SOUNDS[0];
        }

        /// <summary>
        /// 敵ユニットの最大サイズからカメラ位置を決める
        /// </summary>
        /// <returns></returns>
        public int GetCameraPos()
        {
            // Keeps the largest size class among enemy divisions: 小 is 0, 中 is 1, 大 is 2 and 巨 is
            // 3. Example: enemies 中, 小 and 大 give 2. Because each smaller case only sets its value
            // when pos is not above it, a later smaller enemy never lowers the result. Sizes
            // outside the four cases leave pos unchanged, and an enemy side with no divisions
            // yields 0.
            int pos = 0;
            foreach (DataSet.DivisionData dd in calc.BTL_Enemy.division)
            {
                if (dd == null)
                {
                    continue;
                }

                switch (dd.units[0].unitDatas.size)
                {
                case "小":
                    if (pos <= 0) pos = 0;
                    break;
                case "中":
                    if (pos <= 1) pos = 1;
                    break;
                case "大":
                    if (pos <= 2) pos = 2;
                    break;
                case "巨":
                    pos = 3;
                    break;
                }
            }
            return pos;
        }

        // ユニットタグ生成

        public List<string> CreateTagUnitsPlayer(string pattern, bool voice)
        {
            // Emits one StatusCode per battle slot, including an enable=false entry for each empty
            // slot, so the consumer always receives PARTYDATA_BATTLEMEMBER player entries in slot
            // order.
            List<string> tl = new List<string>();

            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
            {
                StatusCode sc = new StatusCode();
                sc.pattern = pattern;
                sc.num = i;
                sc.side = 0;
                sc.only = true;

                if (calc.battleParty[0].division[i] == null)
                {
                    sc.enable = false;
                    tl.Add(sc.Encode());
                }
                else
                {
                    DataSet.DivisionData dd = calc.battleParty[0].division[i];

                    if (voice)
                    {
                        // The entry line is attached only when the caller asks for voices;
                        // CreateTagUnits passes false.
                        sc.voice = calc.battleParty[0].division[i].units[0].unitDatas.entryComm;
                    }

                    sc.enable = true;
                    sc.marker = true;
                    sc.ailment = new List<string>();

                    // GetStatus returns at least eight values. Entries 0 to 3 go to status, hp
                    // receives entries 4 and 6, and mp receives entries 5 and 7, so hp and mp each
                    // hold two values in that order.
                    List<int> st = FunctionDataSet.Instance.calcStatusF.GetStatus(dd);
                    sc.status.Add(st[0]);
                    sc.status.Add(st[1]);
                    sc.status.Add(st[2]);
                    sc.status.Add(st[3]);
                    sc.hp.Add(st[4]);
                    sc.mp.Add(st[5]);
                    sc.hp.Add(st[6]);
                    sc.mp.Add(st[7]);
                    sc.barrier = dd.hp.barrier;

                    UnityEngine.Debug.Log(" STATUS: " + string.Join("/", st.ConvertAll<string>(a => a.ToString()).ToArray()));

                    // The face id is the unit's image string parsed as an int, followed by 0. An
                    // image string that is not an integer makes int.Parse throw.
                    sc.face.Add(int.Parse(dd.units[0].unitDatas.image));
                    sc.face.Add(0);

                    tl.Add(sc.Encode());
                }
            }

            return tl;
        }

        public void SetTagUnits(string pattern)
        {
            tags.AddRange(CreateTagUnits(pattern));
        }

        /// <summary>
        /// Returns the player entries first, then the enemy entries. For enemies, each slot
        /// produces a SpriteCode and a StatusCode.
        /// </summary>
        public List<string> CreateTagUnits(string pattern)
        {
            List<string> tl = new List<string>();

            tl.AddRange(CreateTagUnitsPlayer(pattern, false));

            // Counts only occupied enemy slots. Example: slot 0 empty and slots 1 and 2 filled
            // gives spawn values 0 and 1.
            int spawn = 0;
            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
            {
                SpriteCode spc = new SpriteCode();
                StatusCode sc = new StatusCode();
                sc.pattern = pattern;
                spc.num = sc.num = i;
                sc.side = 1;

                if (calc.battleParty[1].division[i] == null)
                {
                    // An empty slot emits both a disabled sprite and a disabled status whatever
                    // the pattern; for occupied slots the sprite is emitted only when the pattern
                    // is "Create".
                    spc.enable = sc.enable = false;
                    tl.Add(spc.Encode());
                    tl.Add(sc.Encode());
                }
                else
                {
                    DataSet.DivisionData dd = calc.battleParty[1].division[i];

                    spc.enable = sc.enable = true;
                    spc.spawn = spawn++;
                    spc.index = 0;
                    spc.name = dd.unique;
                    spc.image = dd.units[0].unitDatas.image;
                    spc.hits = 0;
                    // The marker for both codes comes from the enemy party member entry at the
                    // same slot index.
                    spc.marker = sc.marker = calc.battleParty[1].EnemyPartyData.member[i].mark;
                    spc.ailment = sc.ailment = new List<string>();

                    // Same size-to-number mapping as GetCameraPos. An unrecognised size leaves
                    // spc.size at its default.
                    switch (dd.units[0].unitDatas.size)
                    {
                    case "小":
                        spc.size = 0;
                        break;
                    case "中":
                        spc.size = 1;
                        break;
                    case "大":
                        spc.size = 2;
                        break;
                    case "巨":
                        spc.size = 3;
                        break;
                    }

                    List<int> st = FunctionDataSet.Instance.calcStatusF.GetStatus(dd);
                    sc.status.Add(st[0]);
                    sc.status.Add(st[1]);
                    sc.status.Add(st[2]);
                    sc.status.Add(st[3]);
                    sc.hp.Add(st[4]);
                    sc.hp.Add(st[6]);
                    sc.mp.Add(st[5]);
                    sc.mp.Add(st[7]);
                    sc.barrier = dd.hp.barrier;

                    UnityEngine.Debug.Log("自動ターゲット設定[" + i + "]=" + view.statusGroupCtrlEnemy.target);
                    sc.target = false;
                    // Only the slot equal to view.statusGroupCtrlEnemy.target is flagged, so at
                    // most one enemy carries target=true.
                    if (view.statusGroupCtrlEnemy.target == i)
                    {
                        sc.target = true;
                        UnityEngine.Debug.Log("ターゲット決定[" + i + "]：" + view.statusGroupCtrlEnemy.target);
                    }

                    sc.face.Add(int.Parse(dd.units[0].unitDatas.image));
                    sc.face.Add(0);

                    sc.pattern = pattern;
                    // A dead enemy is marked "Death"; a living one gets an empty life string.
                    sc.life = (dd.DEATH)? "Death" : string.Empty;

                    if (pattern == "Create")
                    {
                        tl.Add(spc.Encode());
                    }
                    tl.Add(sc.Encode());
                }
            }

            return tl;
        }

        // フィールドタグ生成

        public void InitBattleField()
        {
            // Clears the shared list; nothing else is reset.
            tags.Clear();
        }

        public void SetTagField()
        {
            tags.AddRange(CreateTagField());
        }

        public List<string> CreateTagField()
        {
            // Returns an empty list, so SetTagField adds nothing to tags.
            return new List<string>();
        }

        public List<string> TagDefend(bool se, DataSet.UnitData ud, bool cutin, bool friendlyFire, bool damagedPhase)
        {
            UnityEngine.Debug.Log("Tag生成：防御【" + ud.unique + "】");
            // Clears the shared tags field and returns that same list instance, so any caller
            // still holding it will see it empty.
            tags.Clear();
            return tags;
        }

        // 重複を除いたIDリストを返す
        private List<string> GetAilmentID(List<string> id)
        {
            // Removes duplicates and keeps the first occurrence order. Example: [A, B, A] becomes
            // [A, B].
            List<string> list = new List<string>();
            foreach (string s in id)
            {
                if (list.FindIndex(a => a == s) == -1)
                {
                    list.Add(s);
                }
            }
            return list;
        }

        /// <summary>
        /// アサルトチェインのカットインタグを作成して返す
        /// </summary>
        /// <param name="loc">チェインに参加するユニットの位置</param>
        /// <returns></returns>
        public string CreateAssaultCutinTag(List<int> loc)
        {
            UnityEngine.Debug.Log("アサルトチェインカットイン:" + string.Join("/", loc.ConvertAll<string>(a => a.ToString()).ToArray()));

            AssaultCutinCode acc = new AssaultCutinCode();
            acc.id = "AssaultCutin";

            for (int i = 0; i < loc.Count; i++)
            {
                // Each entry in loc is a player slot index. The cut-in image name is "bu_" plus
                // that unit's image.
                acc.image.Add("bu_" + calc.BTL_Player.division[loc[i]].units[0].unitDatas.image);

                int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == calc.BTL_Player.division[loc[i]].units[0].unitDatas.name);
                // The first unit in loc uses speciality[0] and every later unit uses
                // speciality[1]. A unit with no matching script entry gets a FindIndex result of
                // -1, which makes the indexer throw.
                if (i == 0)
                {
                    acc.voice.Add(view.LDunitScriptDataSet[scriptIdx].speciality[0]);
                }
                else
                {
                    acc.voice.Add(view.LDunitScriptDataSet[scriptIdx].speciality[1]);
                }
            }

            return CreateCutinTag(acc);
        }

        public string CreateCutinTag(AssaultCutinCode acc)
        {
            // Just encodes the code object given to it.
            return acc.Encode();
        }


        /// <summary>
        /// ＭＰ不足でアクションにならない行動を作成して返す
        /// </summary>
        /// <param name="n"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> CreateLackOfMpTagList(int n, FunctionDataSets.BattleCalcFunction.BTLInitiative data)
        {
            UnityEngine.Debug.Log("＋＋＋ＭＰ不足タグ作成[" + n + "番]＋＋＋");

            List<string> tl = new List<string>();
            // Produces one ActionCode flagged as lack. It changes no MP or HP; n is used only in
            // the log.
            ActionCode at = new ActionCode();

            at.index = "ATT[!Lack of MP!]";
            // side is 0 for a player attacker and 1 otherwise, and relative is the opposite value.
            at.side = (data.atk.PLAYER ? 0 : 1);
            at.relative = (!data.atk.PLAYER ? 0 : 1);
            at.type = 0;
            at.local = data.atk.legion;

            at.name = data.asd.datas.name;
            at.color = -1;  // icon[11]
            at.face = "BtlCutinSmall_" + data.atk.units[0].unitDatas.image;
            at.lack = true;
            at.hierarchy = 0;

            tl.Add(at.Encode());
            return tl;

        }


        /// <summary>
        /// アクティブスキルからアクションタグリストを作成（この中にユニットのステアップタグも含む）
        /// </summary>
        /// <param name="n"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<string> CreateActionTagList(int n, FunctionDataSets.BattleCalcFunction.BTLInitiative data)
        {
            // Effect ids treated as healing (hierarchy 3) and support (hierarchy 2) when assigning
            // categories below.
            List<string> Healskill = new List<string>{ "SB001", "SB002", "SB003" };
            List<string> Supportskill = new List<string>{ "SB004", "SB005", "SB006", "SF001" };

            UnityEngine.Debug.Log("＋＋＋[" + data.asd.datas.id + "]アクティブスキル実行[" + n + "番]＋＋＋");
            UnityEngine.Debug.Log(" 　攻撃者：" + data.atk.unique + " PT内位置:" + data.index + " スキル名：" + data.asd.datas.name);
            UnityEngine.Debug.Log(" 攻撃対象：" + data.def.unique);
            UnityEngine.Debug.Log(" 支援対象：" + (!(data.atkdef == null) ? data.atkdef.unique : "None.."));

            // Final encoded output. The lists below collect tags by hierarchy: 0 attack, 1
            // ailment, 2 support, 3 heal. The g lists hold attacker tags (one per effect), the d
            // lists hold target action tags and the s lists hold status tags, and they are merged
            // in hierarchy order at the end.
            List<string> aList = new List<string>();

            List<ActionCode> gaa = new List<ActionCode>();
            List<ActionCode> gaf = new List<ActionCode>();
            List<ActionCode> gas = new List<ActionCode>();
            List<ActionCode> gah = new List<ActionCode>();

            List<ActionCode> daa_nextline = new List<ActionCode>();
            List<ActionCode> daf_nextline = new List<ActionCode>();
            List<ActionCode> das_nextline = new List<ActionCode>();
            List<ActionCode> dah_nextline = new List<ActionCode>();

            List<StatusCode> sap_nextline = new List<StatusCode>();
            List<StatusCode> saf_nextline = new List<StatusCode>();
            List<StatusCode> sas_nextline = new List<StatusCode>();
            List<StatusCode> sah_nextline = new List<StatusCode>();

            // sp0 carries the gauge scale of the acting side and sp1 that of the other side. Both
            // are encoded last, after all action tags.
            SpecialCode sp0 = new SpecialCode();
            SpecialCode sp1 = new SpecialCode();


            // ヒエラルキー別のパーティクル数

        	List<int> dnum = DataSetDef.SetInitialize<int>(4, 0);

            // カットインの前に発動させる

            UnityEngine.Debug.Log("アサルトチェインタグ作成:" + view.viewCutin);
            // The assault chain cut-in is added before any action tag, and only when cut-ins are
            // enabled, a chain is active and this actor's index is the first entry of
            // assaultChainList.
            if (view.viewCutin)
            {
                UnityEngine.Debug.Log("  .flgAssaultchain =" + FunctionDataSet.Instance.battleCalcF.flgAssaultchain);
                if (FunctionDataSet.Instance.battleCalcF.flgAssaultchain)
                {
                    UnityEngine.Debug.Log("  .assaultChainList=" + FunctionDataSet.Instance.battleCalcF.assaultChainList[0] + "/" + data.index);
                }
                if (FunctionDataSet.Instance.battleCalcF.flgAssaultchain && FunctionDataSet.Instance.battleCalcF.assaultChainList[0] == data.index)
                {
                    aList.Add(CreateAssaultCutinTag(FunctionDataSet.Instance.battleCalcF.assaultChainList));
                }
            }

            //////////////////////////////////////////////////////////
        	//
        	// ＭＰを減らそう
        	//

            data.atk.mp.now -= (data.sw >= 2)? 0 : data.asd.mp;
            // The deduction just above waives the cost when data.sw is 2 or more. Otherwise a
            // skill costing 12 used with 30 MP leaves 18. The value is not clamped, so it can go
            // negative.
            UnityEngine.Debug.Log("　消費ＭＰ：" + data.asd.mp + "　現在値：" + data.atk.mp.now);

            ActionCode Aat = new ActionCode();
            ActionCode Fat = new ActionCode();


            // Unit起動のスペシャルゲージ画像制御コード作成
            
            sp0.side = ((data.atk.PLAYER)? 0 : 1);
            // sp1 always takes the side opposite to sp0.
            sp1.side = ((data.atk.PLAYER)? 1 : 0);

            // 敵側の発動で、分類１のスキルの場合はゲージを制限する

            if (data.atk.dominion != 0 && data.asd.datas.classification == 1)
            {
                // When a non-player side fires a classification-1 skill, sp0 starts with the enemy
                // gauge computed from -1000 and is marked limit. The attacker gauge scale is
                // appended after it later.
                sp0.sp = calc.BTL_Enemy.CalcGauge(-1000);
                sp0.limit = true;
            }
                
            // Numbers the panels shown on the attacker tag across all effects of this skill.
            int countCutin = 0;

            // Per-target panel counters indexed by the target's legion. Each panel added to a
            // target tag takes the next number for that legion.
            List<int> cmdpanel = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);

            // Index i walks defDataList and asd.datas.effect together, so the two lists must line
            // up entry for entry. Null entries, and entries without defData, produce no attacker
            // tag for that effect.
            for (int i = 0; i < data.atk.units[0].work.com.defDataList.Count; i++)
            {
                if (data.atk.units[0].work.com.defDataList[i] == null)
                {
                    continue;
                }
		        if (data.atk.units[0].work.com.defDataList[i].defData == null)
                {
                    continue;
                }

                //////////////////////////////////////////////////////////
            	//
	            // エフェクトListのエフェクトタグ生成
    	        //

                UnityEngine.Debug.Log("アクティブスキルエフェクト：" + data.atk.units[0].work.com.asd.datas.effect[i].name);
                // A fresh attacker tag is made for each effect. Aat is declared outside the loop,
                // so after the loop it still holds the last effect's tag.
                Aat = new ActionCode();

                // Example index: "ATT[0]-Eff:SA001" for the first effect with id SA001.
                Aat.index = string.Format("ATT[{0}]-Eff:{1}", i, data.atk.units[0].work.com.asd.datas.effect[i].id);
                Aat.side = ((data.atk.PLAYER)? 0 : 1 );
                Aat.type = 0;
                Aat.attack = data.asd.datas.category;
                Aat.local = data.atk.legion;                                                // ユニットが分かるのか

                Aat.name = data.asd.datas.name;
                // The color is the single character at position 11 of the icon string, parsed as
                // an int. An empty icon gives -1, and a shorter or non-digit icon makes Substring
                // or Parse throw.
                Aat.color = (!string.IsNullOrEmpty(data.asd.datas.icon))? int.Parse(data.asd.datas.icon.Substring(11, 1)) : -1;
                Aat.face = "bc_" + data.atk.units[0].unitDatas.image;

                // ＳＴ効果を保存

                Aat.effect.Add(data.atk.units[0].work.com.asd.datas.effect[i].id);

                // 戦闘ボイス取得

                Aat.voice = data.asd.datas.voice[UnityEngine.Random.Range(0, 3)];


                // アサルトチェインカットイン対象スキルに加える条件
                // 　　　・プローブマグナ表示設定がＯＮの場合
                // 　　　・アサルトチェインフラグが立っている場合

                if (view.viewCutin && FunctionDataSet.Instance.battleCalcF.flgAssaultchain && FunctionDataSet.Instance.battleCalcF.assaultChainList[0] == data.index)
                {
                    // Under an assault chain only the first effect is flagged for the cut-in.
                    Aat.cutin = ((i == 0)? true : false);
                }

                //////////////////////////////////////////////////////////
            	//
	            // targetが敵、味方、かを設定
    	        //

                if (data.atk.units[0].work.com.defDataList[i].defData[0].friendlyAttack)
                {
                    Aat.relative = ((data.atk.PLAYER)? 0 : 1 );     // 味方チーム
                }
                else
                {
                    Aat.relative = ((data.atk.PLAYER)? 1 : 0 );     // 敵チーム
                }
                
                //////////////////////////////////////////////////////////
            	//
	            // アクションタグ用の攻撃種別、画像、音などのデータ処理、色設定も
    	        //

                if (data.atk.units[0].work.com.asd.datas.effect[i].id.IndexOf("SA") != -1)     // モードエフェクトがＳＡ
                {
                    Aat.category = "攻撃";
                    Aat.particle = data.asd.datas.fx1[0];
                    Aat.sound = data.asd.datas.sound1[0];
                    Aat.hierarchy = 0;
                }
                if (data.atk.units[0].work.com.asd.datas.effect[i].id.IndexOf("SE") != -1)     // モードエフェクトがＳＥ
                {
                    Aat.category = "異常";
                    Aat.particle = data.asd.datas.fx1[0];
                    Aat.sound = data.asd.datas.sound1[0];
		            Aat.hierarchy = 1;
                    
                    // An ailment aimed at a primary target that is already dead is switched off.
                    if (data.def.DEATH)
                    {
                        Aat.off = true;
                    }
                }
                if (Healskill.Contains(data.atk.units[0].work.com.asd.datas.effect[i].id))     // モードエフェクトがSB
                {
                    Aat.category = "回復";
                    Aat.particle = data.asd.datas.fx2[0];
                    Aat.sound = data.asd.datas.sound2[0];
		            Aat.hierarchy = 3;
                }
                if (Supportskill.Contains(data.atk.units[0].work.com.asd.datas.effect[i].id) ||
                    data.atk.units[0].work.com.asd.datas.effect[i].id.IndexOf("SC") != -1)     // モードエフェクトがSC
                {
                    Aat.category = "支援";
                    Aat.particle = data.asd.datas.fx2[0];
                    Aat.sound = data.asd.datas.sound2[0];
		            Aat.hierarchy = 2;
                }
                // Disabling particles in the view clears the particle name but keeps the sound.
                if (!view.particle)
                {
                    Aat.particle = string.Empty;
                }

                //////////////////////////////////////////////////////////
            	//
	            // アサルトチェインのパネル処理
    	        //

                if (i == 0 && data.atk.dominion == 0 &&
                    FunctionDataSet.Instance.battleCalcF.RATE_ASSAULTCHAIN > 0 && FunctionDataSet.Instance.battleCalcF.assaultChainList.Contains(data.atk.legion))
                {
                    // The chain bonus panel appears on the first effect of a player-side unit
                    // whose legion is in the chain list. The rate is divided by 10 with integer
                    // division, so 155 shows as "Bonus+15%".
                    Aat.panels.Add("Bonus+" + (FunctionDataSet.Instance.battleCalcF.RATE_ASSAULTCHAIN / 10) + "%");
                    Aat.panelNumber = countCutin++;
                }


		        //////////////////////////////////////////////////////////
		        //
        		// スキル対象別のアクションタグ生成
        		// 
                //
                // ＢＴＬＤＡＴＡ  scopesに選択したユニットを渡しておけばその通りになるか

		        List<int> attriCont = DataSetDef.SetInitialize<int>(10, 0);     // 攻撃用属性補正値が入る
    		    // Both lists are sized 10 and indexed by lgn, which can reach legion +
    		    // PARTYDATA_BATTLEMEMBER when both sides are targeted.
    		    List<int> checkCont = DataSetDef.SetInitialize<int>(10, 0);     // そのタグで選択したユニットが何個いるか

                // 攻撃スキルはスキル名パネルを表示
                if (Aat.category == "攻撃" && CheckPanelViewEffectID(data.atk.units[0].work.com.asd.datas.effect[i].id))
                {
                    // Attack effects show their own name panel unless the id is listed in
                    // hideIDList.
                    Aat.panels.Add(data.atk.units[0].work.com.asd.datas.effect[i].name);
                }

        		// Set when any target tag of this effect should be emitted. The first effect
        		// forces it true for each hit.
        		bool fldef = false;                                             // 有効状態になったかどうか
                // Counts emitted target tags for this effect and becomes each tag's hit number, so
                // hits are numbered 0, 1, 2 and so on.
                int targetCount = 0;

                List<DataSet.DivisionData> listPlayer = null;
                List<DataSet.DivisionData> listEnemy = null;
    
                // atkNum is the number of targets to walk. atkMode counts the party-wide target
                // groups found, and 2 means both sides are hit.
                int atkNum = 0;
                int atkMode = 0;

                // tarPartyを攻撃対象にする場合、/////////////////////////////// 【生存キャラ数】 ///////////

                if (data.atk.units[0].work.com.defDataList[i].defData[0].tarParty != null)
                {
                    // A party-wide target is expanded by SetAttackTarget into listPlayer; each
                    // member adds one to atkNum.
                    FunctionDataSet.Instance.battleCalcF.SetAttackTarget(new List<DataSet.PartyData> { data.atk.units[0].work.com.defDataList[i].defData[0].tarParty }, out listPlayer, true);

                    UnityEngine.Debug.Log("攻撃陣営：" + string.Join("/", listPlayer.ConvertAll<string>(a => a.unique).ToArray()));

                    atkNum += listPlayer.Count;
                    atkMode++;
                }
                // A second defData entry with its own party target fills listEnemy. When both
                // groups are present, atkMode reaches 2.
                if (data.atk.units[0].work.com.defDataList[i].defData.Count == 2)
                {
                    if (data.atk.units[0].work.com.defDataList[i].defData[1].tarParty != null)
                    {
                        FunctionDataSet.Instance.battleCalcF.SetAttackTarget(new List<DataSet.PartyData> { data.atk.units[0].work.com.defDataList[i].defData[1].tarParty }, out listEnemy, true);

                        UnityEngine.Debug.Log("攻撃陣営：" + string.Join("/", listEnemy.ConvertAll<string>(a => a.unique).ToArray()));

                        atkNum += listEnemy.Count;
                        atkMode++;
                    }
                }

                // Without party-wide targets, each defData entry is one target. atkMode becomes 2
                // once both a dominion-0 target and a non-zero one have been seen. Example:
                // dominions [0, 1] give 2, while [1, 1] leave 0.
                if (listPlayer == null && listEnemy == null)
                {
                    atkNum = data.atk.units[0].work.com.defDataList[i].defData.Count;

	                bool pl = false;
	                bool em = false;
	                for (int j = 0; j < data.atk.units[0].work.com.defDataList[i].defData.Count; j++)
	                {
		                if (data.atk.units[0].work.com.defDataList[i].defData[j].def.dominion == 0)
		                {
			                pl = true;
		                }
		                else
		                {
			                em = true;
		                }
		                if (pl)
		                {
			                if (em)
			                {
				                atkMode = 2;
			                }
		                }
	                }
                }

                UnityEngine.Debug.Log(".defData.Count=" + data.atk.units[0].work.com.defDataList[i].defData.Count);

                // ////////////////////////////////////////////////////////////// 【攻撃対象ユニット数分】 /////////
                // atkNumが攻撃対象の合計数、jはターゲットリストにある数のインデックス０からの数

                for (int j = 0; j < atkNum; j++)
                {
                    DataSet.DivisionData cmdDef;

                    DataSet.BattleSkillWork.BTLDefData bd;

                    // 味方・敵列パーティデータがある場合

                    if ((listPlayer != null && listPlayer.Count > 0) || (listEnemy != null && listEnemy.Count > 0))
                    {

                        // Player-group members come first, then enemy-group members, and j indexes
                        // this joined list. Every unit in this branch reuses the results in
                        // defData[0].
                        List<DataSet.DivisionData> tdef = new List<DataSet.DivisionData>();

                        if (listPlayer != null && listPlayer.Count > 0) tdef.AddRange(listPlayer);
                        if (listEnemy != null && listEnemy.Count > 0) tdef.AddRange(listEnemy);
                        
                        UnityEngine.Debug.Log("環境＋＋");
                        cmdDef = tdef[j];

                        bd = data.atk.units[0].work.com.defDataList[i].defData[0];

                    }
                    else
                    {

					    UnityEngine.Debug.Log("通常＋＋");
                        // Here each j has its own defData entry. The target is com.def2 when set,
                        // otherwise the entry's own def.
                        bd = data.atk.units[0].work.com.defDataList[i].defData[j];

                        cmdDef = (data.atk.units[0].work.com.def2 == null)? bd.def : data.atk.units[0].work.com.def2;       // defDataのdef2が設定されていない場合
                    }
                    
                    // A null entry skips the target entirely, with no tag and no HP change.
                    if (bd == null)
                    {
                        continue;
                    }

                    UnityEngine.Debug.Log("└スキルエフェクト DefData [defDataList:" + i + "][defData:" + j + "]");
                    UnityEngine.Debug.Log("　実行スキルID：" + string.Join("/", bd.execId.ConvertAll<string>(a => a).ToArray()));
                    UnityEngine.Debug.Log("　属性：" + bd.attri);
                    UnityEngine.Debug.Log("　属性相性値：" + bd.attriVal);
                    if (bd.tarParty != null) UnityEngine.Debug.Log("　対象ユニット（パーティ）：" + bd.tarParty.unique); else UnityEngine.Debug.Log("　対象ユニット：" + cmdDef.unique);
                    // This log reads condFlg[0] to condFlg[11], so the list needs at least twelve
                    // entries.
                    UnityEngine.Debug.Log("　対象の状態[" + bd.condFlg.Count + "]：" + string.Format("重撃:{0}/暗闇:{1}/麻痺:{2}/遠隔:{3}/飛行:{4}/看破:{5}/潜伏:{6}/必殺:{7}/見切:{8}/魅了:{9}/間隙:{10}/眠り:{11}"
                                                                             , bd.condFlg[0], bd.condFlg[1], bd.condFlg[2], bd.condFlg[3], bd.condFlg[4], bd.condFlg[5],
                                                                               bd.condFlg[6], bd.condFlg[7], bd.condFlg[8], bd.condFlg[9], bd.condFlg[10], bd.condFlg[11]));
                    UnityEngine.Debug.Log("　必殺値：" + bd.deadlyVal);
                    UnityEngine.Debug.Log("　Hit：" + bd.hit);
                    UnityEngine.Debug.Log("　Critical：" + bd.critical);
                    UnityEngine.Debug.Log("　Block：" + bd.block);
                    UnityEngine.Debug.Log("　Resist：" + bd.resist);
                    UnityEngine.Debug.Log("　damageHP：" + bd.damageHP[0]);
                    UnityEngine.Debug.Log("　damageMP：" + bd.damageMP[0]);
                    UnityEngine.Debug.Log("　PartyData：" + ((bd.tarParty != null)? bd.tarParty.unique : "Null"));

                    UnityEngine.Debug.Log("NegateSkill状態");

                    // 戻値は[0]攻撃、[1]反撃、[2]カウンター
                    // スキルチェック は効果自体を受け付けない場合の処理（反射・無効とかも）
                    // タグに追加するのは「ある」、「ない」と、対象のどっちから見た文章なのかをチェック

                    string tar = (bd.tarParty != null && bd.tarParty.index > DataSetDef.NONINDEX) ? bd.tarParty.unique : cmdDef.unique;


                    UnityEngine.Debug.Log("対象：" + tar + "    RUNNegateSkill  CheckRun  " +
                                           string.Join(", ", bd.negateSkill.Select((value, index) => string.Format("[{0}]{1}", index, value.CheckRun)).ToArray()));
                    UnityEngine.Debug.Log("対象：" + tar + "    RUNNegateSkill  flgEnable  " +
                                            string.Join(", ", bd.negateSkill.Select((value, index) => string.Format("[{0}]{1}", index, value.flgEnable)).ToArray()));

                    
                    // ＳＡ１の場合はタグ作成の前に初撃があるかどうか確認し、あればとタグ加え返す

                    if (bd.execId.IndexOf("SA001") != -1)
                    {
                        // damageCounter codes: -1 is no counter, -2 is evaded (one 反撃回避 panel), -3
                        // is negated (negate panel plus カウンター, each numbered), and any other value
                        // is damage to add. Example: [-1, 30, 20] gives valCounter 50.
                        int valCounter = 0;

                        UnityEngine.Debug.Log("反撃効果：" + bd.damageCounter.Count);

                        for (int k = 0; k < bd.damageCounter.Count; k++)        // 対象数分
                        {
                            UnityEngine.Debug.Log("反撃ダメージ[" + k + "]：" + bd.damageCounter[k]);
                            switch(bd.damageCounter[k])
                            {
                            case -1:        // カウンター無し -1
                                break;

                            case -2:        // 回避 -2
                                    // 反撃回避
                                if (!Aat.panels.Contains("反撃回避"))
                                {
                                    Aat.panels.Add("反撃回避");
                                }
                                break;

                            case -3:        // "無効 -3"
                                if (!Aat.panels.Contains(DataSetDef.STR_BATTLECALCF_NEGATE[1]))
                                {
                                    Aat.panels.Add(DataSetDef.STR_BATTLECALCF_NEGATE[1]);
                                    Aat.panelNumber = countCutin++;
                                    Aat.panels.Add("カウンター");
                                    Aat.panelNumber = countCutin++;
                                    UnityEngine.Debug.Log("(0)無敵パネル追加[" + data.atk.unique + "]：" + string.Join("/", Aat.panels.ConvertAll<string>(a => a).ToArray()));
                                }
                                break;

                            default:
                                valCounter += bd.damageCounter[k];
                                break;
                            }
                        }
                        if (valCounter > 0)
                        {
                            // Aat.main holds two strings that both start at the counter total;
                            // later counters or self-destruct damage are added to both.
                            if (Aat.main.Count == 0)
                            {
                                Aat.main.Add(valCounter.ToString());
                                Aat.main.Add(valCounter.ToString());
                            }
                            else
                            {
                                Aat.main[0] = (int.Parse(Aat.main[0]) + valCounter).ToString();
                                Aat.main[1] = (int.Parse(Aat.main[1]) + valCounter).ToString();
                            }

                            Aat.viewMode = 0;                                                           // 反撃ダメージはＨＰ減少で表示

                            // ＳＣ情報
                            int Sdamage = valCounter;
                            // DecSC026 may reduce the counter damage through its out value before
                            // it is dealt to the attacker; any damage then removes the attacker's
                            // barrier skills.
                            FunctionDataSet.Instance.battleCalcF.DecSC026(data.atk.units[0].work.com.pdatk, data.atk, Sdamage, true, out Sdamage);
                            data.atk.hp.Damage(Sdamage);

                            FunctionDataSet.Instance.skillsControlF.DelBarrierSkillAll(data.atk);
                        }
                    }

                    // カウンターバリアー
                    bool counterBarrier = false;

                    // Set when an SA009 to SA012 effect is negated. The miss check further down
                    // then leaves this hit undisplayed.
                    bool flgInvincible = false;             // 無敵中フラグ


                    // アクション効果回り（攻撃から支援）

                    for (int k = 0; k < bd.damageHP.Count; k++)
                    {
                        // Once the target is dead, its remaining hits after the first are skipped.
                        if (k > 0 && cmdDef.DEATH)
                        {
                            // 吸収スキル含めるとダメージ表示とHP減算処理見直し必要！
                            continue;
                        }


                        Fat = new ActionCode();
                        // Under an assault chain every target tag of the chain leader is flagged
                        // for the cut-in, not only the first one.
                        if (view.viewCutin && FunctionDataSet.Instance.battleCalcF.flgAssaultchain && FunctionDataSet.Instance.battleCalcF.assaultChainList[0] == data.index)
                        {
                            Fat.cutin = true;
                        }
                        else
                        {
                            Fat.cutin = false;
                        }
                        // Recreated for every hit, so at most one hit voice and one cure voice can
                        // be set per hit.
                        List<bool> playVoice = DataSetDef.SetInitialize<bool>(2, false);

                        // Example index: "DEF[1.0]-Eff:SE002" for effect 1 against its first
                        // target.
                        Fat.index = string.Format("DEF[{0}.{1}]-Eff:{2}", i, j, data.atk.units[0].work.com.asd.datas.effect[i].id);
                        Fat.type = 1;
                        Fat.local = cmdDef.legion;

                        Fat.effect.AddRange(bd.execId);

                        Fat.side = ((cmdDef.PLAYER)? 0 : 1 );

                        // When both sides are targeted, relative follows the target's own side;
                        // otherwise it follows this entry's friendlyAttack flag.
                        if (atkMode == 2)     // 敵味方両方が対象の場合は、対象の陣営をそのまま使う
                        {
                            Fat.relative = Fat.side;
                        }
                        else if (bd.friendlyAttack)
                        {
                            Fat.relative = ((data.atk.PLAYER)? 0 : 1 );     // 味方チーム
                        }
                        else
                        {
                            Fat.relative = ((data.atk.PLAYER)? 1 : 0 );     // 敵チーム
                        }


                        //////////////////////////////////////////////////////////
                    	//
	                    // 効果、回復、支援ユニットにもダメージタグをアクションタグリストに加える
                        // 支援の場合はtarget設定も続けて行う

                        string effectId = data.atk.units[0].work.com.asd.datas.effect[i].id;
                        
                        
                        if (effectId.IndexOf("SA") != -1)     // モードエフェクトがＳＡ
                        {
                            UnityEngine.Debug.Log("SA 攻撃グループ");

                            Fat.category = "攻撃";
                            // With displayTarget 2, only the first target gets the particle and
                            // sound, which avoids repeating them on every target.
                            if (data.asd.datas.displayTarget != 2 || j == 0)
                            {
                                Fat.particle = data.asd.datas.fx1[1];
                                Fat.sound = data.asd.datas.sound1[1];
                            }

                            Fat.hierarchy = 0;

                            if (bd.RUNNegateSkill != 1)     // 無効以外が返ったら処理
                            {
                                // Random.Range(0, 99) returns 0 to 98, so a player target speaks
                                // one of hit[0] to hit[2] on 25 of 99 draws.
                                if (cmdDef.PLAYER && UnityEngine.Random.Range(0, 99) < 25 && !playVoice[0] == true)
                                {
                                    playVoice[0] = true;
                                    int lineIdx = UnityEngine.Random.Range(0, 3);
                                    int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == cmdDef.units[0].unitDatas.name);
                                    Fat.voice = view.LDunitScriptDataSet[scriptIdx].hit[lineIdx];
                                }
                            }
                            else
                            {
                                // A negated hit from one of these four effects marks the target as
                                // invincible for the miss logic below.
                                if (effectId == "SA009" || effectId == "SA010" || effectId == "SA011" || effectId == "SA012")
                                {
                                    flgInvincible = true;
                                    UnityEngine.Debug.Log("[" + k + "]無敵中(HP吸収||MP吸収||MP攻撃||HM攻撃)[" + effectId + "]");
                                }
                            }

                        }
                        if (effectId.IndexOf("SE") != -1)     // モードエフェクトがＳＥ
                        {
                            Fat.category = "異常";
                            if (data.asd.datas.displayTarget != 2 || j == 0)
                            {
                                Fat.particle = data.asd.datas.fx1[1];
                                Fat.sound = data.asd.datas.sound1[1];
                            }
                            Fat.hierarchy = 1;

                            fldef = true;

                            // The ailment tag is turned off when the primary target is dead, or
                            // when the attacker's SA001 flag is set and this target is not in
                            // divSA001 (matched by dominion and index).
                            if (data.def.DEATH || 
                                (data.atk.units[0].work.com.flgSA001 && data.atk.units[0].work.com.divSA001.Find(a => a.dominion == cmdDef.dominion && a.index == cmdDef.index) == null))
                            {
                                Fat.off = true;
                            }

                            if (bd.RUNNegateSkill != 1)     // 無効以外が返ったら処理
                            {
                                if (cmdDef.PLAYER && string.IsNullOrEmpty(Fat.voice) && UnityEngine.Random.Range(0, 99) < 25 && !playVoice[0])
                                {
                                    playVoice[0] = false;
                                    int lineIdx = UnityEngine.Random.Range(0, 3);
                                    int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == cmdDef.units[0].unitDatas.name);
                                    Fat.voice = view.LDunitScriptDataSet[scriptIdx].hit[lineIdx];
                                }
                            }
                        }
                        if (Healskill.Contains(effectId))     // モードエフェクトがSB
                        {
                            Fat.category = "回復";
                            if (data.asd.datas.displayTarget != 2 || j == 0)
                            {
                                Fat.particle = data.asd.datas.fx2[1];
                                Fat.sound = data.asd.datas.sound2[1];
                            }
                            Fat.hierarchy = 3;

                            // A heal voice plays only when the target is a different unit on the
                            // player side, on a 25-in-99 draw, using cure[0] or cure[1].
                            if (data.atk.units[0].id != cmdDef.units[0].id &&
                                cmdDef.PLAYER && UnityEngine.Random.Range(0, 99) < 25 && !playVoice[1] == true)
                            {
                                playVoice[1] = true;
                                int lineIdx = UnityEngine.Random.Range(0, 2);
                                int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == cmdDef.units[0].unitDatas.name);
                                Fat.voice = view.LDunitScriptDataSet[scriptIdx].cure[lineIdx];
                            }
                        }
                        if (Supportskill.Contains(effectId) ||
                            effectId.IndexOf("SC") != -1)     // モードエフェクトがSC
                        {
                            Fat.category = "支援";
                            if (data.asd.datas.displayTarget != 2 || j == 0)
                            {
                                Fat.particle = data.asd.datas.fx2[1];
                                Fat.sound = data.asd.datas.sound2[1];
                            }
                            Fat.hierarchy = 2;
                            // Support always faces the target's own side, overriding the relative
                            // chosen above.
                            Fat.relative = ((cmdDef.PLAYER)? 0 : 1 );
                            fldef = true;


                        }

                        // あたった場合、回避された場合、？

                        StatusCode sc;


                        // スキルでモードが決まる（ダメージ：0、回復・蘇生：2、ＭＰ：3）、-1でスキル効果なし

                        int viewMode = -1;
                        
                        // _dmgMAIN is this hit's main HP change (negative values heal), _dmgMP is
                        // the MP change from SB003, and _dmgEM is MP damage carried by an SA001
                        // attack.
                        int _dmgMAIN = 0;
                        int _dmgMP = 0;
                        int _dmgEM = 0;
                         
                        // Filled from damageAdd later in the same hit, after the display total has
                        // been summed, so it enters the HP change but not attriCont.
                        int added = 0;

                        bool flgF = false;                                              // ダメージ表示するかどうか

                        List<int> DAMAGE = new List<int>();
                        List<int> attributes = new List<int>();

                        if (bd.execId.IndexOf("SA001") != -1)        // 必ず攻撃なのは変わらない
                        {
                            UnityEngine.Debug.Log("＋＋攻撃＋＋");
                            viewMode = 0;
                            _dmgMAIN = bd.damageHP[k];
                            fldef = flgF = true;

                            // A negated attack shows the negate panel and deals no main damage.
                            if (bd.RUNNegateSkill == 1)
                            {
                                Fat.panels.Add(DataSetDef.STR_BATTLECALCF_NEGATE[1]);
                                _dmgMAIN = 0;

                                Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                UnityEngine.Debug.Log("(1)無敵パネル追加[" + bd.def.unique + "]：" + string.Join("/", Fat.panels.ConvertAll<string>(a => a).ToArray()));
                            }
                            else
                            {
                                UnityEngine.Debug.Log(" data.atk.units[0].work.CalcAC012[0]=" + data.atk.units[0].work.CalcAC012[0]);
                                UnityEngine.Debug.Log(" data.atk.units[0].work.CalcSA012[0]=" + data.atk.units[0].work.CalcSA012[0]);
                                UnityEngine.Debug.Log(" data.atk.units[0].work.CalcAC011[0]=" + data.atk.units[0].work.CalcAC011[0]);
                                UnityEngine.Debug.Log(" data.atk.units[0].work.CalcSA011[0]=" + data.atk.units[0].work.CalcSA011[0]);

                                if (bd.damageMP[k] != 0)
                                {
                                    _dmgEM = bd.damageMP[k];
                                }

                                // Each positive value in damageSub[k].val[0] to [5] adds a damage
                                // entry and its attribute. Example: val [10, 0, 5, 0, 0, 0] gives
                                // DAMAGE [10, 5] and attributes [AT0, AT2].
                                for (int g = 0; g < bd.damageSub[k].val.Count; g++)
                                {
                                    UnityEngine.Debug.Log("属性撃ダメージ[" + g + "]：" + bd.damageSub[k].val[g]);
                                }

                                if (bd.damageSub[k].val[0] > 0)        // 炎属性
                                {
                                    UnityEngine.Debug.Log("＋＋炎撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[0]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT0);

                                    fldef = flgF = true;
                                }
                                if (bd.damageSub[k].val[1] > 0)        // 水属性
                                {
                                    UnityEngine.Debug.Log("＋＋水撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[1]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT1);

                                    fldef = flgF = true;
                                }
                                if (bd.damageSub[k].val[2] > 0)        // 風属性
                                {
                                    UnityEngine.Debug.Log("＋＋風撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[2]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT2);

                                    fldef = flgF = true;
                                }
                                if (bd.damageSub[k].val[3] > 0)        // 土属性
                                {
                                    UnityEngine.Debug.Log("＋＋土撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[3]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT3);

                                    fldef = flgF = true;
                                }
                                if (bd.damageSub[k].val[4] > 0)        // 光属性
                                {
                                    UnityEngine.Debug.Log("＋＋光撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[4]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT4);

                                    fldef = flgF = true;
                                }
                                if (bd.damageSub[k].val[5] > 0)        // 闇属性
                                {
                                    UnityEngine.Debug.Log("＋＋闇撃＋＋");
                                    DAMAGE.Add(bd.damageSub[k].val[5]);
                                    attributes.Add((int)DataSetDef.ATTRIBUTE.AT5);

                                    fldef = flgF = true;
                                }
                            }
                        }
                        if (bd.execId.IndexOf("SB002") != -1)        // 蘇生
                        {
                            UnityEngine.Debug.Log("＋＋蘇生＋＋");
                            viewMode = 2;    // 回復時は別途のモードで表示
                            _dmgMAIN = bd.damageHP[k];
                            fldef = flgF = true;
                            // Reviving a dead target tags the tag "Resuscitation". The target is
                            // still dead at this point because HP is applied later.
                            if (cmdDef.DEATH)
                            {
                                Fat.life = "Resuscitation";
                            }
                            
                        }
                        if (bd.execId.IndexOf("SB001") != -1)         // 回復
                        {
                            UnityEngine.Debug.Log("＋＋回復＋＋");
                            viewMode = 2;    // 回復時は別途のモードで表示
                            _dmgMAIN = bd.damageHP[k];
                            fldef = flgF = true;
                            // Any hit whose execId holds SB001 on a target that is still dead is
                            // dropped here, with no tag and no HP change, even when SB002 is also
                            // present.
                            if (cmdDef.DEATH)
                            {
                                continue;
                            }
                        }

                        // The MP effect of SB003 is applied only on the first hit. A dead target
                        // with SB002 present is dropped here.
                        if (k == 0 && bd.execId.IndexOf("SB003") != -1)         // SB003を先に処理
                        {
                            UnityEngine.Debug.Log("＋＋練気＋＋：" + bd.damageMP[k]);
                            viewMode = 3;    // ＭＰの変化はＭＰモードで表示
                            _dmgMP = bd.damageMP[k];
                            fldef = flgF = true;

                            if (cmdDef.DEATH && bd.execId.IndexOf("SB002") != -1)
                            {
                                continue;
                            }

                        }

                        // An empty skill list, or an SA001 hit with checkMiss 1, counts as a miss
                        // that still carries damageHP. It is displayed only if the target was not
                        // marked invincible above.
                        if (bd.execId == null || bd.execId.Count == 0 ||
                            (bd.execId.IndexOf("SA001") != -1 && bd.checkMiss[k] == 1)) // skillIdが無い（SA001で外れ）場合はダメージ＋追撃
                        {
                            UnityEngine.Debug.Log("＋＋ミス＋＋:" + string.Join("/", bd.execId.ConvertAll<string>(a => a).ToArray()));

                            _dmgMAIN = bd.damageHP[k];
                            UnityEngine.Debug.Log("無敵中のミス(HP吸収||MP吸収||MP攻撃||HM攻撃)：" + flgInvincible);
                            if (flgInvincible == false)
                            {
                                fldef = flgF = true;
                            }
                        }
                        UnityEngine.Debug.Log("　　※メインHPダメージ値：" + _dmgMAIN);

                        // The first effect always produces target tags, even when no branch above
                        // set fldef.
                        if (i == 0)
                        {
                            fldef = true;
                        }
                        if (fldef)
                        {
                            Fat.active = fldef;

                            // Category 0 is shown as 物理 and anything else as 術式.
                            Fat.damageMode = (data.asd.datas.category == 0) ? "物理" : "術式";

                            Fat.target.Add(data.atk.legion);
                            Fat.hit = targetCount;

                            // When both sides are targeted, enemy legions are shifted by
                            // PARTYDATA_BATTLEMEMBER. Example with 5 members: enemy legion 2 uses
                            // slot 7, so it never shares a combo counter with player legion 2.
                            int lgn = ((atkMode == 2 && Fat.side == 1)? cmdDef.legion + DataSetDef.PARTYDATA_BATTLEMEMBER : cmdDef.legion);

                            if (flgF)
                            {
                                UnityEngine.Debug.Log("ダメージ表示(viewMode):" + viewMode);
                                
                                // このブロックはダメージ表示部分の判別処理が連なっているもの
                                // ダメージを与えるパターンのユニット数　

                                if (viewMode == -1)     // スキル効果なし
                                {
UnityEngine.Debug.Log("RUNNegateSkill=" + bd.RUNNegateSkill);
                                    if (bd.RUNNegateSkill == 1)
                                    {
                                        Fat.panels.Add(DataSetDef.STR_BATTLECALCF_NEGATE[1]);

                                        Fat.panelNumber = cmdpanel[cmdDef.legion]++;

                                        UnityEngine.Debug.Log("(2)無敵パネル追加[" + bd.def.unique + "]：" + string.Join("/", Fat.panels.ConvertAll<string>(a => a).ToArray()));
                                    }
                                    else
                                    {
                                        if (bd.RUNNegateSkill == 2)
                                        {
                                            Fat.panels.Add(DataSetDef.STR_BATTLECALCF_NEGATE[2]);

                                            Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                        }
                                        else
                                        {
                                            UnityEngine.Debug.Log("cmdDef=" + cmdDef.unique);
                                            if (!cmdDef.DEATH)
                                            {

                                                // 備忘録
                                                // 物理ＳＴで色分けしたい

                                                UnityEngine.Debug.Log("data.atk.units[0].work.com.flgSA001=" + data.atk.units[0].work.com.flgSA001);
                                                if (!data.atk.units[0].work.com.flgSA001)
                                                {
                                                    UnityEngine.Debug.Log("レジスト＆ブロック");
                                                    if (bd.execId == null || bd.execId.Count == 0)           // スキルなしは防御系
                                                    {
                                                        if (bd.ListRes[k])
                                                        {
                                                            Fat.panels.Add("レジスト");
                                                        }
                                                        if (bd.ListBlo[k])
                                                        {
                                                            Fat.panels.Add("ブロック");
                                                        }

                                                        Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                                    }
                                                }
                                                else
                                                {
                                                    UnityEngine.Debug.Log("ミス判定(" + Fat.category + ")：" + string.Join("/", bd.execId.ConvertAll<string>(a => a).ToArray()) + " &&  mainHp=" + _dmgMAIN);
                                                    if ((bd.execId != null && bd.execId.Count > 0) || (Fat.category == "攻撃" && bd.checkMiss[k] == 1))           // ミス
                                                    {
                                                        UnityEngine.Debug.Log("ミス");
                                                        Fat.panels.Add("ミス");

                                                        Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (viewMode == 2)     // 回復・蘇生
                                {
                                    // attriCont keeps a running total per target slot across hits
                                    // and effects. Main damage, element damage and MP gain are
                                    // added according to viewMode.
                                    attriCont[lgn] += _dmgMAIN;
                                }
                                else if (viewMode == 3)     // 練気
                                {
                                    attriCont[lgn] += _dmgMP;
                                }
                                else
                                {
                                    // 攻撃ダメージ数値をsum
                                    attriCont[lgn] += _dmgMAIN + DAMAGE.Sum() + added;
                                }                                    

                                // コンボ数と属性

                                checkCont[lgn]++;
                                // The combo counts tags on the same target slot. Example: three
                                // hits on one enemy give 1, 2 and 3.
                                Fat.combo = checkCont[lgn];
                                Fat.attribute = attributes;
                                                            
                                // main[0] is the running total and main[1] is this hit alone.
                                // Example: a 40 main hit with 10 fire damage gives main ["50",
                                // "40"], and a later 25 hit gives ["75", "25"].
                                if (viewMode > -1)
                                {
                                    if (viewMode == 3)
                                    {
                                        UnityEngine.Debug.Log("MP回復：" + _dmgMP);

                                        Fat.main.Add(attriCont[lgn].ToString());
                                        Fat.main.Add(_dmgMP.ToString());
                                    }
                                    else
                                    {
                                        UnityEngine.Debug.Log("HP回復：" + _dmgMAIN);

                                        Fat.main.Add(attriCont[lgn].ToString());
                                        Fat.main.Add(_dmgMAIN.ToString());
                                    }
                                }

                                // 攻撃時のＭＰ減少

                                if (_dmgEM > 0)
                                {
                                    // MP damage from the attack is shown as extra only when
                                    // positive.
                                    Fat.extra = _dmgEM.ToString();
                                }

                                // アドミッションコンバーター

                                if (bd.damageAdd[k] > 0)
                                {
                                    // Additional damage from damageAdd shows a 追撃 panel and is
                                    // added to this hit's HP damage below.
                                    added = bd.damageAdd[k];
                                    Fat.additional = bd.damageAdd[k].ToString();
                                    Fat.panels.Add("追撃");

                                    Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                }

                                // ダメージ合計計算のviewModeを設定しておく

                                Fat.viewMode = viewMode;
                            }


                            UnityEngine.Debug.Log("HP計算:" + cmdDef.hp.now + " - " + _dmgMAIN + " + " + DAMAGE.Sum() + " + " + added);

                            List<int> mainDamage = new List<int>();                 // ダメージを保存しておく

                            // The HP change combines the main value, all element damage and the
                            // additional damage. A value of 0 or less takes the heal branch below,
                            // which heals by -_dmgMAIN alone.
                            int damHP = _dmgMAIN + DAMAGE.Sum() + added;
                            int damMp = _dmgMP;

                                UnityEngine.Debug.Log("damHP = " + damHP + "  damMp = " + damMp + "    RUNNegateSkill = " + bd.RUNNegateSkill + "(" + cmdDef.units[0].unique + ")");

                            // RUNNegateSkill 3 adds its own panel while damage is still applied.
                            if (bd.RUNNegateSkill == 3)
                            {
                                Fat.panels.Add(DataSetDef.STR_BATTLECALCF_NEGATE[3]);

                                Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                            }

                            // 相手のＨＰダッメージを反映
                            if (damHP > 0)     
                            {
                                // ＳＣ情報
                                if (cmdDef.work.flgSC026)
                                {
                                    // counterBarrier is reset for each target. Each SC026 call
                                    // receives its negation and stores the result, so the first
                                    // call for a target passes true; the out value replaces damHP.
                                    counterBarrier = FunctionDataSet.Instance.battleCalcF.DecSC026(data.atk.units[0].work.com.pddef, cmdDef, damHP, !counterBarrier, out damHP);
                                }
                                // Any positive HP damage removes all of the target's barrier
                                // skills after it is dealt.
                                mainDamage = cmdDef.hp.Damage(damHP);

                                FunctionDataSet.Instance.skillsControlF.DelBarrierSkillAll(cmdDef);
                            }
                            else
                            {
                                // Heals are stored as negative damage, so _dmgMAIN -30 heals 30
                                // and 0 heals nothing.
                                cmdDef.hp.Heal(-_dmgMAIN);
                            }

                            // 相手のＭＰダメージを反映
                            if (damMp > 0)     
                            {
                                cmdDef.mp.now -= _dmgMP;
                            }
                            else        // 回復
                            {
                                cmdDef.mp.Heal(-damMp);
                            }
            
                            UnityEngine.Debug.Log("計算後:" + string.Join("/", mainDamage.ConvertAll<string>(a => a.ToString()).ToArray()));

                            // Unless negation deletion applies, a positive switchSE010011 sets HP
                            // to 0 after damage. A value of 1 shows 告死 and any other positive
                            // value shows 即死.
                            if (!bd.CHECKDELNegateSkill)
                            {
                                if (cmdDef.work.switchSE010011 > 0)
                                {
                                    UnityEngine.Debug.Log("告死と即死：" + cmdDef.work.switchSE010011);
                                    cmdDef.hp.now = 0;

                                    if (cmdDef.work.switchSE010011 == 1)
                                    {
                                        Fat.panels.Add("告死");
                                    }
                                    else
                                    {
                                        Fat.panels.Add("即死");
                                    }

                                    Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                }
                            }


                            //////////////////////////////////////////////////////////
                            //
                            // スキル毎のパネル表示

                            // クリティカル発生でＴＧ作成

                            if (bd.ListCri[k])
                            {
                                UnityEngine.Debug.Log("！！クリティカル発生！！　[0]-[スキル:" + i + "]-[ユニット:" + j + "]-[回数:" + k + "]：" + data.atk.units[0].work.com.defDataList[i].defData[j].ListCri[k]);

                                Fat.critical = true;
                            }

                            //////////////////////////////////////////////////////////
                            //
                            // 死んだ時のセリフ処理
                            //


                            // フラグチェック


                            UnityEngine.Debug.Log("死亡チェック[" + cmdDef.unique + "]：" + cmdDef.DEATH);

                            // Death processing is skipped while the attacker's SB002 flag is set.
                            // A dead player target still gets dead[0] or dead[1] as its voice.
                            if (cmdDef.DEATH)
                            {
                                if (!data.atk.units[0].work.com.flgSB002)
                                {
                                    FunctionDataSet.Instance.battleCalcF.DeathUnitProc(cmdDef, data.atk);
                                }

                                // Voiceを設定
                                if (cmdDef.PLAYER)
                                {
                                    int lineIdx = UnityEngine.Random.Range(0, 2);
                                    int scriptIdx = view.LDunitScriptDataSet.FindIndex(a => a.name == cmdDef.units[0].unitDatas.name);
                                    Fat.voice = view.LDunitScriptDataSet[scriptIdx].dead[lineIdx];
                                }
                            }


                            //////////////////////////////////////////////////////////
                            //
                            // 自爆とＨＰダメージ反映
                            //

                            

                            if (cmdDef.work.com != null && cmdDef.work.com.defDataList[0].defData != null && !data.atk.units[0].work.com.flgSB002)
                            {
                                int suicide = cmdDef.work.com.defDataList[0].defData[0].damageSuicide[0];

                                // 死んだら
                                if (cmdDef.DEATH && suicide > -1)
                                {
                                    if (Aat.main.Count == 0)
                                    {
                                        Aat.main.Add(suicide.ToString());
                                        Aat.main.Add(suicide.ToString());

                                        Aat.viewMode = 0;
                                    }
                                    else
                                    {
                                        Aat.main[0] = (int.Parse(Aat.main[0]) + suicide).ToString();
                                        Aat.main[1] = (int.Parse(Aat.main[1]) + suicide).ToString();
                                    }

                                    Aat.delay = 0.5f;

                                    data.atk.hp.Damage(suicide);

                                    Fat.panels.Add("自爆");

                                    Fat.panelNumber = cmdpanel[cmdDef.legion]++;

                                    Aat.selfExp = true;

                                    UnityEngine.Debug.Log("自爆ダメージ = " + suicide);
                                }
                            }

                            UnityEngine.Debug.Log("MPダメージ:" + cmdDef.mp.now + " - " + _dmgEM);
                            // ＭＰダメージはデフォルトの攻撃には付帯しない
                            cmdDef.mp.now -= _dmgEM;


                            UnityEngine.Debug.Log("ダメージ減計算:" + cmdDef.mp.now);

                            //////////////////////////////////////////////////////////
                            //
                            // HP、MP吸収スキルを処理する
                            //

                            UnityEngine.Debug.Log("MP吸収:" + cmdDef.mp.now + " - " + data.atk.units[0].work.com.defDataList[i].recovery[1]);
                            // MP absorption drains recovery[1] from every target on every hit of
                            // this effect, while the attacker gains it only once after all
                            // targets. Example: recovery[1] 8 with two single-hit targets drains 8
                            // from each and gives the attacker 8.
                            cmdDef.mp.now -= data.atk.units[0].work.com.defDataList[i].recovery[1];

                            UnityEngine.Debug.Log("吸収減計算:" + cmdDef.mp.now);

                            //////////////////////////////////////////////////////////
                            //
                            // ダメージ、ミスパネル表示、降格タグ作成

                            UnityEngine.Debug.Log("  防御側ダメージ値：" + string.Join("/", Fat.main.ConvertAll<string>(a => a.ToString()).ToArray()));

                            // Death overrides any earlier life value, including "Resuscitation".
                            Fat.life = (!cmdDef.DEATH)? Fat.life : "Death";
							UnityEngine.Debug.Log(cmdDef.unique + "    " + Fat.life);
						
                            // Skill-name panels appear only if no executed id is hidden. Ids
                            // listed in delIDList wait for flgDelSkill, and a unit hit by 告死 or 即死
                            // gets none.
                            if (CheckPanelViewEffectID(bd.execId))
                            {
                                foreach (string id in bd.execId)
                                {
                                    DataSet.SkillData sd = data.asd.datas.effect.Find(a => a.id == id);

                                    if (sd == null) continue;

                                    if (CheckPanelViewEffectIDDel(sd.id, data.atk.units[0].work.flgDelSkill) > 0 && cmdDef.work.switchSE010011 == 0)      // 告死と即死は表示しない
                                    {
                                        Fat.panels.Add(sd.name);

                                        Fat.panelNumber = cmdpanel[cmdDef.legion]++;
                                    }
                                }
                            }

                            // Effects are staggered by 0.5 per effect index, so effect 2 starts at
                            // 1.0.
                            Fat.delay = i * 0.5f;


                            if (!view.particle)
                            {
                                Fat.particle = string.Empty;
                            }

                            //////////////////////////////////////////////////////////
                            //
                            // ステータスタグ生成
                            //

                            sc = new StatusCode();
                            // The target's status tag is written after all HP and MP changes
                            // above, so it carries the values after the hit.
                            sc.enable = true;
                            sc.side = Fat.side;
                            sc.num = Fat.local;
                            sc.hierarchy = Fat.hierarchy;

                            sc.combo = Fat.combo;
                            sc.barrier = cmdDef.hp.barrier;
                            sc.hit = Fat.hit;

                            // Only player-side targets with a non-zero main value get a face
                            // entry: the image id followed by 6 when healed or 5 when damaged.
                            if (_dmgMAIN != 0 && sc.side == 0)
                            {
                                sc.face.Add(int.Parse(cmdDef.units[0].unitDatas.image));

                                if (_dmgMAIN <= 0)
                                {
                                    sc.face.Add(6);
                                }
                                else
                                {
                                    sc.face.Add(5);
                                }
                            }

                            List<int> st = FunctionDataSet.Instance.calcStatusF.GetStatus(cmdDef);
                            sc.status.Add(st[0]);
                            sc.status.Add(st[1]);
                            sc.status.Add(st[2]);
                            sc.status.Add(st[3]);
                            sc.hp.Add(st[4]);
                            sc.mp.Add(st[5]);
                            sc.hp.Add(st[6]);
                            sc.mp.Add(st[7]);

                            sc.pattern = "Update";

                            // 死亡確認

                            sc.life = Fat.life;
                            sc.ailment = Fat.ailment;


                            // Routed to the status list for the tag's hierarchy; hierarchies
                            // outside 0 to 3 are dropped.
                            switch(sc.hierarchy)
                            {
                            case 0 :
                                sap_nextline.Add(sc);
                                break;
                            case 1 :
                                saf_nextline.Add(sc);
                                break;
                            case 2 :
                                sas_nextline.Add(sc);
                                break;
                            case 3 :
                                sah_nextline.Add(sc);
                                break;
                            }
                        }
                        else
                        {
                            // No target tag is emitted here. The attacker still records this
                            // target if it already has panels, but targetCount does not advance.
                            if (Aat.panels.Count > 0)              // 追加効果パネル
                            {
                                UnityEngine.Debug.Log("攻撃側ターゲット設定：" + atkMode);
                                if (atkMode == 2)
                                {
                                    UnityEngine.Debug.Log("攻撃側ターゲット(overall)：" + Fat.side + "." + Fat.local);
                                    Aat.target.Add((Fat.side != 1)? Fat.local : Fat.local + DataSetDef.PARTYDATA_BATTLEMEMBER);
                                    Aat.overall = true;
                                }
                                else
                                {
                                    UnityEngine.Debug.Log("攻撃側ターゲット：" + Fat.local);
                                    Aat.target.Add(Fat.local);
                                }

                            }
                            continue;
                        }

                        switch(Fat.hierarchy)
                        {
                        case 0 :
                            daa_nextline.Add(Fat);
                            break;
                        case 1 :
                            daf_nextline.Add(Fat);
                            break;
                        case 2 :
                            das_nextline.Add(Fat);
                            break;
                        case 3 :
                            dah_nextline.Add(Fat);
                            break;
                        }

                        UnityEngine.Debug.Log("攻撃側ターゲット設定：" + atkMode);
                        // Both-side targeting encodes enemy slots as local +
                        // PARTYDATA_BATTLEMEMBER. Example with 5 members: enemy slot 2 becomes 7,
                        // and the attacker is marked overall.
                        if (atkMode == 2)
                        {
                            UnityEngine.Debug.Log("攻撃側ターゲット(overall)：" + Fat.side + "." + Fat.local);
                            Aat.target.Add((Fat.side != 1)? Fat.local : Fat.local + DataSetDef.PARTYDATA_BATTLEMEMBER);
                            Aat.overall = true;
                        }
                        else
                        {
                            UnityEngine.Debug.Log("攻撃側ターゲット：" + Fat.local);
                            Aat.target.Add(Fat.local);
                        }
                        targetCount++;
                    }
                }

                // アクションUpdateタグを生成する
                
                if (Aat.target.Count > 1)
                {
                    // More than one recorded target marks the attacker tag as ranged.
                    Aat.range = true;
                }

                // ＡＣ014などでダメージを受けた箇所に吸収効果がかからないように、攻撃後のＨＰとＭＰ計算をして、
                // タグの用意
                
                UnityEngine.Debug.Log("攻撃側吸収値[" + data.atk.units[0].work.com.asd.datas.effect[i].id + "]：" + data.atk.units[0].work.com.asd.datas.effect[i].name);
                UnityEngine.Debug.Log("　recoveryHP：" + data.atk.units[0].work.com.defDataList[i].recovery[0]);
                UnityEngine.Debug.Log("　recoveryMP：" + data.atk.units[0].work.com.defDataList[i].recovery[1]);

                // HP処理を反映

                UnityEngine.Debug.Log("　HP計算:" + data.atk.hp.now + " + " + data.atk.units[0].work.com.defDataList[i].recovery[0]);
                // The attacker's HP and MP recovery are applied once per effect, after every
                // target has been processed.
                data.atk.hp.Heal(data.atk.units[0].work.com.defDataList[i].recovery[0]);

                // MP処理を反映

                UnityEngine.Debug.Log("　MP計算:" + data.atk.mp.now + " + " + data.atk.units[0].work.com.defDataList[i].recovery[1]);
                
                data.atk.mp.now += data.atk.units[0].work.com.defDataList[i].recovery[1];
       
                if (data.atk.units[0].work.com.defDataList[i].recovery[0] != 0 ||
                    data.atk.units[0].work.com.defDataList[i].recovery[1] != 0)
                {
                    // Any non-zero recovery switches the attacker tag to viewMode 10 and lists the
                    // HP and MP amounts.
                    Aat.viewMode = 10;
                    Aat.recovery.Add(data.atk.units[0].work.com.defDataList[i].recovery[0].ToString());
                    Aat.recovery.Add(data.atk.units[0].work.com.defDataList[i].recovery[1].ToString());
                }

                if (Aat.main.Count > 0)
                {
                    UnityEngine.Debug.Log(" 攻撃側HP:" + data.atk.hp.now + " DEATH=" + data.atk.DEATH + " main:" + string.Join("/", Aat.main.ConvertAll<string>(a => a.ToString()).ToArray()));
                }
                
                Aat.life = (!data.atk.DEATH)? Aat.life : "Death";

                // Same 0.5-per-effect stagger as the target tags.
                Aat.delay = i * 0.5f;

UnityEngine.Debug.Log("[" + Aat.index + "]【タグ作成中[" + i + "]】active=" + fldef + "　att.category=" + Aat.category);

                //////////////////////////////////////////////////////////
                //
                //  エフェクトが作られたら最初のＳＴエフェクトだけは止める
                //

                if ((i == 0 || Aat.category == "攻撃") && fldef)
                {
                    // The attacker particle is kept only for the first effect or an attack effect,
                    // and only when some target tag was active. Its particle count equals the
                    // number of recorded targets, or 0 without a particle, and dnum passes that
                    // count to every tag of the same hierarchy.
                    Aat.maxParticle = ((!string.IsNullOrEmpty(Aat.particle))? Aat.target.Count : 0);
                    
                    dnum[Aat.hierarchy] = Aat.maxParticle;
                    
                    Aat.active = true;

                    // The attacker gets its own status tag after recovery, so its HP, MP and life
                    // reflect counters, self-destruct and absorption.
                    StatusCode sca = new StatusCode();
                    sca.enable = true;
                    sca.hit = Aat.hit;
                    sca.side = Aat.side;
                    sca.num = Aat.local;
                    sca.hierarchy = Aat.hierarchy;
                    sca.barrier = data.atk.hp.barrier;

                    List<int> st = FunctionDataSet.Instance.calcStatusF.GetStatus(data.atk);
                    sca.status.Add(st[0]);
                    sca.status.Add(st[1]);
                    sca.status.Add(st[2]);
                    sca.status.Add(st[3]);
                    sca.hp.Add(st[4]);
                    sca.mp.Add(st[5]);
                    sca.hp.Add(st[6]);
                    sca.mp.Add(st[7]);

                    sca.pattern = "Update";

                    // 死亡確認

                    sca.life = Aat.life;
                    sca.ailment = Aat.ailment;

                    switch(sca.hierarchy)
                    {
                    case 0 :
                        sap_nextline.Add(sca);
                        break;
                    case 1 :
                        saf_nextline.Add(sca);
                        break;
                    case 2 :
                        sas_nextline.Add(sca);
                        break;
                    case 3 :
                        sah_nextline.Add(sca);
                        break;
                    }
                }
                else
                {
                    Aat.particle = string.Empty;
                }
                // Written even when the particle was cleared, so dnum for a hierarchy holds the
                // value from the last effect in it.
                dnum[Aat.hierarchy] = Aat.maxParticle;

                switch(Aat.hierarchy)
                {
                case 0 :
                    gaa.Add(Aat);
                    break;
                case 1 :
                    gaf.Add(Aat);
                    break;
                case 2 :
                    gas.Add(Aat);
                    break;
                case 3 :
                    gah.Add(Aat);
                    break;
                }
            }


            // Gauge scales computed by the calculation step are appended after any limit value set
            // earlier.
            sp0.sp.AddRange(data.atk.units[0].work.com.atkGaugeScale);
            sp1.sp.AddRange(data.atk.units[0].work.com.defGaugeScale);

            UnityEngine.Debug.Log("[0]攻撃者側、[1]防御者側");
            UnityEngine.Debug.Log("data.atk.work.com.addGauge  " + string.Join(", ", data.atk.units[0].work.com.addGauge.Select((value, index) => string.Format("[{0}]{1}", index, value)).ToArray()));
            UnityEngine.Debug.Log("[0]加算前現在の％、[1]～加算後％、[n]終了時％");
            UnityEngine.Debug.Log("data.atk.work.com.atkGaugeScale  " + string.Join(", ", data.atk.units[0].work.com.atkGaugeScale.Select((value, index) => string.Format("[{0}]{1}", index, value)).ToArray()));
            UnityEngine.Debug.Log("data.atk.work.com.defGaugeScale  " + string.Join(", ", data.atk.units[0].work.com.defGaugeScale.Select((value, index) => string.Format("[{0}]{1}", index, value)).ToArray()));


            // ヒエラルキー整理タグ生成
            
            List<bool> activeTag = DataSetDef.SetInitialize<bool>(4, false);

        	// タグ結合

            int lc = -1;

            // Non-empty hierarchy groups are renumbered consecutively in the order 0 to 3, so
            // empty groups leave no gap. Example: only attack and heal present gives 0 and 1.
            // Inside a group the order is attacker tags, target tags, then status tags.
            UnityEngine.Debug.Log("ヒエラルキ０処理 " + gaa.Count + "/" + daa_nextline.Count + "/" + sap_nextline.Count);
            if (gaa.Count > 0 || daa_nextline.Count > 0 || sap_nextline.Count > 0)
            {
                lc++;
            
                for (int i = 0; i < gaa.Count; i++)
                {
                    gaa[i].hierarchy = lc;
                    // Only tags in the group numbered 0 are forced back on, which undoes the off
                    // flag set on dead targets.
                    if (lc == 0) { gaa[i].off = false; }
                    aList.Add(gaa[i].Encode());
                }

                for (int i = 0; i < daa_nextline.Count; i++)
                {
                    daa_nextline[i].hierarchy = lc;
                    if (lc == 0) { daa_nextline[i].off = false; }
                    daa_nextline[i].maxParticle = dnum[0];
                    aList.Add(daa_nextline[i].Encode());
                }

                for (int i = 0; i < sap_nextline.Count; i++)
                {
                    sap_nextline[i].hierarchy = lc;
                    sap_nextline[i].maxParticle = dnum[0];
                    aList.Add(sap_nextline[i].Encode());
                }

                activeTag[0] = true;
            }

            UnityEngine.Debug.Log("ヒエラルキ１処理 " + gaf.Count + "/" + daf_nextline.Count + "/" + saf_nextline.Count);
            if (gaf.Count > 0 || daf_nextline.Count > 0 || saf_nextline.Count > 0)
            {
                lc++;

                for (int i = 0; i < gaf.Count; i++)
                {
                    gaf[i].hierarchy = lc;
                    if (lc == 0) { gaf[i].off = false; }
                    aList.Add(gaf[i].Encode());
                }
                
                for (int i = 0; i < daf_nextline.Count; i++)
                {
                    daf_nextline[i].hierarchy = lc;
                    if (lc == 0) { daf_nextline[i].off = false; }
                    daf_nextline[i].maxParticle = dnum[1];
                    aList.Add(daf_nextline[i].Encode());
                }

                for (int i = 0; i < saf_nextline.Count; i++)
                {
                    saf_nextline[i].hierarchy = lc;
                    saf_nextline[i].maxParticle = dnum[1];
                    aList.Add(saf_nextline[i].Encode());
                }

                activeTag[1] = true;
            }

            UnityEngine.Debug.Log("ヒエラルキ２処理 " + gas.Count + "/" + das_nextline.Count + "/" + sas_nextline.Count);
            if (gas.Count > 0 || das_nextline.Count > 0 || sas_nextline.Count > 0)
            {
                lc++;

                for (int i = 0; i < gas.Count; i++)
                {
                    gas[i].hierarchy = lc;
                    if (lc == 0) { gas[i].off = false; }
                    aList.Add(gas[i].Encode());
                }
                
                for (int i = 0; i < das_nextline.Count; i++)
                {
                    das_nextline[i].hierarchy = lc;
                    if (lc == 0) { das_nextline[i].off = false; }
                    das_nextline[i].maxParticle = dnum[2];
                    aList.Add(das_nextline[i].Encode());
                }

                for (int i = 0; i < sas_nextline.Count; i++)
                {
                    sas_nextline[i].hierarchy = lc;
                    sas_nextline[i].maxParticle = dnum[2];
                    aList.Add(sas_nextline[i].Encode());
                }
            }

            UnityEngine.Debug.Log("ヒエラルキ３処理 " + gah.Count + "/" + dah_nextline.Count + "/" + sah_nextline.Count);
            if (gah.Count > 0 || dah_nextline.Count > 0 || sah_nextline.Count > 0)
            {
                lc++;

                for (int i = 0; i < gah.Count; i++)
                {
                    gah[i].hierarchy = lc;
                    if (lc == 0) { gah[i].off = false; }
                    aList.Add(gah[i].Encode());
                }
                
                for (int i = 0; i < dah_nextline.Count; i++)
                {
                    dah_nextline[i].hierarchy = lc;
                    if (lc == 0) { dah_nextline[i].off = false; }
                    dah_nextline[i].maxParticle = dnum[3];
					aList.Add(dah_nextline[i].Encode());
                }

                for (int i = 0; i < sah_nextline.Count; i++)
                {
                    sah_nextline[i].hierarchy = lc;
                    sah_nextline[i].maxParticle = dnum[3];
                    aList.Add(sah_nextline[i].Encode());
                }
            }

            // Both gauge tags are always appended, even when no effect produced an action.
            aList.Add(sp0.Encode());
            aList.Add(sp1.Encode());

                    
            return aList;
        }


        /// <summary>
        /// Returns false for an id listed in hideIDList; any other id, including an empty string,
        /// returns true.
        /// </summary>
        private bool CheckPanelViewEffectID(string id)
        {
            foreach (string st in hideIDList)       // ここに存在したらfalseを返す
            {
                if (st == id)
                {
                    return false;
                }
            }

            return true;
        }

        // 削除対象でなければ2、削除対象で実行済みなら1、未実行なら0を返す
        private int CheckPanelViewEffectIDDel(string id, bool flgRun)
        {
            UnityEngine.Debug.Log("CheckPanelViewEffectIDDel()    id = " + id + "    flgRun = " + flgRun);
            bool inDelList = (delIDList.Contains(id));

            UnityEngine.Debug.Log("return = " + ((inDelList == false)? 2 : ((flgRun == false)? 0 : 1)));
            
            // Example: SA008 with flgRun false returns 0, and callers require more than 0, so its
            // panel stays hidden; an id outside delIDList returns 2.
            return inDelList == false ? 2 : flgRun == false ? 0 : 1;
        }

        
        /// <summary>
        /// Returns false as soon as one id is hidden; an empty list returns true.
        /// </summary>
        private bool CheckPanelViewEffectID(List<string> list)
        {
            foreach (string st in list)
            {
                if (!CheckPanelViewEffectID(st))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 非戦闘行動アクションタグリストを作成
        /// </summary>
        /// <param name="c">ターゲットユニットＩＤ</param>
        /// <param name="s">戦闘準備か什器操作か、未使用</param>
        /// <returns></returns>
        public List<string> CreateActionTagList(int c, int s)
        {
            // This local list hides the shared tags field. Actions come from testcode, and each
            // type-1 action gets a status tag that is encoded after all actions.
            List<string> tags = new List<string>();
            List<ActionCode> ac = testcode.CreateActionTagCode(c, s);
            List<StatusCode> sc = new List<StatusCode>();

            for (int i = 0; i < ac.Count; i++)
            {
                if (ac[i].type == 1)
                {
                    sc.Add(UpdateTagUnits(ac[i], "Update"));
                }
            }

            for (int i = 0; i < ac.Count; i++)
            {
                tags.Add(ac[i].Encode());
            }
            for (int i = 0; i < sc.Count; i++)
            {
                tags.Add(sc[i].Encode());
            }


            return tags;
        }

        /// <summary>
        /// 指定ユニットのステータスタグを作成して返す（ＭＨＰ、ＭＭＰ～１、残は２５～１００）
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public StatusCode UpdateTagUnits(ActionCode ac, string pattern)
        {
            // ステータスは（level * 5）+25~100で％変化

            StatusCode sc = new StatusCode();

            // Values are drawn at random, with exclusive upper bounds: max HP and MP from 49 to
            // 198, current values from 1 to one below the max, and four status values from 9 to
            // 99.
            sc.enable = true;
            sc.side = ac.side;
            sc.num = ac.local;
            sc.hierarchy = ac.hierarchy;
            sc.marker = true;

            sc.ailment = new List<string>();

            sc.hp.Add(UnityEngine.Random.Range(49, 199));
            sc.hp.Add(UnityEngine.Random.Range(1, sc.hp[0]));
            sc.mp.Add(UnityEngine.Random.Range(49, 199));
            sc.mp.Add(UnityEngine.Random.Range(1, sc.mp[0]));

            sc.hit = ac.hit;
            sc.maxParticle = ac.maxParticle;

            for (int i = 0; i < 4; i++)
            {
                sc.status.Add(UnityEngine.Random.Range(9, 100));
            }

            sc.pattern = pattern;

            // 死亡確認

            sc.life = ac.life;
            // The fresh ailment list assigned above is replaced by the action's own list.
            sc.ailment = ac.ailment;

            return sc;
        }


        // ここから継続タグ生成

        /// <summary>
        /// 継続処理のＨＰ、ＭＰ減算記憶変数をゼロにしておく
        /// </summary>
        private void RestDMBackup()
        {
            // Both lists are sized 10, which covers the index side * PARTYDATA_BATTLEMEMBER + slot
            // for both sides only while the party size is at most 5.
            dmHP = DataSetDef.SetInitialize<int>(10, 0);
            dmMP = DataSetDef.SetInitialize<int>(10, 0);
        }

        /// <summary>
        /// 継続処理のステータスタグリストを作成して返す
        /// </summary>
        /// <param name="mode">start, continued, end</param>
        /// <param name="ac">アクションタグリスト</param>
        /// <returns></returns>
        public List<StatusCode> CreateRoundEndStatusTagCode(string mode, List<ActionCode> ac)
        {
            // Reads the per-unit changes recorded in dmHP and dmMP by CreateRoundEndActionTagCode,
            // so that method must run first. Units with no change, or with no action tag for the
            // same side and slot, get no status tag.
            List<StatusCode> tags = new List<StatusCode>();


            for (int p = 0; p < 2; p++)
            {
                // HP減算分ダメージ表示用変数	tmpHP

                List<int> tmpHP = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);
                List<int> tmpMP = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);

                for (int j = 0; j < DataSetDef.PARTYDATA_BATTLEMEMBER; j++)
                {
                    if (calc.battleParty[p].division[j] == null)
                    {
                        continue;
                    }

                    UnityEngine.Debug.Log("[" + j + "]継続処理ステータス[" + mode + "]：" + calc.battleParty[p].division[j].unique);
	                // statusタグ書き込み処理

                    DataSet.DivisionData dd = calc.battleParty[p].division[j];

                    int dmgHP = 0;
                    int dmgMP = 0;
                
                    dmgHP = dmHP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j];
                    dmgMP = dmMP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j];

                    UnityEngine.Debug.Log("DMHP=" + dmgHP + " DMMP=" + dmgMP);

                    if (dmgHP == 0 && dmgMP == 0)
                    {
                        continue;
                    }

                    tmpHP[j] = tmpHP[j] + dmgHP;
                    tmpMP[j] = tmpMP[j] + 1;

                    StatusCode sc = new StatusCode();

                    ActionCode tr = ac.Find(a => a.side == p && a.local == j);

                    if (tr == null)
                    {
                        continue;
                    }

                    sc.enable = true;
                    sc.hit = tr.hit;
                    sc.maxParticle = tr.maxParticle;
                    sc.side = tr.side;
                    sc.num = j;
                    sc.hierarchy = tr.hierarchy;

                    // Status values are read after the action pass has applied the changes, so
                    // they show the state after the round end.
                    List<int> st = FunctionDataSet.Instance.calcStatusF.GetStatus(dd);
                    sc.status.Add(st[0]);
                    sc.status.Add(st[1]);
                    sc.status.Add(st[2]);
                    sc.status.Add(st[3]);
                    sc.hp.Add(st[4]);
                    sc.mp.Add(st[5]);
                    sc.hp.Add(st[6]);
                    sc.mp.Add(st[7]);

                    sc.pattern = "Update";

                    // 死亡確認

                    sc.life = tr.life;
                    sc.ailment = tr.ailment;

                    tags.Add(sc);
                }
            }

            return tags;
        }


        /// <summary>
        /// 継続処理のアクションタグリストを作成して返す
        /// </summary>
        /// <param name="mode">start, continued, end</param>
        /// <returns></returns>
        public List<ActionCode> CreateRoundEndActionTagCode(string mode)
        {
            // Applies and tags one round-end change per unit: Preemptive uses preDamage, Pursuit
            // uses postDamage1, and any other mode uses postDamage2 minus postRecovery2. Example:
            // postDamage2 [20, 0] and postRecovery2 [5, 3] give 15 HP damage and 3 MP gained.
            List<ActionCode> aat = new List<ActionCode>();

            for (int p = 0; p < 2; p++)
            {
            
                // HP減算分ダメージ表示用変数	tmpHP

                List<int> tmpHP = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);
                List<int> tmpMP = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_BATTLEMEMBER, 0);


                // アクションタグ側は”;hit”がリンクタグでＨＩＴ数

                int hitCount = 0;
    	        for (int j = 0; j < DataSetDef.PARTYDATA_BATTLEMEMBER; j++)
	            {
                    if (calc.battleParty[p].division[j] == null)
                    {
                        continue;
                    }

                    UnityEngine.Debug.Log("[" + j + "]継続処理アクション[" + mode + "]：" + calc.battleParty[p].division[j].unique);

                    ActionCode aa = new ActionCode();

                    DataSet.DivisionData dd = calc.battleParty[p].division[j];
                
                    int dmgHP = 0;
                    int dmgMP = 0;

                    if (mode == "Preemptive")
                    {
                        dmgHP = dd.units[0].work.preDamage[0];
                        // Recording the change here is what lets the status pass find the units
                        // that changed.
                        dmHP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgHP;

                        dmgMP = dd.units[0].work.preDamage[1];
                        dmMP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgMP;
                    }
                    else if (mode == "Pursuit")
                    {
                        dmgHP = dd.units[0].work.postDamage1[0];
                        dmHP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgHP;

                        dmgMP = dd.units[0].work.postDamage1[1];
                        dmMP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgMP;
                    }
                    else        // Continued or  ~"end"
                    {
                        dmgHP = dd.units[0].work.postDamage2[0] - dd.units[0].work.postRecovery2[0];
                        dmHP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgHP;

                        dmgMP = dd.units[0].work.postDamage2[1] - dd.units[0].work.postRecovery2[1];
                        dmMP[p * DataSetDef.PARTYDATA_BATTLEMEMBER + j] = dmgMP;
                    }
                    
                    UnityEngine.Debug.Log("DMHP=" + dmgHP + " DMMP=" + dmgMP);

                    if (dmgHP == 0 && dmgMP == 0)
                    {
                        continue;
                    }

                    tmpHP[j] = tmpHP[j] + dmgHP;
                    tmpMP[j] = tmpMP[j] + 1;

                    // 他のスキルで回復・ダメージ

                    if (dmgHP > 0)
                    {
                        int dmg = dmgHP;

                        // Positive damage may be reduced by SC026 before being dealt, then removes
                        // the unit's barrier skills.
                        FunctionDataSet.Instance.battleCalcF.DecSC026(calc.battleParty[p], dd, dmg, true, out dmg);
                        
                        dd.hp.Damage(dmg);

                        FunctionDataSet.Instance.skillsControlF.DelBarrierSkillAll(dd);
                    }
                    else        // 回復
                    {
                        dd.hp.Heal(-dmgHP);
                    }


                    // MP減算
                    if (dmgMP > 0)
                    {
                        dd.mp.now -= dmgMP;
                    }
                    else        // 回復
                    {
                        dd.mp.now += -dmgMP;
                    }

                    // Only a switch value of exactly 1 sets HP to 0 here, unlike the action path,
                    // which accepts any positive value.
                    if (dd.work.switchSE010011 == 1)
                    {
                        dd.hp.now = 0;
                    }

                    // 死んだら
                    if (dd.DEATH)
                    {
                        // Round-end deaths are processed with no attacker.
                        FunctionDataSet.Instance.battleCalcF.DeathUnitProc(dd, null);
                        aa.life = "Death";
                    }

                    UnityEngine.Debug.Log("dd.units[0].work.preDamage[0]=" + dd.units[0].work.preDamage[0] + " dd.units[0].work.preDamage[1]=" + dd.units[0].work.preDamage[1]);

                    aa.side = ((dd.PLAYER)? 0 : 1 );
                    aa.relative = ((dd.PLAYER)? 1 : 0 );
                    aa.hierarchy = 0;
                    aa.type = 1;
                    aa.active = true;

                    aa.local = j;

                    aa.color = -1;
                    aa.damageMode = "継続";
                    // hitCount numbers only the units that changed, within each side, restarting
                    // at 0 for the second side.
                    aa.hit = hitCount++;
                    aa.combo = 0;
                    aa.target.Add(0);
                    // Damage of 0 or more uses viewMode 0; a net heal uses 2.
                    aa.viewMode = ((dmgHP >= 0)? 0 : 2);
                    // tmpHP is rebuilt per side and each slot is visited once, so both main
                    // entries carry the same value.
                    aa.main.Add(tmpHP[j].ToString());
                    aa.main.Add(dmgHP.ToString());

                    if (dd.work.switchSE010011 == 1)
                    {
                        aa.panels.Add("告死");

                        aa.life = ((!dd.DEATH)? string.Empty : "Death");
                    }
                    if (dmgMP != 0)
                    {
                        aa.extra = dmgMP.ToString();
                    }

                    // エフェクト処理追加

                    aa.particle = continualFX[p];

                    // Later checks override earlier ones, so MP gained sets the healing sound even
                    // when HP was damaged.
                    if (dmgHP > 0)
                    {
                        aa.sound = "ads19_magic_explosion_01";
                    }
                    if (dmgHP < 0)
                    {
                        aa.sound = "ads20_magic_holy_01";
                    }
                    if (dmgMP < 0)
                    {
                        aa.sound = "ads20_magic_holy_01";
                    }

                    aa.maxParticle = 0;

                    aat.Add(aa);
                }
            }

        	return aat;
        }






        /// <summary>
        /// 先制攻撃アクション・ステータスタグリストを生成して返す
        /// </summary>
        /// <returns></returns>
        public List<string> CreatePreemptiveTagList()
        {
            // The reset must come first, and the action pass must run before the status pass so
            // dmHP and dmMP are filled when they are read.
            RestDMBackup();

            List<ActionCode> aat = CreateRoundEndActionTagCode("Preemptive");
            List<StatusCode> sct = CreateRoundEndStatusTagCode("Preemptive", aat);

            List<string> tags = new List<string>();

            UnityEngine.Debug.Log("ACT=" + aat.Count);
            for (int i = 0; i < aat.Count; i++)
            {
                tags.Add(aat[i].Encode());
            }
            UnityEngine.Debug.Log("STA=" + sct.Count);
            for (int i = 0; i < sct.Count; i++)
            {
                tags.Add(sct[i].Encode());
            }
            
            return tags;
        }

        /// <summary>
        /// 追撃アクション・ステータスタグリストを生成して返す
        /// </summary>
        /// <returns></returns>
        public List<string> CreatePursuitTagList()
        {
            // Same sequence as the preemptive case, reading postDamage1.
            RestDMBackup();

            List<ActionCode> aat = CreateRoundEndActionTagCode("Pursuit");
            List<StatusCode> sct = CreateRoundEndStatusTagCode("Pursuit", aat);

            List<string> tags = new List<string>();

            for (int i = 0; i < aat.Count; i++)
            {
                tags.Add(aat[i].Encode());
            }
            for (int i = 0; i < sct.Count; i++)
            {
                tags.Add(sct[i].Encode());
            }



            return tags;
        }

        /// <summary>
        /// 継続処理アクション・ステータスタグリストを生成して返す
        /// </summary>
        /// <returns></returns>
        public List<string> CreateContinuedTagList()
        {
            // Any mode other than Preemptive or Pursuit reads postDamage2 and postRecovery2, so
            // "Continued" takes that path.
            RestDMBackup();

            List<ActionCode> aat = CreateRoundEndActionTagCode("Continued");
            List<StatusCode> sct = CreateRoundEndStatusTagCode("Continued", aat);

            List<string> tags = new List<string>();

            for (int i = 0; i < aat.Count; i++)
            {
                tags.Add(aat[i].Encode());
            }
            for (int i = 0; i < sct.Count; i++)
            {
                tags.Add(sct[i].Encode());
            }



            return tags;
        }


        // ＳＥ系タグ生成

        public List<string> TagScriptEvent(int side, string name, string image, string voice, string line, bool end = false)
        {
            ScriptCode sc = new ScriptCode();
            sc.side = side;
            // Only an exactly empty string is replaced by DataSetDef.NULL; a null argument passes
            // through unchanged.
            sc.name = (name != string.Empty)? name : DataSetDef.NULL;
            sc.image = (image != string.Empty)? image : DataSetDef.NULL;
            sc.voice = (voice != string.Empty)? voice : DataSetDef.NULL;
            sc.lines = line;

            if (end)
            {
                sc.end = true;
            }

            List<string> tags = new List<string>(); 
            tags.Add(sc.Encode());

            return tags;
        }

        // 戦闘開始前スクリプトタグ生成

        public List<string> PreScriptEvent(int n)
        {
            // Uses and clears the shared tags list. Nothing is returned when there are no type-0
            // events, when scriptEvent is 2, or when scriptEvent is 1 and the event was already
            // seen.
            UnityEngine.Debug.Log("戦闘前会話(表示設定：" + view.scriptEvent + ")");


            List<DataSet.ScriptEventDataSet> sed = new List<DataSet.ScriptEventDataSet>();
            
            tags.Clear();

            sed.AddRange(UserDataSet.scriptEventDataSet.FindAll(a => a.id == n && a.type == 0));
            
            if (sed.Count == 0 || view.scriptEvent == 2 || ( view.scriptEvent == 1 && gamedata.scripts[sed[0].id]))
            {
                return tags;
            }

            UnityEngine.Debug.Log("SED.Count=" + sed.Count);

            for (int i = 0; i < (sed.Count); i++)
            {
                // Every line is followed by "waitunlock pause" and "scriptEnd", and only the last
                // line is flagged end. This method never marks the event as seen.
                tags.AddRange(TagScriptEvent(sed[i].side, sed[i].name, sed[i].image, sed[i].voice, sed[i].text, ((i != sed.Count - 1) ? false : true)));
                tags.Add("waitunlock pause");
                tags.Add("scriptEnd");
            }
            UnityEngine.Debug.Log("tags=" + tags.Count);
            return tags;
        }
        // 戦闘終了後スクリプトタグ生成

        public List<string> PostScriptEvent(int n, bool result)
        {
            UnityEngine.Debug.Log("戦闘後会話(表示設定：" + view.scriptEvent + ")");

            List<DataSet.ScriptEventDataSet> sed = new List<DataSet.ScriptEventDataSet>();

            List<string> tags = new List<string>();

            // A win (result true) selects type 1 events and a loss selects type 2.
            sed.AddRange(UserDataSet.scriptEventDataSet.FindAll(a => a.id == n && a.type == ((!result)? 2 : 1)));

            UnityEngine.Debug.Log("SED.Count=" + sed.Count + " view.scriptEvent=" + view.scriptEvent);

            if (sed.Count == 0 || view.scriptEvent == 2 || ( view.scriptEvent == 1 && gamedata.scripts[sed[0].id] == true))
            {
                return tags;
            }
            
            for (int i = 0; i < (sed.Count); i++)
            {
                tags.AddRange(TagScriptEvent(sed[i].side, sed[i].name, sed[i].image, sed[i].voice, sed[i].text, ((i != sed.Count - 1) ? false : true)));
                tags.Add("waitunlock pause");
                tags.Add("scriptEnd");
            }

            if (result)
            {
                // Only a win marks the event as seen, so after a loss it can play again with
                // scriptEvent set to 1.
                gamedata.scripts[sed[0].id] = true;
            }

            return tags;
        }
        //--------------------------------------------------
        // アップデートタグ生成
        //--------------------------------------------------
        /// <summary>
        /// アップデートタグを作成して返す
        /// </summary>
        /// <param name="battledivisionNumber"></param>
        /// <param name="unit"></param>
        /// <param name="cutin"></param>
        /// <returns></returns>
        public List<string> TagUpdate(int battledivisionNumber, DataSet.UnitData unit, bool cutin)
        {
            // Encodes a default StatusCode; none of the parameters are read.
            List<string> tl = new List<string>();

            // ステータスタグ
            StatusCode sc = new StatusCode();

            tl.Add(sc.Encode());

            return tl;
        }


        /// <summary>
        /// 戦闘結果が確定しているか確認して、
        /// してなければ戦闘結果を出して返す
        /// </summary>
        /// <returns></returns>
        public int VersusResult()
        {
            // The result is decided once and cached in battleData. The enemy check runs first, so
            // when both sides are wiped out the player loss value 1 stands.
            if (gamedata.battleData.result == 0)
            {
                if (calc.BTL_Enemy.DEATH == true)        // 敵が全員戦闘不能
                {
                    gamedata.battleData.result = ctrl.battleResult = -1;
                }
                if (calc.BTL_Player.DEATH == true)
                {
                    gamedata.battleData.result = ctrl.battleResult = 1;
                }
            }

            UnityEngine.Debug.Log("勝敗判定：" + gamedata.battleData.result);

            return gamedata.battleData.result;
        }

        /// <summary>
        /// 戦闘結果を表示する戦闘結果ウィンドウを作成するタグ作成して返す
        /// </summary>
        /// <returns></returns>
        public List<string> CreateResultTag()
        {
            UnityEngine.Debug.Log("戦闘結果タグ作成");

            ResultCode rc = new ResultCode();

            List<string> l = new List<string>();

            DataSet.UnitData ud = null;
            DataSet.DivisionData dd;

            // 生存しているユニットから選択

            do
            {
                // Random slots are drawn until a living division with a unit index other than
                // NONINDEX is found, so at least one such player unit must exist.
                dd = calc.BTL_Player.division[UnityEngine.Random.Range(0, DataSetDef.PARTYDATA_BATTLEMEMBER)];
                if (dd == null || dd.DEATH)
                {
                    continue;
                }
                else
                {
                    ud = dd.units[0];

                    if (ud.index == DataSetDef.NONINDEX)
                    {
                        ud = null;
                    }
                }
            }
            while (ud == null);

            UnityEngine.Debug.Log("キャラ選択：" + ud.unitDatas.name);

    rc.image = "resultch_" + ud.unitDatas.image;
    bool anyFallen = false;

    foreach (DataSet.DivisionData member in calc.BTL_Player.division)
    {
        if (!(member == null) && member.DEATH)
        {
            anyFallen = true;
        }
    }

    int scriptIdx = this.view.LDunitScriptDataSet.FindIndex(a => a.name == ud.unitDatas.name);
    // Route 2 uses winner[3], any fallen ally uses winner[2], and otherwise winner[0] or winner[1]
    // is picked.
    if (this.gamedata.route == 2)
    {
        rc.voice = this.view.LDunitScriptDataSet[scriptIdx].winner[3];
    }
    else
    {
        if (anyFallen)
        {
            rc.voice = this.view.LDunitScriptDataSet[scriptIdx].winner[2];
        }
        else
        {
            rc.voice = this.view.LDunitScriptDataSet[scriptIdx].winner[UnityEngine.Random.Range(0, 2)];
        }
    }
    UnityEngine.Debug.Log("ボイスファイル：" + rc.voice);

            // ドロップアイテムを決める

            FunctionDataSet.Instance.battleCalcF.CheckDropItem(calc.BTL_Player, calc.BTL_Enemy);

            UnityEngine.Debug.Log("ドロップ：" + string.Join("/", calc.BTL_Player.work.com.drop.ConvertAll<string>(a => a.name).ToArray()));
            UnityEngine.Debug.Log("　　ＩＤ：" + string.Join("/", calc.BTL_Player.work.com.drop.ConvertAll<string>(a => a.id).ToArray()));
            UnityEngine.Debug.Log("　　個数：" + string.Join("/", calc.BTL_Player.work.com.drop.ConvertAll<string>(a => a.number.ToString()).ToArray()));

            // 獲得経験値・レベルアップなどを返す

            FunctionDataSet.Instance.battleCalcF.CalcBTLExp(calc.BTL_Player, calc.BTL_Enemy);                                // 経験値加算

            // 習熟度はゼロからキャラ毎の％にするので、処理前に習熟度を保存しておいて、加算後＋加算前の値で計算する

            List<int> _proficiencyB = DataSetDef.SetInitialize<int>(DataSetDef.PARTYDATA_DIVISION, 0);
            // Proficiency is saved before CalcBTLProficiency so the result shows both the before
            // and after values. The list is sized PARTYDATA_DIVISION and indexed by division
            // position.
            for (int i = 0; i < calc.BTL_Player.division.Count; i++)
            {
                if (calc.BTL_Player.division[i] == null)
                {
                    continue;
                }
                
                _proficiencyB[i] = calc.BTL_Player.division[i].units[0].proficiency;
            }

            FunctionDataSet.Instance.battleCalcF.CalcBTLProficiency(calc.BTL_Player);                        // 習熟度加算

            FunctionDataSet.Instance.battleCalcF.CalcBTLGold(calc.BTL_Player, calc.BTL_Enemy);                               // 宝物取得計算
            // Gold and ether are added to gamedata.resource[0] and [1] as soon as they are
            // computed.
            rc.gold = calc.BTL_Player.work.addGold;                                                   // 獲得ゴールドを取得
            gamedata.resource[0] += rc.gold;

            FunctionDataSet.Instance.battleCalcF.CalcBTLResource(calc.BTL_Player, calc.BTL_Enemy);                           // エーテル係数配分
            rc.ether = calc.BTL_Player.work.addResource[0];                                           // 獲得エーテルを取得
            gamedata.resource[1] += rc.ether;

            FunctionDataSet.Instance.partyDataF.AddExpSoushin(calc.BTL_Player);                                        // 総戦闘回数

            // 取得経験値、習熟度は以下の形

            // 初期進行値=[0]/レベルアップの経験値=[1]
            // レベル [0]:現在のレベル/[1]:次のレベルまでの経験値
            // 習熟度 [0]:取得前の現在の習熟度/取得習熟度
            // 経験値 [0]:何番目のキャラか/経験値を渡して[1:n]のレベルを取得する
            // 人数分作る

            List<ResultCode.ResultUnitDatas> _units = new List<ResultCode.ResultUnitDatas>();

            for (int i = 0; i < calc.BTL_Player.division.Count; i++)
            {
                if (calc.BTL_Player.division[i] == null)
                {
                    continue;
                }

               	ResultCode.ResultUnitDatas _u = new ResultCode.ResultUnitDatas();

                // ＰＴ内位置で取得するようにはじめのＦＯＲを増やす
                UnityEngine.Debug.Log("取得経験値[" + calc.BTL_Player.division[i].unique + "]：" + calc.BTL_Player.work.addExp[i]);

				// 戦闘開始時の経験値を現在の経験値から引けば取得までの経験値

                int gainExp = calc.BTL_Player.work.addExp[i];

                UnityEngine.Debug.Log("取得習熟度[" + calc.BTL_Player.division[i].unique + "(" + _proficiencyB[i] + ")]：" + calc.BTL_Player.division[i].units[0].proficiency);
        		List<int> prfB = new List<int>{ _proficiencyB[i], calc.BTL_Player.division[i].units[0].proficiency };

                List<float> exp = new List<float>();
                // The progress list starts with the current ratio, adds 1.0 for each level gained
                // and ends with the new ratio. Example: 450, two level-ups and 300 give [0.45, 1,
                // 1, 0.3]; with no level-up it is [0.45, ratio after].
                float expP = calc.BTL_Player.division[i].units[0].levelData.NowExpPer() / 1000.0f;

                UnityEngine.Debug.Log("現在の経験率[" + calc.BTL_Player.division[i].unique + "]：" + expP);
                exp.Add(expP);
                
                int _level = calc.BTL_Player.division[i].units[0].levelData.level;
                int _exp = calc.BTL_Player.division[i].units[0].levelData.exp + gainExp;

                int _newLevel = calc.BTL_Player.division[i].units[0].levelData.GetLevel(_exp);
                int _lvUp = _newLevel - _level;

                // Experience is written back here, after the level-up count was computed from the
                // pre-gain level.
                calc.BTL_Player.division[i].units[0].levelData.exp += gainExp;

                float expPL = calc.BTL_Player.division[i].units[0].levelData.NowExpPer() / 1000.0f;

                UnityEngine.Debug.Log("　レベルアップ情報 => (newExp:" + _exp + ")(oldlv:" + _level + " -> newlv " + calc.BTL_Player.division[i].units[0].levelData.level + ")(lvup:" + _lvUp + ")(lastpp:" + expPL + ")");

                for (int j = 0; j < (_lvUp + 1); j++)
                {
                    if (j < _lvUp)
                    {
                        exp.Add(1.0f);
                    }
                    else
                    {
                        exp.Add(expPL);
                    }
                }
                UnityEngine.Debug.Log("per=" + string.Join("/", exp.ConvertAll<string>(a => a.ToString()).ToArray()));

                _u.Set(i, int.Parse(calc.BTL_Player.division[i].units[0].unitDatas.image), _level, gainExp, prfB, exp, exp.Contains(1.0f));
            
                _units.Add(_u);
            }

            rc.units.AddRange(_units);

            // リザルトのアイテム関連

            for (int p = 0; p < calc.BTL_Player.work.com.drop.Count; p++)
            {
                // Each dropped item is added to the inventory, through AddNumberDE when flags is 1
                // and AddNumber otherwise, and also listed as treasure in the result.
                DataSet.ItemData item = UserDataSet.Save.itemData.GetItem(calc.BTL_Player.work.com.drop[p].id);
                int itemN = calc.BTL_Player.work.com.drop[p].number;
                string name = item.name;
                int itemR = item.rare;
                UnityEngine.Debug.Log("ランク：" + itemR);
                string image = string.Format(item.datas.image);

                // 持ち物アイテム数加算（武具防具は）
                if (item.datas.flags == 1)
                {
                    FunctionDataSet.Instance.itemDataF.AddNumberDE(item.id, itemN);
                }
                else
                {
                    FunctionDataSet.Instance.itemDataF.AddNumber(item.id, itemN);
                }

                ResultCode.ResultTreasureDatas t = new ResultCode.ResultTreasureDatas(item.datas.id, image, name, itemN, itemR);
                rc.treasure.Add(t);
            }

            // 装備武具更新
            UserDataSet.Save.itemData.SetIteValue();


            // タグを生成する

            l.Add(rc.Encode());

            return l;
        }

        public List<string> InitBattleUnit()
        {
            // Battle-start skills and the initial skill calculation run before auto-targeting, and
            // the tags are cleared again before the creation tags are built. The tag order is
            // register, unit creation, field, then "makeStart".
            tags.Clear();

            // 戦闘初期化

            FunctionDataSet.Instance.partyDataF.ActiveSkillBattleStart(
                new DataSet.PartyData[] { calc.battleParty[0], calc.battleParty[1] }); // すべてのキャラクターに行動開始時処理を行う
            calc.ExecCalcBattleInitSkillCalcAll();


            // 戦闘開始時の自動ターゲット設定

            calc.SelsectAutoTarget();

            // ユニット作成
            tags.Clear();

            // 戦闘データ、Sceneデータに関するタグを生成

            SetTagRegister();
            SetTagUnits("Create");
            SetTagField();


            tags.Add("makeStart");


            // Each party's stock is copied into specialStock after the creation tags are built.
            calc.specialStock[0] = calc.battleParty[0].stock;
            calc.specialStock[1] = calc.battleParty[1].stock;

            return tags;
        }

    }
}
