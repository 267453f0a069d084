/*
 * Reacts to events raised by the root manager: when a story node finishes it applies that
 * scenario's results to the save data, and when tags fire it decides whether play jumps to another
 * node. The overridden hooks are the entry points. OnNodePostEvent sends finished story nodes to
 * EndAdv. EndAdv switches on the node name to add or remove party members, grant items and crests,
 * change which side scenarios can be picked and set branch flags, then records the node as the
 * last one seen. Public methods such as ChkRoute, ActAutoSave, rpgname, AddSlgUnit and UnitIn are
 * not called from these hooks. State lives in base-class fields (_userData, _savenode, _Flg, _tag,
 * _return) and in the UserDataSet, FunctionDataSet, GameDataSaveSet and GameDatas singletons, so
 * most methods change global save data instead of returning a result.
 */
using System;
using System.Collections.Generic;
using DataSet;
using ExtraScene;
using CoreSystem.AdvSystem;

namespace CoreSystem.RootManager
{

    /// <summary>
    /// Subclass of RootManagerEvent. Its overrides read the current tag string from the inherited
    /// _tag field and the current node from RootManager, and their integer results go back to the
    /// root manager. That caller decides what each returned value means.
    /// </summary>
    public class DefaultNodeEventClass : RootManagerEvent
    {
        //クエスト
        private enum ENUM_MODE_TYPE
        {
            /// <summary>
            /// Integer codes compared with RootManagerDataNode.nodeModeType. The comparison casts
            /// the enum to int, so these numbers must stay equal to the values stored in node data;
            /// renaming a member is harmless, but renumbering it changes which nodes match.
            /// </summary>
            normal = 0,
            init = 1,
            start = 2,
            end = 3,
            debug = 4,
            subnormal = 5,
            substart = 6,
            subend = 7,
            goSub = 8,
            groups = 9,
        }
        /// <summary>
        /// Integer codes compared with RootManagerDataNode.sceneType in OnNodePostEvent. As with
        /// the mode enum, the match is on the number, so the values must stay in step with what the
        /// node data stores.
        /// </summary>
        private enum ENUM_SCENE_TYPE
        {
            none = 0,
            AdvName = 1,
            Adv = 2,
            Title = 3,
            Movie = 4,
            Splash = 5,
            Special = 6,
            AdvMode = 7,
            brank = 8,
            AdvNameReset = 9,
            Mission = 10,
            SLG = 11,
            Battle = 12,
        }
        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
        //  NodeValueClass の受け渡し
        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
        public override void ParameterSetter(Dictionary<string, object> pam)   // 送信
        {
            // Dictionary.Add throws ArgumentException when the key is already present, so pam must
            // arrive without nowChapter and route entries. Both values are added before
            // base.ParameterSetter, so the base class sees them in the same dictionary.
            pam.Add("nowChapter", _userData.gameData.chapter);
            pam.Add("route", _userData.gameData.route);
            base.ParameterSetter(pam);
        }
        public override void ParameterGetter(string name, object value) // 受信
        {
            // Each name is tested on its own and then also passed to the base class, so chapter
            // and route are stored here and still reach base.ParameterGetter. The (int) cast
            // unboxes, so value must be a boxed int; a boxed long or a string throws
            // InvalidCastException.
            if (name == "nowChapter") _userData.gameData.chapter = (int)value;
            if (name == "route") _userData.gameData.route = (int)value;
            base.ParameterGetter(name, value);
        }

        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
        //  node動作と tag動作の監視
        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
        public override int OnNodeInitEvent()
        {
            // Returns -1 with no work. OnNodePreEvent and OnNodePostEvent return the same
            // constant, so none of the node hooks here returns a different value whatever the node
            // is.
            return -1;
        }
        public override int OnNodePreEvent()
        {
            return -1;
        }
        public override int OnNodePostEvent()
        {
            // Runs after a node has been processed and inspects the node RootManager reports as
            // current. Only mode normal is handled. Scene AdvName means a story scenario finished.
            // Scene none with the exact name MissionClear means a mission was cleared. Every other
            // combination falls through to the fixed -1.
            UnityEngine.Debug.Log("StartNodePostEvent");
            RootManagerDataNode current = RootManager.Instance.GetCurrentNode();
            // Example: a node named s0101 with mode 0 and scene 1 reaches EndAdv with "s0101". The
            // same node with mode 2 (start) or scene 2 (Adv) is ignored.
            if (current.nodeModeType == (int)ENUM_MODE_TYPE.normal && current.sceneType == (int)ENUM_SCENE_TYPE.AdvName)
            {
                //ストーリーが終わっているか判定
                EndAdv(current.Name);

            }
            else if (current.nodeModeType == (int)ENUM_MODE_TYPE.normal && current.sceneType == (int)ENUM_SCENE_TYPE.none)
            {
                //ミッションクリア判定
                if (current.Name == "MissionClear")
                {
                    // The name comparison is exact and case-sensitive, so a scene-none node called
                    // missionclear or MissionClear2 does nothing.
                    MissionClear();
                }
            }
            return -1;
        }
        public override int OnTagEventPre()
        {
            // Asks IsTags whether _tag carries the skipRMode marker, given with its trailing
            // semicolon. For that tag the result is 1 while the recollection flag is set and 0
            // when it is not. Every other tag also gets 0.
            if (IsTags(_tag, "skipRMode;") == true)
            {
                return GameDataSaveSet.Instance.advDataControlUser.RecollectionMode == true ? 1 : 0;
            }
            return 0;
        }
        public override int OnTagEventPost()
        {
            // missionReset only sets the map state back to first and does not return, so the same
            // tag string is still tested below for the recollection and jump markers.
            if (IsTags(_tag, "missionReset;") == true)
            {
                UserDataSet.Save.mapData.mapstate = UIMapState.first;
            }
            // In recollection mode an end marker sends play back to the rootnode of Special. Modes
            // ALL and H react to EoS, and mode ETC reacts to EoE instead, so an EoS tag in ETC
            // mode does not jump. Any other extra mode skips this block.
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode == true)
            {
                if (ExtraControl.Extramode == ExtraMode.ALL)
                {
                    if (IsTags(_tag, "EoS;") == true)
                    {
                        // Returning 1 right after SetGoNode ends the method, so startJump and
                        // returnEnd in the same tag string are not processed once this jump is
                        // taken.
                        SetGoNode("Special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraControl.Extramode == ExtraMode.H)
                {
                    if (IsTags(_tag, "EoS;") == true)
                    {
                        SetGoNode("Special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraControl.Extramode == ExtraMode.ETC)
                {
                    if (IsTags(_tag, "EoE;") == true)
                    {

                        SetGoNode("Special", "rootnode");

                        return 1;
                    }
                }

            }
            // Outside the recollection jumps, startJump resolves the node GUID from the display
            // name on the current mission data, so missionData must be set before a tag with this
            // marker runs. Because of the check order, startJump wins over returnEnd when both
            // markers are present.
            if (IsTags(_tag, "startJump;") == true)
            {
                SetGoNodeGuid(RootManager.GetNameToGuid(_userData.gameData.missionData.display));
                return 1;
            }
            if (IsTags(_tag, "returnEnd;") == true)
            {
                // returnEnd looks up the node named SubEnd by name and does not depend on any
                // mission data.
                SetGoNodeGuid(RootManager.GetNameToGuid("SubEnd"));
                return 1;
            }
            // When no jump is taken, the result is whatever the base class left in _return, not a
            // fixed 0.
            return _return;
        }

        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
        //  実行処理
        //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝

        public int OnBgmOverride()
        {
            // Returns 0 and changes nothing.
            return 0;
        }
        public int ChkRMode()
        {
            // Sets the save node's over value to isRMode only while recollection is on. When it is
            // off, the existing over value is left as it was, not cleared. Returns 0 either way.
            UnityEngine.Debug.Log("ChkRMode");
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode == true)
            {
                _savenode.over = "isRMode";
            }
            return 0;
        }
        public int ChkRoute()
        {
            // Chooses the next branch from the stored route. The whole method is skipped in
            // recollection mode, so replayed scenes do not pick a target from the saved route.
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode == true)
            {
                //回想モードではスルー
                return 0;
            }
            // Route 1 to 4 map to the select targets law, chaos, true and gameover, each with the
            // label next. Route 0 and any other value set no target. SetGameOver writes route 4,
            // which this switch turns into gameover.
            switch (_userData.gameData.route)
            {
                case 1:
                    SetSelectGoNode("law", "next");
                    break;
                case 2:
                    SetSelectGoNode("chaos", "next");
                    break;
                case 3:
                    SetSelectGoNode("true", "next");
                    break;
                case 4:
                    SetSelectGoNode("gameover", "next");
                    break;
                default:
                    break;
            }
            return 0;
        }
        public void SetGameOver()
        {
            // Route 4 is the value ChkRoute maps to gameover, and the same value makes the send
            // case of EndAdv swap the first two divisions back. overflag must already hold at
            // least one element, because index 0 is written directly.
            _userData.gameData.route = 4;
            _savenode.overflag[0] = "gameover";
        }



        #region　シナリオクリア後の処理
        /// <summary>
        /// Applies the save-data results of finishing the scenario named nodeName. The switch has
        /// one case per scenario that has results. Names without a case still reach the shared
        /// tail. Most join cases follow one shape: if the unit is not yet released, Lvset raises
        /// its level, its division goes into the player party at a fixed slot, a joined notice is
        /// queued, the starter equipment is added and equipped the first time, then stats are
        /// recalculated and party HP and MP reset.
        /// </summary>
        public void EndAdv(string nodeName)
        {
            UnityEngine.Debug.Log("Start EndAdv");
            // This early return also skips SetIteValue and SetLastScenario. Replaying a scene from
            // recollection therefore leaves party, items, flags and last-scenario records
            // untouched.
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode == true)
            {
                //回想モードではスルー
                return;
            }
            //リバースキャラリスト用
            var heroine = new HeroineData();
            // Substring(1, 1) needs nodeName to be at least two characters long. A shorter name
            // throws ArgumentOutOfRangeException here, before the length check inside
            // SetLastScenario is reached.
            string reserv = nodeName.Substring(1, 1);
            HeroineData srcdata = _userData.heroineData.Find(a => a != null && a.SetStatusData(0).advId == "v");
            string resv = string.Empty;
            // levShin is read once before the switch. The s0611 case copies it into another unit's
            // level, so that unit gets c1000's level as it was on entry.
            int levShin = FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1000");
            int levHiro = FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1001");
            // upplayerId, crestPos and upeqId are scratch values. Each case overwrites them before
            // use, and nothing carries from one case to another.
            int upplayerId = 0;
            int crestPos = 0;
            string upeqId = string.Empty;
            switch (nodeName)
            {
                //デフォ習得素材・書物
                case "s0000":
                    // s0000 hands out one of each of a fixed set of p and s items through
                    // AddNumber. There is no notice and no ownership check, so finishing this node
                    // again adds another copy of each.
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7000", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7002", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7009", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7013", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7007", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7018", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7014", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7020", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7022", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7024", 1);

                    FunctionDataSet.Instance.itemDataF.AddNumber("s5056", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5057", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5061", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5063", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5060", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5066", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5064", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5067", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5068", 1);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5069", 1);
                    break;
                //始原素材獲得
                case "s8888":
                    // s8888 opens individual scenarios and makes side scenarios p to v selectable.
                    // SetScenarioSelectable ignores an id with no matching heroine, so a missing
                    // entry is skipped without error.
                    _Flg["openIndeviScenario"] = true;
                    SetScenarioSelectable("p", true);
                    SetScenarioSelectable("q", true);
                    SetScenarioSelectable("r", true);
                    SetScenarioSelectable("s", true);
                    SetScenarioSelectable("t", true);
                    SetScenarioSelectable("u", true);
                    SetScenarioSelectable("v", true);
                    // p7045 is granted only when the player does not already hold it and
                    // gameData.clear is above 0. While clear is 0 nothing is added here, and s1101
                    // later takes one p7045 away only while clear is 0.
                    if (FunctionDataSet.Instance.itemDataF.CheckNumber("p7045") == false
                        && UserDataSet.Save.gameData.clear > 0)
                    {
                        FunctionDataSet.Instance.itemDataF.AddNumber("p7045", 1);
                        // The message uses comma-separated fields: the text, the number 3 in the
                        // place SetQueueInfo fills with its timer, an image resource reference and
                        // a sound path. The embedded \n splits the text over two lines. The id 0
                        // and the type cut2 are the same in every notice in this method.
                        InformationCutinControl.QueueInfo(0, "周回ボーナスとして灰の福音を入手しました。\n禍神や灰魔のクレストを入手できるようになります。,3,itemresource@item_important:p7045,effectaudio/ads01_comedy-sound_07", "cut2");
                    }
                    break;
                case "s0001":
                    break;
                case "s0002":
                    // s0002 only records a BGM log entry in the system save; party and items are
                    // unchanged.
                    SystemDataSet.Save.advDataControl.SetBgmLog("tn06_song01");
                    break;
                case "s0003":
                    // s0003 joins unit 3 at party slot 2 if it is not released yet. Lvset runs
                    // first, so the unit's level is raised before its division joins the party and
                    // before CalcStatusBase reads it.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(3) == false)
                    {
                        Lvset("c1003");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 2, UserDataSet.Save.divisions.player[3], -1);
                        InformationCutinControl.QueueInfo(0, "セレスが仲間になりました。,3,commonresource@friend_add_1003,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 3;
                        upeqId = "e4033";
                        // CheckOpen guards the starter equipment. If e4033 is already open, for
                        // example from an earlier join, it is neither added nor equipped again,
                        // and the unit keeps what it has in that position.
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            // SetUnit puts the entry GetEquipDic returns for upeqId into the
                            // division's MIN_DIVISIONDATACONTROL_EQUIP position, so the item added
                            // on the line above is the one that gets equipped.
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        // Stats are recalculated after equipping, so the new item is included.
                        // InitHPMP runs last, after the recalculation.
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[3].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0004":
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2005", 1);
                    InformationCutinControl.QueueInfo(0, "ハガネムスヒのクレストを入手しました。,3,itemresource@item_crest:g2005,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0005":
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2009", 1);
                    InformationCutinControl.QueueInfo(0, "セシャトのクレストを入手しました。,3,itemresource@item_crest:g2009,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0101":
                    // s0101 follows the join pattern for unit 2 at party slot 1 and also opens
                    // individual scenarios. The flag is set only inside the guard, so finishing
                    // the node after the unit is released leaves the flag as it is.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(2) == false)
                    {
                        Lvset("c1002");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 1, UserDataSet.Save.divisions.player[2], -1);
                        _Flg["openIndeviScenario"] = true;
                        InformationCutinControl.QueueInfo(0, "アリアが仲間になりました。,3,commonresource@friend_add_1002,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 2;
                        upeqId = "e4018";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[2].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0102_k":
                    // s0102_k only sets the save sub-name. The same text is set by rpgname for id
                    // 102.
                    _savenode.SaveSubName = "防塵布の素材収集";
                    break;
                case "s0103":
                    // s0103 has two independent checks for unit 5. The first runs when the unit is
                    // not released and uses party slot 5. The second runs when CheckNotSet reports
                    // c1005 as not placed and uses slot 7. If both hold in one call, the join runs
                    // twice, each time with Lvset, a notice and a party placement.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(5) == false)
                    {
                        Lvset("c1005");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[5], -1);
                        InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 5;
                        upeqId = "e4063";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));

                            // Inside the same first-time branch the unit also gets crest g2002,
                            // placed at the MIN_DIVISIONDATACONTROL_SOUSHIN position through
                            // GetSoushinDic. crestPos only carries that position into SetUnit.
                            // upeqId is reused for the crest id after the equipment id has been
                            // used.
                            upeqId = "g2002";
                            crestPos = DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN;
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, crestPos, UserDataSet.Save.unitData.GetSoushinDic(upeqId));
                        }
                    }
                    if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1005") == true)
                    {
                        Lvset("c1005");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                        InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 5;
                        upeqId = "e4063";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));

                            upeqId = "g2002";
                            crestPos = DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN;
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, crestPos, UserDataSet.Save.unitData.GetSoushinDic(upeqId));
                        }
                    }
                    // These two calls sit outside both checks, so unit 5's stats are recalculated
                    // and HP and MP reset even when neither join happened.
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[5].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s0104":
                    // s0104 joins unit 11 at party slot 5 with starter equipment e4117, following
                    // the same first-time equipment guard.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(11) == false)
                    {
                        Lvset("c1011");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[11], -1);
                        InformationCutinControl.QueueInfo(0, "アルバートが仲間になりました。,3,commonresource@friend_add_1011,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 11;
                        upeqId = "e4117";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[11].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0110":
                    // s0110 adds one s5057 through AddNumber with a notice. Material grants use
                    // AddNumber, while crests and equipment use AddNumberDE.
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5057", 1);
                    InformationCutinControl.QueueInfo(0, "マルドゥックの神核を入手しました。,3,itemresource@item_material:s5057,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0113":
                    // RemoveUnit returns without doing anything when gameData.fix is true, so on
                    // fixed-placement saves unit 11 stays in the party.
                    RemoveUnit(11);
                    break;
                case "s0111":
                    break;
                case "s0201":
                // s0201 falls through to s0202. Both names open individual scenarios and make a, b
                // and c selectable.
                case "s0202":
                    _Flg["openIndeviScenario"] = true;
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    break;
                case "s0205":
                    // s0205 swaps unit 5 for unit 8. The removal runs before unit 8 is placed in
                    // party slot 5, and the removal is skipped on fixed-placement saves while the
                    // join is not.
                    RemoveUnit(5);
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(8) == false)
                    {
                        Lvset("c1008");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[8], -1);
                        upplayerId = 8;
                        upeqId = "e4095";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        // The joined notice for unit 8 is queued only when gameMode is 0. The
                        // party, equipment and stat changes happen in every mode.
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "フレンが仲間になりました。,3,commonresource@friend_add_1008,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[8].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0207":
                    // s0207 reverses s0205: unit 8 leaves, then unit 5 returns. The first block
                    // places unit 5 without Lvset. Only the CheckNotSet block raises its level.
                    // Stats are recalculated after both blocks whatever they did.
                    RemoveUnit(8);
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(5) == false)
                    {
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[5], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                    }
                    if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1005") == true)
                    {
                        Lvset("c1005");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                    }
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[5].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s0214":
                    // s0214 removes unit 2 and makes side scenario b unselectable.
                    RemoveUnit(2);
                    SetScenarioSelectable("b", false);
                    break;
                case "s0301":
                    // s0301 joins unit 11 at slot 5 with no starter equipment and closes
                    // individual scenarios. The flag is cleared only when the join actually
                    // happens.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(11) == false)
                    {
                        Lvset("c1011");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[11], -1);
                        _Flg["openIndeviScenario"] = false;
                        InformationCutinControl.QueueInfo(0, "アルバートが仲間になりました。,3,commonresource@friend_add_1011,effectaudio/ads01_comedy-sound_07", "cut2");
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[11].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0304":
                    // s0304 joins unit 2 at slot 5 after Lvset, without starter equipment.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(2) == false)
                    {
                        Lvset("c1002");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[2], -1);
                        InformationCutinControl.QueueInfo(0, "アリアが仲間になりました。,3,commonresource@friend_add_1002,effectaudio/ads01_comedy-sound_07", "cut2");
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[2].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "s0306":
                    // s0306, s0405 and s0508 close side scenarios a, b and c. s0401, s0414 and
                    // s0601 reopen them. Which scenarios are open at a given time depends on which
                    // of these nodes finished last.
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    SetScenarioSelectable("c", false);
                    break;
                case "s0316":
                    RemoveUnit(11);
                    // s0316 removes unit 11 and records za0901h in the system scene log.
                    SystemDataSet.Save.advDataControl.SetSceneLog("za0901h");
                    break;
                case "s0401":
                    // s0401 opens individual scenarios and makes a, b and c selectable again.
                    _Flg["openIndeviScenario"] = true;
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    break;
                case "s0405":
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    SetScenarioSelectable("c", false);
                    break;
                case "s0414":
                    // s0414 reopens a, b and c and grants one s5061 material and one g2028 crest,
                    // each with its own notice. The grants have no check, so they repeat each time
                    // the node finishes.
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5061", 1);
                    InformationCutinControl.QueueInfo(0, "ナンムの紡ぎ糸を入手しました。,3,itemresource@item_material:s5061,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2028", 1);
                    InformationCutinControl.QueueInfo(0, "ナンムのクレストを入手しました。,3,itemresource@item_crest:g2028,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0503":
                    break;
                case "s0508":
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    SetScenarioSelectable("c", false);
                    break;
                case "s0510":
                    // s0510 removes unit 5, subject to the fix check in RemoveUnit, and closes
                    // scenario d. Scenario d becomes selectable again in s1001.
                    RemoveUnit(5);
                    SetScenarioSelectable("d", false);

                    break;
                case "s0601":
                    // s0601 reopens a, b and c without touching the individual-scenario flag.
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    break;
                case "s0603":
                    break;
                case "s0606":
                    // s0606 adds g to the selectable side scenarios. s0607 closes it together with
                    // a to c, and s0611 reopens all four.
                    SetScenarioSelectable("g", true);
                    break;
                case "s0607":
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    SetScenarioSelectable("c", false);
                    SetScenarioSelectable("g", false);
                    break;
                case "s0611":
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    SetScenarioSelectable("g", true);

                    // In s0611 unit 6 joins at slot 5, and its level is set straight to levShin,
                    // c1000's level read on entry, instead of going through Lvset. SetLevelPlayer
                    // writes it whether the unit's current level is higher or lower. The two
                    // crests after the guard are granted every time s0611 finishes.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(6) == false)
                    {
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[6], -1);
                        InformationCutinControl.QueueInfo(0, "ナムタルが仲間になりました。,3,commonresource@friend_add_1006,effectaudio/ads01_comedy-sound_07", "cut2");
                        FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1006", levShin);
                        upplayerId = 6;
                        upeqId = "e4075";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[6].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2010", 1);
                    InformationCutinControl.QueueInfo(0, "ウガルルムのクレストを入手しました。,3,itemresource@item_crest:g2010,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2013", 1);
                    InformationCutinControl.QueueInfo(0, "アンズーのクレストを入手しました。,3,itemresource@item_crest:g2013,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0704":
                    SetScenarioSelectable("h", true);
                    break;
                case "s0715":
                    SystemDataSet.Save.advDataControl.SetSceneLog("zb0901h");
                    break;
                case "s0721":
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    SetScenarioSelectable("c", false);
                    SetScenarioSelectable("g", false);
                    SetScenarioSelectable("h", false);
                    // s0721 closes five side scenarios and joins units 7 and 8 at slots 5 and 6.
                    // Unit 7's first-time branch also equips crest g2034. Each join is guarded on
                    // its own, so either can happen without the other.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(7) == false)
                    {
                        Lvset("c1007");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[7], -1);
                        InformationCutinControl.QueueInfo(0, "マルチナが仲間になりました。,3,commonresource@friend_add_1007,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 7;
                        upeqId = "e4085";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));

                            upeqId = "g2034";
                            crestPos = DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN;
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, crestPos, UserDataSet.Save.unitData.GetSoushinDic(upeqId));
                        }
                    }
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(8) == false)
                    {
                        Lvset("c1008");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[8], -1);
                        InformationCutinControl.QueueInfo(0, "フレンが仲間になりました。,3,commonresource@friend_add_1008,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 8;
                        upeqId = "e4095";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                    }
                    // Both divisions are recalculated before a single InitHPMP, even if neither
                    // join ran.
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[7].DIVISION, true);
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[8].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s0725":
                    // s0725 reopens the five scenarios closed by s0721 and grants crest g2040.
                    SetScenarioSelectable("a", true);
                    SetScenarioSelectable("b", true);
                    SetScenarioSelectable("c", true);
                    SetScenarioSelectable("g", true);
                    SetScenarioSelectable("h", true);
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2040", 1);
                    InformationCutinControl.QueueInfo(0, "クルールのクレストを入手しました。,3,itemresource@item_crest:g2040,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s0801":
                    // s0801 joins unit 9 at slot 7. The individual-scenario flag is cleared after
                    // the guard, so it is cleared even when unit 9 was already released.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(9) == false)
                    {
                        Lvset("c1009");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[9], -1);
                        InformationCutinControl.QueueInfo(0, "サーシャが仲間になりました。,3,commonresource@friend_add_1009,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 9;
                        upeqId = "e4105";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[9].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s0806":
                    // s0806 removes unit 9 through RemoveUnit, which queues unit 9's left notice
                    // only in gameMode 0.
                    RemoveUnit(9);
                    break;
                case "s0901":
                    // s0901 opens individual scenarios with side scenarios e and f. s0907 clears
                    // the flag but leaves e and f selectable.
                    _Flg["openIndeviScenario"] = true;
                    SetScenarioSelectable("e", true);
                    SetScenarioSelectable("f", true);
                    break;
                case "s0907":
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s1001":
                    // s1001 brings unit 5 back through the same two independent checks as s0103,
                    // both at slot 7, and joins unit 9 at slot 8, neither with starter equipment.
                    // Scenarios d and w become selectable, and both units are recalculated before
                    // InitHPMP whatever the checks returned.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(5) == false)
                    {
                        Lvset("c1005");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                        InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                    }
                    if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1005") == true)
                    {
                        Lvset("c1005");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                        InformationCutinControl.QueueInfo(0, "ソニアが仲間になりました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                    }
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(9) == false)
                    {
                        Lvset("c1009");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 8, UserDataSet.Save.divisions.player[9], -1);
                        InformationCutinControl.QueueInfo(0, "サーシャが仲間になりました。,3,commonresource@friend_add_1009,effectaudio/ads01_comedy-sound_07", "cut2");
                    }
                    SetScenarioSelectable("d", true);
                    SetScenarioSelectable("w", true);
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[5].DIVISION, true);
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[9].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s1003":
                    SystemDataSet.Save.advDataControl.SetSceneLog("zc0901h");
                    break;
                case "s1101":
                    _Flg["openIndeviScenario"] = true;
                    // s1101 opens individual scenarios. While clear is 0, one p7045 is taken away
                    // by adding -1. When clear is above 0, the copy is kept.
                    if (UserDataSet.Save.gameData.clear == 0)
                    {
                        FunctionDataSet.Instance.itemDataF.AddNumber("p7045", -1);
                        InformationCutinControl.QueueInfo(0, "塵灰の誘惑を克服し、灰の福音が消失しました。,3,itemresource@item_important:p7045,effectaudio/ads01_comedy-sound_07", "cut2");
                    }
                    break;
                case "s1102":
                    // s1102, s1201, s1301 and s1151 clear the individual-scenario flag, and s1115
                    // and s1206 set it. These cases do nothing else.
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s1115":
                    _Flg["openIndeviScenario"] = true;
                    break;
                case "s1201":
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s1206":
                    _Flg["openIndeviScenario"] = true;
                    break;
                case "s1301":
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s1151":
                    _Flg["openIndeviScenario"] = false;
                    break;
                case "s1152":
                    // In s1152 the player side moves from division 0 to division 1. RemoveUnit(99)
                    // drops the group. c1001 gets the higher level and proficiency. Division 0
                    // leaves the party, division 1 takes slot 0, and ExchangeDivs(0, 1) swaps the
                    // first two divisions. The send case does the reverse for routes 2 and 4.
                    RemoveUnit(99);
                    // Lvset and Proficiencyset on c1001 compare it with itself and c1000, so c1001
                    // ends with the higher of the two values. Example: c1000 at level 40 and c1001
                    // at 35 leave c1001 at 40.
                    Lvset("c1001");
                    Proficiencyset("c1001");
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[0]);
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 0, UserDataSet.Save.divisions.player[1], -1);
                    FunctionDataSet.Instance.partyDataF.ExchangeDivs(0, 1);
                    // Unit 10 joins at slot 6 with starter equipment e4111. Divisions 1 and 10 are
                    // recalculated whether or not the join happened.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(10) == false)
                    {
                        Lvset("c1010");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[10], -1);
                        InformationCutinControl.QueueInfo(0, "灰かぶり姫が仲間になりました。,3,commonresource@friend_add_1010,effectaudio/ads01_comedy-sound_07", "cut2");
                        upplayerId = 10;
                        upeqId = "e4111";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                    }
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[1].DIVISION, true);
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[10].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;

                case "s1256":
                    // s1256 sets overflag 0 to s1257e, the node whose own case later sets chaos,
                    // and grants p7028 with a notice.
                    RootManager.SetOverflag(0, "s1257e");
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7028", 1);
                    InformationCutinControl.QueueInfo(0, "賢者の石・塵灰を入手しました。,3,itemresource@item_important:p7028,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "zb0501h":
                    // za0501h, zb0501h and zc0501h each close the two side scenarios other than
                    // their own letter and point overflag 0 at the matching ending node: za to
                    // s1306e, zb to s1307e, zc to s1308e.
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("c", false);
                    RootManager.SetOverflag(0, "s1307e");
                    break;
                case "zc0501h":
                    SetScenarioSelectable("a", false);
                    SetScenarioSelectable("b", false);
                    RootManager.SetOverflag(0, "s1308e");
                    break;
                case "za0501h":
                    SetScenarioSelectable("c", false);
                    SetScenarioSelectable("b", false);
                    RootManager.SetOverflag(0, "s1306e");
                    break;
                case "yg2101":
                    // yg2101 joins unit 9 at slot 5. The joined notice depends on gameMode 0, but
                    // the join, equipment and recalculation do not.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(9) == false)
                    {
                        Lvset("c1009");
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 5, UserDataSet.Save.divisions.player[9], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "サーシャが仲間になりました。,3,commonresource@friend_add_1009,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                        upplayerId = 9;
                        upeqId = "e4105";
                        if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                        {
                            FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                            FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[9].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "yg2202":
                    // yg2202 removes unit 9 again through RemoveUnit.
                    RemoveUnit(9);
                    break;
                case "yh1103":
                    // The reward nodes for side scenarios grant one crest through AddNumberDE or
                    // one material through AddNumber, with a notice, each time they finish.
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2062", 1);
                    InformationCutinControl.QueueInfo(0, "フワワのクレストを入手しました。,3,itemresource@item_crest:g2062,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "ya0104":
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5058", 1);
                    InformationCutinControl.QueueInfo(0, "希少仙寿草を入手しました。,3,itemresource@item_material:s5058,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "ya0301":
                    // ya0301 takes division 4 out of the party directly instead of calling
                    // RemoveUnit. Like RemoveUnit, it does nothing when fix is true. Unlike it,
                    // RemoveUnitItems is not called, so division 4 keeps its equipped positions.
                    if (UserDataSet.Save.gameData.fix == false)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[4]);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "エンリが離脱しました。,3,commonresource@friend_add_1004,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                    }
                    break;
                case "ya0301_2":
                    // ya0301_2 puts division 4 back at slot 6 when unit 4 is not released and
                    // recalculates its stats. It does not use Lvset.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(4) == false)
                    {
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[4], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "エンリが復帰しました。,3,commonresource@friend_add_1004,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[4].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "ya0303":
                    // ya0303 removes division 4 from the party without a notice and without
                    // stripping items.
                    if (UserDataSet.Save.gameData.fix == false)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[4]);
                    }
                    break;
                case "ya0304":
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(4) == false)
                    {
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[4], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "エンリが復帰しました。,3,commonresource@friend_add_1004,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[4].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    //loopdata実装以前の仕様回避用※実装以降ここを通る事がない
                    if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1004") == true)
                    {
                        // This second placement runs only when CheckNotSet reports c1004 as not
                        // placed. If both checks hold, the placement, notice and recalculation run
                        // twice.
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[4], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "エンリが復帰しました。,3,commonresource@friend_add_1004,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[4].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "ya0503":
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2065", 1);
                    InformationCutinControl.QueueInfo(0, "アナトのクレストを入手しました。,3,itemresource@item_crest:g2065,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "yc0301":
                    // yc0301 removes division 3 from the party when fix is false, with a left
                    // notice only in gameMode 0.
                    if (UserDataSet.Save.gameData.fix == false)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[3]);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "セレスが離脱しました。,3,commonresource@friend_add_1003,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                    }
                    break;
                case "yc0303":
                    // yc0303 puts division 3 back at slot 6 but, unlike ya0304, does not
                    // recalculate stats or call InitHPMP.
                    if (FunctionDataSet.Instance.unitDataF.CheckRelease(3) == false)
                    {
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[3], -1);
                        if (UserDataSet.Save.gameData.gameMode == 0)
                        {
                            InformationCutinControl.QueueInfo(0, "セレスが復帰しました。,3,commonresource@friend_add_1003,effectaudio/ads01_comedy-sound_07", "cut2");
                        }
                    }
                    break;
                case "yc0401":
                    // yc0401 adds one s5062 material with a notice.
                    FunctionDataSet.Instance.itemDataF.AddNumber("s5062", 1);
                    InformationCutinControl.QueueInfo(0, "浄化剤を入手しました。,3,itemresource@item_material:s5062,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "yc0503":
                    FunctionDataSet.Instance.itemDataF.AddNumberDE("g2068", 1);
                    InformationCutinControl.QueueInfo(0, "イナンナのクレストを入手しました。,3,itemresource@item_crest:g2068,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "zi0101h":
                    // zi0101h sets overflag 0 to chaos and grants p7045 with no check, so each
                    // finish outside recollection adds another copy.
                    RootManager.SetOverflag(0, "chaos");
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7045", 1);
                    InformationCutinControl.QueueInfo(0, "灰の福音を入手しました。\n禍神や灰魔のクレストを入手できるようになります。,3,itemresource@item_important:p7045,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "zf0101h":
                    // zf0101h and zi0201h only set overflag 0, to law and chaos respectively.
                    RootManager.SetOverflag(0, "law");
                    break;
                case "zi0201h":
                    RootManager.SetOverflag(0, "chaos");
                    break;
                case "s1306e":
                    // The ending nodes s1306e, s1307e and s1308e set overflag 0 to law, and s1257e
                    // sets it to chaos. All four record the same BGM log entry.
                    RootManager.SetOverflag(0, "law");
                    SystemDataSet.Save.advDataControl.SetBgmLog("tn06_song02");
                    break;
                case "s1307e":
                    RootManager.SetOverflag(0, "law");
                    SystemDataSet.Save.advDataControl.SetBgmLog("tn06_song02");
                    break;
                case "s1308e":
                    RootManager.SetOverflag(0, "law");
                    SystemDataSet.Save.advDataControl.SetBgmLog("tn06_song02");
                    break;
                case "s1257e":
                    RootManager.SetOverflag(0, "chaos");
                    SystemDataSet.Save.advDataControl.SetBgmLog("tn06_song02");
                    break;
                case "send":
                    // send raises c1000 to the higher level and proficiency of c1000 and c1001.
                    // For route 2 or 4 it then removes division 1, puts division 0 at party slot 0
                    // and swaps divisions 0 and 1, reversing s1152. Routes 1 and 3 get only the
                    // level and proficiency update.
                    Lvset("c1000");
                    Proficiencyset("c1000");
                    // The route here is read from UserDataSet.Save, while ChkRoute and SetSaveName
                    // read it from _userData.
                    if (UserDataSet.Save.gameData.route == 2)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[1]);
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 0, UserDataSet.Save.divisions.player[0], -1);
                        FunctionDataSet.Instance.partyDataF.ExchangeDivs(0, 1);
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[0].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    if (UserDataSet.Save.gameData.route == 4)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[1]);
                        FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 0, UserDataSet.Save.divisions.player[0], -1);
                        FunctionDataSet.Instance.partyDataF.ExchangeDivs(0, 1);
                        FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[0].DIVISION, true);
                        FunctionDataSet.Instance.partyDataF.InitHPMP();
                    }
                    break;
                case "zp0101h":
                    // The first scenarios of the zp, zs, zq, zr and zt series hand out p7029 to
                    // p7033 through Getitemnotadv, which gives nothing unless gameMode is 0.
                    Getitemnotadv("p7029");
                    break;
                case "zs0101h":
                    Getitemnotadv("p7030");
                    break;
                case "zq0101h":
                    Getitemnotadv("p7031");
                    break;
                case "zr0101h":
                    Getitemnotadv("p7032");
                    break;
                case "zt0101h":
                    Getitemnotadv("p7033");
                    break;
                case "s1304":
                    // s1304 and s1255 only reset party HP and MP.
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s1305":
                    // s1305 adds one p7041 with a notice, with no ownership check.
                    FunctionDataSet.Instance.itemDataF.AddNumber("p7041", 1);
                    InformationCutinControl.QueueInfo(0, "カリオストロ学院徽章を入手しました。,3,itemresource@item_important:p7041,effectaudio/ads01_comedy-sound_07", "cut2");
                    break;
                case "s1255":
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yp0101":
                    // yp0101 to yv0101 join units 12 to 18 (c1012 to c1018) at slot 6. There is no
                    // release check and no starter equipment, so finishing one again repeats the
                    // placement and the notice.
                    Lvset("c1012");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[12], -1);
                    InformationCutinControl.QueueInfo(0, "マルドゥックが仲間になりました。,3,commonresource@friend_add_1012,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[12].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yq0101":
                    Lvset("c1013");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[13], -1);
                    InformationCutinControl.QueueInfo(0, "ティアマトが仲間になりました。,3,commonresource@friend_add_1013,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[13].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yr0101":
                    Lvset("c1014");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[14], -1);
                    InformationCutinControl.QueueInfo(0, "キュベが仲間になりました。,3,commonresource@friend_add_1014,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[14].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "ys0101":
                    Lvset("c1015");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[15], -1);
                    InformationCutinControl.QueueInfo(0, "アプスーが仲間になりました。,3,commonresource@friend_add_1015,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[15].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yt0101":
                    Lvset("c1016");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[16], -1);
                    InformationCutinControl.QueueInfo(0, "シャマシュが仲間になりました。,3,commonresource@friend_add_1016,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[16].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yu0101":
                    Lvset("c1017");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[17], -1);
                    InformationCutinControl.QueueInfo(0, "アシュリーが仲間になりました。,3,commonresource@friend_add_1017,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[17].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "yv0101":
                    Lvset("c1018");
                    FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[18], -1);
                    InformationCutinControl.QueueInfo(0, "レヴィアが仲間になりました。,3,commonresource@friend_add_1018,effectaudio/ads01_comedy-sound_07", "cut2");
                    FunctionDataSet.Instance.calcStatusF.CalcStatusBase(UserDataSet.Save.unitData.player[18].DIVISION, true);
                    FunctionDataSet.Instance.partyDataF.InitHPMP();
                    break;
                case "s7777":
                    // s7777 grants p7047 only when chaos is above 0 and the player holds neither
                    // p7047 nor e4138, so it is given at most once while either item is held.
                    if (UserDataSet.Save.gameData.chaos > 0 && FunctionDataSet.Instance.itemDataF.CheckNumber("p7047") == false && FunctionDataSet.Instance.itemDataF.CheckNumber("e4138") == false)
                    {
                        FunctionDataSet.Instance.itemDataF.AddNumber("p7047", 1);
                        InformationCutinControl.QueueInfo(0, "ＤＬ特典、氷華の結晶を入手しました。,3,itemresource@item_important:p7047,effectaudio/ads01_comedy-sound_07", "cut2");

                    }
                    break;
                case "s5555":
                    // s5555 sets overflag 0 to an empty string. On non-fixed saves where unit 11
                    // is released, it also removes division 11 from the party and strips its
                    // positions, without a notice.
                    RootManager.SetOverflag(0, string.Empty);

                    if (UserDataSet.Save.gameData.fix == false && FunctionDataSet.Instance.unitDataF.CheckRelease(11) == true)
                    {
                        FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[11]);
                        RemoveUnitItems(11);
                    }
                    break;
                case "osystem":
                    int isBonus = 0;
                    if (isBonus == 1 && UserDataSet.Save.gameData.difficulty == 0)
                    {
                        DebugEquipGet(1);
                        DebugGodGet(5);
                        DebugItemGet(9);
                        DebugCharacterGet(1);
                        DebugCharacterExp();
                    }
                    break;
            }

            // The tail runs for every nodeName that gets through the switch, including names with
            // no case. The item value list is set from an empty array, then SetLastScenario files
            // the name. Example: s0306 sets lastMainScenario, and yc0503 sets lastScenario on the
            // heroine whose advId is c.
            UserDataSet.Save.itemData.SetIteValue(new string[0]);

            //最後に見たシナリオを記録。キャラルートと現在いるルートが一致しているシナリオを見たならキャラシナリオ扱いで処理
            SetLastScenario(nodeName);

            UnityEngine.Debug.Log("complete EndAdv:" + nodeName);
        }
        #endregion

        #region 入手表示演出
        /// <summary>
        /// Queues a notice whose display time grows with the text length. timer = 3 + word.Length /
        /// 30 with integer division, so 29 characters give 3 and 65 give 5. sePattern picks the
        /// sound suffix: 0 adds none, 1 and 2 add one of the two sound paths. Any other value
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static void SetQueueInfo(int id, string word, int sePattern)
        {
            var seData = new string[]{"",
                ",effectaudio/ads01_comedy-sound_07",
                ",effectaudio/ads02_human_motion_01"
            };
            // The length is taken before semicolons are replaced. Each semicolon becomes a single
            // \n, so the count would be the same either way.
            var timer = 3 + word.Length / 30;
            // Semicolons in word become line breaks in the shown text. Only the text part is
            // changed; the timer and sound fields are added after.
            word = word.Replace(";", "\n");
            // The id is fixed at 0 and the type at cut2, the same as the direct QueueInfo calls in
            // EndAdv.
            InformationCutinControl.QueueInfo(
                0,
                word + "," + timer.ToString() + seData[sePattern],
                "cut2"
            );
        }
        #endregion

        #region シナリオ フラグ変更処理
        /// <summary>
        /// Sets the individual-scenario flag, closes side scenarios a to h and makes p to v
        /// selectable. Scenario w is not touched and keeps its current state.
        /// </summary>
        public void Storyopen()
        {
            _Flg["openIndeviScenario"] = true;
            SetScenarioSelectable("a", false);
            SetScenarioSelectable("b", false);
            SetScenarioSelectable("c", false);
            SetScenarioSelectable("d", false);
            SetScenarioSelectable("h", false);
            SetScenarioSelectable("e", false);
            SetScenarioSelectable("f", false);
            SetScenarioSelectable("g", false);
            SetScenarioSelectable("p", true);
            SetScenarioSelectable("q", true);
            SetScenarioSelectable("r", true);
            SetScenarioSelectable("s", true);
            SetScenarioSelectable("t", true);
            SetScenarioSelectable("u", true);
            SetScenarioSelectable("v", true);
        }
        #endregion

        #region　獲得装備／獲得クレスト削除の為の処理
        //キャラクター離脱時に使用されている
        public void RemoveUnitItems(int id)  //クレスト削除
        {
            // Calls divisionDataF.RemoveUnit on positions 1 to 4 of division id, each with 0 as
            // the second argument. Party membership is not changed here; callers remove the
            // division from the party themselves.
            FunctionDataSet.Instance.divisionDataF.RemoveUnit(UserDataSet.Save.divisions.player[id], 0, 1);
            FunctionDataSet.Instance.divisionDataF.RemoveUnit(UserDataSet.Save.divisions.player[id], 0, 2);
            FunctionDataSet.Instance.divisionDataF.RemoveUnit(UserDataSet.Save.divisions.player[id], 0, 3);
            FunctionDataSet.Instance.divisionDataF.RemoveUnit(UserDataSet.Save.divisions.player[id], 0, 4);
        }
        #endregion

        #region 始原素材入手
        public void Getitemnotadv(string itemId)
        {
            // Returns at once in gameMode 1, and every branch also requires gameMode 0, so no
            // other mode gets anything. Ids other than p7029 to p7034 are ignored.
            if (UserDataSet.Save.gameData.gameMode == 1) return;
            if (itemId == "p7029" && UserDataSet.Save.gameData.gameMode == 0)
            {
                // AddNumber runs with no ownership check, so calling this again with the same id
                // adds another copy and another notice.
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の火のエレメントを入手しました。,3,itemresource@item_important:p7029,effectaudio/ads01_comedy-sound_07", "cut2");
                return;
            }
            if (itemId == "p7030" && UserDataSet.Save.gameData.gameMode == 0)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の水のエレメントを入手しました。,3,itemresource@item_important:p7030,effectaudio/ads01_comedy-sound_07", "cut2");
                return;
            }
            if (itemId == "p7031" && UserDataSet.Save.gameData.gameMode == 0)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の風のエレメントを入手しました。,3,itemresource@item_important:p7031,effectaudio/ads01_comedy-sound_07", "cut2");
                return;
            }
            if (itemId == "p7032" && UserDataSet.Save.gameData.gameMode == 0)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の土のエレメントを入手しました。,3,itemresource@item_important:p7032,effectaudio/ads01_comedy-sound_07", "cut2");
                return;
            }
            if (itemId == "p7033" && UserDataSet.Save.gameData.gameMode == 0)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の光のエレメントを入手しました。,3,itemresource@item_important:p7033,effectaudio/ads01_comedy-sound_07", "cut2");
            }
            if (itemId == "p7034" && UserDataSet.Save.gameData.gameMode == 0)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber(itemId, 1);
                InformationCutinControl.QueueInfo(0, "始原の闇のエレメントを入手しました。,3,itemresource@item_important:p7034,effectaudio/ads01_comedy-sound_07", "cut2");
                return;
            }
        }
        #endregion

        #region　レベル共有処理
        public void Lvset(string upid)
        {
            // Raises unit upid to the higher level of c1000 and c1001 when its own level is lower;
            // it never lowers a level. Example: c1000 at 20, c1001 at 25 and upid at 18 sets upid
            // to 25. With upid at 30 nothing changes.
            int levShin = FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1000");
            int levHiro = FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1001");
            int levupId = FunctionDataSet.Instance.unitDataF.GetLevelPlayer(upid);

            // levShin >= levHiro covers the tie, so equal levels copy from c1000. The two
            // conditions exclude each other, so at most one write happens. The strict > against
            // levupId skips a unit already at that level.
            if (levShin >= levHiro && levShin > levupId)
            {
                // The level is read again instead of using levShin. Nothing runs between the two
                // reads, so both give the same number.
                FunctionDataSet.Instance.unitDataF.SetLevelPlayer(upid, FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1000"));
            }
            if (levHiro > levShin && levHiro > levupId)
            {
                FunctionDataSet.Instance.unitDataF.SetLevelPlayer(upid, FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1001"));
            }
        }
        #endregion

        #region　熟練度共有処理
        public void Proficiencyset(string upid)
        {
            // Same rule as Lvset, applied to proficiency. upid is raised to the higher of c1000
            // and c1001, ties copy from c1000, and the value is never lowered. Example: 120 for
            // c1000, 90 for c1001 and 100 for upid set upid to 120.
            int pro00 = FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1000");
            int pro01 = FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1001");
            int prodef = FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer(upid);
            if (pro00 >= pro01 && pro00 > prodef)
            {
                FunctionDataSet.Instance.unitDataF.SetProficiencyPlayer(upid, FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1000"));
            }
            if (pro01 > pro00 && pro01 > prodef)
            {
                FunctionDataSet.Instance.unitDataF.SetProficiencyPlayer(upid, FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1001"));
            }
        }

        #endregion

        #region　熟練度共有処理
        /// <summary>
        /// Copies c1000's proficiency to c1001 when c1000's is at least as high. When c1001's is
        /// higher, nothing changes. With equal values the write stores the same number again.
        /// </summary>
        public void SetProficiency()
        {
            int pro00 = FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1000");
            int pro01 = FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1001");

            if (pro00 >= pro01)
            {
                FunctionDataSet.Instance.unitDataF.SetProficiencyPlayer("c1001", FunctionDataSet.Instance.unitDataF.GetProficiencyPlayer("c1000"));
            }
        }
        #endregion

        #region 説明表示
        private void SetHowtoQueueInfo(int id, string bg, string icon, string name, string word, string type)
        {
            // Shows nothing unless _Flg holds DispHowto set to true. ContainsKey runs first, so a
            // missing key returns instead of throwing KeyNotFoundException. The cast needs the
            // stored value to be a boxed bool.
            if (!_Flg.ContainsKey("DispHowto")) return;
            var dispHowto = (bool)_Flg["DispHowto"];
            if (!dispHowto) return;

            // For a non-zero id, entries already in the dialog queue with the same index are
            // removed first, so the new explanation replaces older ones with that id. Matches are
            // gathered into a separate list before removal, because removing inside the first loop
            // would shift later indexes and skip entries.
            if (id != 0)
            {
              InformationCutinQueueDataQueue removedata = new InformationCutinQueueDataQueue();
              InformationCutinQueueDataQueue queue = GameDataSaveSet.Instance.userControlDataSet.DialogQueue;
              for(int i = 0; i < queue.Count; i++)
              {
                if (queue[i].index == id) removedata.Add(queue[i]);
              }
              for(int i = 0; i < removedata.Count; i++)
              {
                queue.Remove(removedata[i]);
              }
            }
            // Only the types cutwin and cutwins are queued, both with bg, icon, name and word
            // joined by commas. Any other type queues nothing, although matching entries have
            // already been removed above.
            if (type == "cutwin")
            {
                InformationCutinControl.QueueInfo(id, bg + "," + icon + "," + name + "," + word, type);
                return;
            }
            if (type == "cutwins")
            {
                InformationCutinControl.QueueInfo(id, bg + "," + icon + "," + name + "," + word, type);
                return;
            }
        }
        #endregion

        #region シナリオ選択可否
        public void SetScenarioSelectable(string id, bool value)
        {
            // Finds the first heroine whose status data at index 0 has the given advId and sets
            // its scenarioSelectable. If none matches, the call does nothing, so an unknown id is
            // ignored without error.
            var ud = _userData.heroineData.Find(a => a.SetStatusData(0).advId == id);
            if (ud != null)
            {
                ud.scenarioSelectable = value;
            }

        }
        #endregion

        #region lastScendarioフラグ切り替え
        public void SetLastScenario(string nodeName)
        {
            // Names shorter than two characters are ignored, because the second character is read
            // below. The first character decides the target. s or t set the shared
            // lastMainScenario flag. y or z set lastScenario, and v sets lastSpawnScenario, on the
            // heroine whose advId is the second character. Any other first character records
            // nothing.
            if (nodeName.Length < 2) return;
            var scenarioPrefix = nodeName.Substring(0, 1);
            if (scenarioPrefix == "s" || scenarioPrefix == "t")
            {
                // Example: s0306 and send both start with s, so either can become
                // lastMainScenario.
                _Flg["lastMainScenario"] = nodeName;
            }
            else if (scenarioPrefix == "y" || scenarioPrefix == "z" || scenarioPrefix == "v")
            {
                // Example: yc0503 gives advId c, and zb0501h gives b. If no heroine has that
                // advId, the name is dropped.
                var advId = nodeName.Substring(1, 1);
                var ud = _userData.heroineData.Find(a => a.SetStatusData(0).advId == advId);
                if (ud != null)
                {
                    if (scenarioPrefix == "y" || scenarioPrefix == "z")
                    {
                        ud.lastScenario = nodeName;
                    }
                    else if (scenarioPrefix == "v")
                    {
                        ud.lastSpawnScenario = nodeName;
                    }
                }
            }
        }
        #endregion

        #region 離脱処理用
        public void RemoveUnit(int unitid)
        {
            // Nothing happens on fixed-placement saves. Otherwise only ids 4, 11, 2, 5, 9, 8 and
            // 99 are handled, and any other id changes nothing. For 4, 11 and 2 the left notice is
            // queued in every mode; for 5, 9 and 8 only in gameMode 0.
            if (UserDataSet.Save.gameData.fix == true)
            {//固定配置の場合はスルー
                return;
            }
            if (unitid == 4)
            {
                // Each single-unit branch takes the division out of the player party before
                // clearing its positions with RemoveUnitItems.
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                InformationCutinControl.QueueInfo(0, "エンリが離脱しました。,3,commonresource@friend_add_1004,effectaudio/ads01_comedy-sound_07", "cut2");
            }
            if (unitid == 11)
            {
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                InformationCutinControl.QueueInfo(0, "アルバートが離脱しました。,3,commonresource@friend_add_1011,effectaudio/ads01_comedy-sound_07", "cut2");
            }
            if (unitid == 2)
            {
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                InformationCutinControl.QueueInfo(0, "アリアが離脱しました。,3,commonresource@friend_add_1002,effectaudio/ads01_comedy-sound_07", "cut2");
            }
            if (unitid == 5)
            {
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                if (UserDataSet.Save.gameData.gameMode == 0)
                {
                    InformationCutinControl.QueueInfo(0, "ソニアが離脱しました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
                }
            }
            if (unitid == 9)
            {
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                if (UserDataSet.Save.gameData.gameMode == 0)
                {
                    InformationCutinControl.QueueInfo(0, "サーシャが離脱しました。,3,commonresource@friend_add_1009,effectaudio/ads01_comedy-sound_07", "cut2");
                }
            }
            if (unitid == 8)
            {
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[unitid]);
                RemoveUnitItems(unitid);
                if (UserDataSet.Save.gameData.gameMode == 0)
                {
                    InformationCutinControl.QueueInfo(0, "フレンが離脱しました。,3,commonresource@friend_add_1008,effectaudio/ads01_comedy-sound_07", "cut2");
                }
            }
            if (unitid == 99)
            {

                // Id 99 removes a group. Divisions 5, 7, 8 and 9 leave without a check, 12 to 16
                // leave only if released, and every leaving division is stripped. One combined
                // notice is queued whatever the gameMode.
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[5]);
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[7]);
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[8]);
                FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[9]);
                // Units 12 to 16 are checked with CheckRelease first, so units that never joined
                // are neither removed nor stripped.
                if (FunctionDataSet.Instance.unitDataF.CheckRelease(12) == true)
                {
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[12]);
                    RemoveUnitItems(12);
                }
                if (FunctionDataSet.Instance.unitDataF.CheckRelease(13) == true)
                {
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[13]);
                    RemoveUnitItems(13);
                }
                if (FunctionDataSet.Instance.unitDataF.CheckRelease(14) == true)
                {
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[14]);
                    RemoveUnitItems(14);
                }
                if (FunctionDataSet.Instance.unitDataF.CheckRelease(15) == true)
                {
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[15]);
                    RemoveUnitItems(15);
                }
                if (FunctionDataSet.Instance.unitDataF.CheckRelease(16) == true)
                {
                    FunctionDataSet.Instance.partyDataF.RemovePartyData(UserDataSet.Save.partys.player, UserDataSet.Save.divisions.player[16]);
                    RemoveUnitItems(16);
                }

                // Divisions 5, 7, 8 and 9 are stripped after the released-unit checks, whether or
                // not each was in the party.
                RemoveUnitItems(5);
                RemoveUnitItems(7);
                RemoveUnitItems(8);
                RemoveUnitItems(9);
                InformationCutinControl.QueueInfo(0, "ソニア達４人が離脱しました。,3,commonresource@friend_add_1005,effectaudio/ads01_comedy-sound_07", "cut2");
            }
        }
        #endregion
        #region 合流処理用
        //離脱時未確認キャラブロック対応仕様
        public void UnitIn()
        {
            // Puts back units that are missing from the party. Unit 4 is placed at slot 6 before
            // Lvset runs. Then its status is refreshed from its dominion value and party HP and MP
            // are reset.
            if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1004") == true)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[4], -1);
                Lvset("c1004");
                UserDataSet.Save.unitData.player[4].GetStatusRefresh(UserDataSet.Save.unitData.player[4].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            // Unit 18 is added only when it is not released, has non-zero experience and e4138 is
            // open, and it gets no Lvset. CheckChara makes the same decision from level above 0
            // instead of experience.
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(18) == false
                && FunctionDataSet.Instance.unitDataF.GetExpPlayer("c1018") != 0
                && FunctionDataSet.Instance.itemDataF.CheckOpen("e4138") == true)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[18], -1);
                UserDataSet.Save.unitData.player[18].GetStatusRefresh(UserDataSet.Save.unitData.player[18].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            //固定配置の場合でソニアが離脱している場合のみ実行
            if (UserDataSet.Save.gameData.fix == true && FunctionDataSet.Instance.unitDataF.CheckNotSet("c1005") == true)
            {
                // This block for unit 5 runs only on fixed-placement saves. UnitInSo does the same
                // without the fix condition.
                Lvset("c1005");
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                UserDataSet.Save.unitData.player[5].GetStatusRefresh(UserDataSet.Save.unitData.player[5].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
        }
        public void UnitInSo()
        {
            // Places unit 5 at slot 7 when CheckNotSet reports c1005 as not placed. Lvset runs
            // first, so the refresh sees the raised level.
            if (FunctionDataSet.Instance.unitDataF.CheckNotSet("c1005") == true)
            {
                Lvset("c1005");
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 7, UserDataSet.Save.divisions.player[5], -1);
                UserDataSet.Save.unitData.player[5].GetStatusRefresh(UserDataSet.Save.unitData.player[5].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
        }

        //キャラ加入
        public void AddSlgUnit(string unitAdvId)
        {
            // Joins a unit named by its advId in the master heroine data. A missing master entry
            // or player unit ends the call quietly. The heroine record is marked joinedAdv before
            // the unitUnchanging check, so even a blocked join is recorded on the heroine.
            List<HeroineDataSet> hds = LDHeroineDataSet.Instance; //ゲームマスタ
            HeroineDataSet addUnitHds = hds.Find(a => a.advId == unitAdvId);
            if (addUnitHds == null)
            {
                return;
            }
            HeroineData heroine = _userData.heroineData.Find(a => a.advId == unitAdvId);
            if (heroine != null)
            {
                heroine.joinedAdv = true;
            }
            // When unitUnchanging is present and true, only master entries of type 4 may join. The
            // cast needs a boxed bool.
            if (_Flg.ContainsKey("unitUnchanging") && (bool)_Flg["unitUnchanging"] && addUnitHds.type != 4)
            {
                return;
            }
            // The player unit is matched on unitDatas.id against the master entry's unitId.
            var addUnitUd = _userData.unitData.player.Find(x => x.unitDatas.id == addUnitHds.unitId);
            if (addUnitUd == null)
            {
                return;
            }
            // Only units with standby -1 or release 2 are changed. Any other unit is left as it
            // is, for example one already at release 1 with standby 0, so a second call for the
            // same unit changes nothing.
            if (addUnitUd.standby == -1 || addUnitUd.release == 2)
            {
                if (addUnitUd.release == -1)
                {//固定加入じゃない場合
                    int maxExp = 0;
                    int unitExp = 0;
                    // Experience is raised only for release -1, that is not a fixed join. The
                    // target is the highest levelData.exp among all master entries that share the
                    // origin of the entry with advId "x". That entry must exist in the master
                    // data, because its origin is read directly. Example: group exps 1200 and 1500
                    // with a joining unit at 900 give 1500. A unit already above the maximum is
                    // left as is.
                    HeroineDataSet assignedHero = hds.Find(a => a.advId == "x");
                    List<HeroineDataSet> lhds = hds.FindAll(a => a.origin == assignedHero.origin);
                    // If no master entry shares that origin, maxExp stays 0 and the exp check
                    // below changes nothing.
                    if (0 < lhds.Count)
                    {
                        UnitData shinUdInfo = new UnitData();
                        foreach (var shinhds in lhds)
                        {
                            shinUdInfo = _userData.unitData.player.Find(x => x.unitDatas.id == shinhds.unitId);
                            // Master entries with no matching player unit are skipped rather than
                            // counted as 0 exp.
                            if (shinUdInfo != null)
                            {
                                unitExp = shinUdInfo.levelData.exp;
                                if (maxExp < unitExp)
                                {
                                    maxExp = unitExp;
                                }
                            }

                        }
                    }
                    if (addUnitUd.levelData.exp < maxExp)
                    {
                        addUnitUd.levelData.exp = maxExp;
                    }
                }
                // Both eligible cases end the same way: standby 0, release 1 and a status refresh
                // from the unit's dominion. The refresh comes after any experience raise.
                addUnitUd.standby = 0;
                addUnitUd.release = 1; 
                addUnitUd.GetStatusRefresh(addUnitUd.dominion);
            }
        }
        public void RemoveSlgUnit(string unitAdvId)
        {
            // Looks up the master entry by advId and the player unit by its id field, then strips
            // equipment through RemoveUnitData. Unlike AddSlgUnit, a true unitUnchanging flag
            // blocks every removal with no type exception. Nothing here takes the unit out of a
            // party.
            HeroineDataSet hds = LDHeroineDataSet.Instance.Find(a => a.advId == unitAdvId);
            if (hds == null)
            {
                return;
            }
            var ud = _userData.unitData.player.Find(x => x.id == hds.unitId);
            if (ud == null)
            {
                return;
            }
            if( _Flg.ContainsKey("unitUnchanging") && (bool)_Flg["unitUnchanging"] )
            {
                return;
            }
            RemoveUnitData(ud);
        }
        /// <summary>
        /// Equipment is removed only for release 0 or 1. A null unit, or one with release -1 or 2,
        /// is left alone.
        /// </summary>
        public static void RemoveUnitData(UnitData ud)
        {
            if(ud != null) {
                if( ud.release == 0 || ud.release == 1 )
                {
                    ud.RemoveEquipAll();
                }
            }
        }
        #endregion
        #region　セーブ名を決定する処理
        public void SetSaveName()
        {
            // Builds the save titles from the chapter and does nothing while GameDatas.isLoaded is
            // true. Chapters 1 to 7 and 99 have titles. Any other chapter returns without touching
            // SaveName or SaveSubName.
            if (GameDatas.isLoaded) return;
            var key = "Chapter";
            int chap = _userData.gameData.chapter;
            key += chap;
            string chapterName = string.Empty;
            switch (_userData.gameData.chapter)
            {
                case 99: chapterName = "デウスモード"; break;
                case 1: chapterName = "１章 入学編"; break;
                case 2: chapterName = "２章 黎明編"; break;
                case 3: chapterName = "３章 邂逅編"; break;
                case 4: chapterName = "４章 決闘編"; break;
                case 5: chapterName = "５章 動乱編"; break;
                // Chapter 6 has two titles: route 1 gets the first, every other route the second.
                // ActAutoSave splits its slot and image on route 1 in the same way.
                case 6: if (_userData.gameData.route == 1) { chapterName = "６章 開闢編"; } else { chapterName = "６章 混沌編"; } break;
                case 7: chapterName = "エピローグ"; break;
                default: return;
            }
            // In gameMode 1 both names carry the ADV-mode prefix. Appending string.Empty leaves
            // the sub-name equal to SaveName.
            if (_userData.gameData.gameMode == 1)
            {
                _savenode.SaveSubName = "ＡＤＶモード" + chapterName + string.Empty;
                _savenode.SaveName = "ＡＤＶモード" + chapterName;
                return;
            }

            // Outside gameMode 1 the sub-name is the title plus one trailing space, and SaveName
            // is the bare title.
            _savenode.SaveSubName = chapterName + " ";
            _savenode.SaveName = chapterName;
        }

        #endregion
        #region オリジナル セーブアクション処理
        public int ActAutoSave()
        {
            // Writes the chapter autosave into slot 100 + chapter after refreshing the save names.
            // Nothing is saved while GameDatas.isLoaded is true. The sub-name is cleared first, so
            // a chapter without a title saves with an empty sub-name instead of an older one.
            // Returns 0 on every path.
            if (GameDatas.isLoaded) return 0;
            _savenode.SaveSubName = string.Empty;
            SetSaveName();
            int saveSlot = 100 + _userData.gameData.chapter;
            string imageSuffix = saveSlot.ToString();
            // Chapter 6 splits by route. Route 1 keeps slot 106 and image suffix 106l. Any other
            // route moves to slot 107 with suffix 106c, because the suffix was taken before the
            // slot changed. Example: chapter 3 saves to slot 103 with autosaveimage_103.jpg.
            if (saveSlot == 106)
            {
              if(UserDataSet.Save.gameData.route == 1)
              {
                imageSuffix += 'l';
              }
              else
              {
                saveSlot = 107;
                imageSuffix += 'c';
              }
            }
            string imagePath = "thumsave/autosaveimage_"+imageSuffix+".jpg" ;
            // The names on _savenode are set before this call, so they are already in place when
            // SaveUserDatasCall runs with the slot and thumbnail path.
            GameDatas.Instance.SaveUserDatasCall(saveSlot, imagePath);
            return 0;
        }
        public int MissionAutoSave()
        {
            // Mission clears use fixed slot 109, game clear 108 and event battles 110. Each has
            // its own thumbnail path and an empty SaveName, and each is skipped while
            // GameDatas.isLoaded is true.
            if (GameDatas.isLoaded) return 0;
            _savenode.SaveSubName = "Quest Clear";
            _savenode.SaveName = string.Empty;
            string imagePath = "thumsave/autosaveimage_missionClear.jpg";
            GameDatas.Instance.SaveUserDatasCall(109, imagePath);
            return 0;
        }
        public int EventAutoSave()
        {
            // The sub-name is saved before the loaded check and put back after saving. The
            // event-battle title is used only for this save, and the node keeps its earlier
            // sub-name.
            string oldSubName = _savenode.SaveSubName;
            if (GameDatas.isLoaded) return 0;
            _savenode.SaveSubName = "Event Battle Start";
            _savenode.SaveName = string.Empty;
            string imagePath = "thumsave/autosaveimage_eventBattle.jpg";
            GameDatas.Instance.SaveUserDatasCall(110, imagePath);
            _savenode.SaveSubName = oldSubName;
            return 0;
        }
        public int endAutoSave()
        {
            if (GameDatas.isLoaded) return 0;
            _savenode.SaveSubName = "Game Clear";
            _savenode.SaveName = string.Empty;
            string imagePath = "thumsave/autosaveimage_gameClear.jpg";
            GameDatas.Instance.SaveUserDatasCall(108, imagePath);
            return 0;
        }
        #endregion
        #region オリジナル セーブ名称決定処理
        /// <summary>
        /// Sets a fixed save sub-name for known quest ids and clears SaveName. Unknown ids, and any
        /// id while GameDatas.isLoaded is true, leave both names unchanged. Ids are matched
        /// exactly, so 11142 is its own entry, separate from 1114.
        /// </summary>
        public void rpgname(int id)
        {
            if (GameDatas.isLoaded) return;
            switch (id)
            {
                case 101:
                    _savenode.SaveSubName = "いざないの笛竿";
                    _savenode.SaveName = string.Empty;
                    break;
                case 102:
                    _savenode.SaveSubName = "防塵布の素材収集";
                    _savenode.SaveName = string.Empty;
                    break;
                case 105:
                    _savenode.SaveSubName = "禍神との邂逅";
                    _savenode.SaveName = string.Empty;
                    break;
                case 110:
                    _savenode.SaveSubName = "ヴェスタの種火";
                    _savenode.SaveName = string.Empty;
                    break;
                case 204:
                    _savenode.SaveSubName = "流体金属を強化せよ";
                    _savenode.SaveName = string.Empty;
                    break;
                case 314:
                    _savenode.SaveSubName = "目覚める凶星";
                    _savenode.SaveName = string.Empty;
                    break;
                case 405:
                    _savenode.SaveSubName = "エリドゥ湖探索";
                    _savenode.SaveName = string.Empty;
                    break;
                case 408:
                    _savenode.SaveSubName = "紡ぎの創神ナンム";
                    _savenode.SaveName = string.Empty;
                    break;
                case 413:
                    _savenode.SaveSubName = "聖域の番人ラハブ";
                    _savenode.SaveName = string.Empty;
                    break;
                case 509:
                    _savenode.SaveSubName = "ナムタルを追って";
                    _savenode.SaveName = string.Empty;
                    break;
                case 610:
                    _savenode.SaveSubName = "創神を救え";
                    _savenode.SaveName = string.Empty;
                    break;
                case 803:
                    _savenode.SaveSubName = "灰の流砂";
                    _savenode.SaveName = string.Empty;
                    break;
                case 912:
                    _savenode.SaveSubName = "濁水に蠢く";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1002:
                    _savenode.SaveSubName = "学院急襲";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1105:
                    _savenode.SaveSubName = "太陽の試練";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1107:
                    _savenode.SaveSubName = "太陽神";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1112:
                    _savenode.SaveSubName = "砂上の楼閣";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1114:
                    _savenode.SaveSubName = "破戒者の怨念";
                    _savenode.SaveName = string.Empty;
                    break;
                case 11142:
                    _savenode.SaveSubName = "業火の憤怒";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1203:
                    _savenode.SaveSubName = "開祖の工房";
                    _savenode.SaveName = string.Empty;
                    break;
                case 1204:
                    _savenode.SaveSubName = "理界の真実";
                    _savenode.SaveName = string.Empty;
                    break;
                case 11242:
                    _savenode.SaveSubName = "大地の粛清";
                    _savenode.SaveName = string.Empty;
                    break;
                case 11342:
                    _savenode.SaveSubName = "風雷の試練";
                    _savenode.SaveName = string.Empty;
                    break;
                case 11442:
                    _savenode.SaveSubName = "霊水の激流";
                    _savenode.SaveName = string.Empty;
                    break;
                case 12042:
                    _savenode.SaveSubName = "日蝕";
                    _savenode.SaveName = string.Empty;
                    break;
                case 3000:
                    _savenode.SaveSubName = "未確認エリア";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2000:
                    _savenode.SaveSubName = "フリークエスト学院近隣";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2001:
                    _savenode.SaveSubName = "フリークエスト洞穴";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2002:
                    _savenode.SaveSubName = "フリークエスト山岳";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2003:
                    _savenode.SaveSubName = "フリークエスト北部森林";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2004:
                    _savenode.SaveSubName = "フリークエスト渓流";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2005:
                    _savenode.SaveSubName = "フリークエスト風哭きの谷";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2006:
                    _savenode.SaveSubName = "フリークエスト砂漠";
                    _savenode.SaveName = string.Empty;
                    break;
                case 2007:
                    _savenode.SaveSubName = "フリークエスト開祖の工房";
                    _savenode.SaveName = string.Empty;
                    break;
            }
        }
        #endregion
        #region プロローグ既読処理
        /// <summary>
        /// Marks the prologue scenes as read and applies their rewards without playing them. Seven
        /// scene keys in the S_name;saveTagControl; form that checkSceneLog reads are logged,
        /// lastMainScenario is set to s0006, and the s0003, s0004 and s0005 results are applied.
        /// Returns 0.
        /// </summary>
        public int SetPrologueLog()
        {
            var ad = GameDataSaveSet.Instance.advDataControlUser;
            ad.SetSceneLog("S_s0001;saveTagControl;");
            ad.SetSceneLog("S_s0002;saveTagControl;");
            ad.SetSceneLog("S_s0003;saveTagControl;");
            ad.SetSceneLog("S_s0004;saveTagControl;");
            ad.SetSceneLog("S_s0004_2;saveTagControl;");
            ad.SetSceneLog("S_s0005;saveTagControl;");
            ad.SetSceneLog("S_s0006;saveTagControl;");
            _Flg["lastMainScenario"] = "s0006";
            int upplayerId = 0;
            string upeqId = string.Empty;
            // The unit 3 join matches the s0003 case of EndAdv, but the status is refreshed with
            // GetStatusRefresh instead of CalcStatusBase.
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(3) == false)
            {
                Lvset("c1003");
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 2, UserDataSet.Save.divisions.player[3], -1);
                InformationCutinControl.QueueInfo(0, "セレスが仲間になりました。,3,commonresource@friend_add_1003,effectaudio/ads01_comedy-sound_07", "cut2");
                upplayerId = 3;
                upeqId = "e4033";
                if (!FunctionDataSet.Instance.itemDataF.CheckOpen(upeqId))
                {
                    FunctionDataSet.Instance.itemDataF.AddNumberDE(upeqId);
                    FunctionDataSet.Instance.divisionDataF.SetUnit(UserDataSet.Save.divisions.player[upplayerId], 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, UserDataSet.Save.unitData.GetEquipDic(upeqId));
                }
                UserDataSet.Save.unitData.player[3].GetStatusRefresh(UserDataSet.Save.unitData.player[3].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            // The two crests are granted outside any check, so calling this twice adds two of
            // each.
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2005", 1);
            InformationCutinControl.QueueInfo(0, "ハガネムスヒのクレストを入手しました。,3,itemresource@item_crest:g2005,effectaudio/ads01_comedy-sound_07", "cut2");
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2009", 1);
            InformationCutinControl.QueueInfo(0, "セシャトのクレストを入手しました。,3,itemresource@item_crest:g2009,effectaudio/ads01_comedy-sound_07", "cut2");
            return 0;
        }
        #endregion
        public static bool checkSceneLog(string sceneName)
        {
            // Returns true when the scene is logged under either the S_ or the H_ prefix. The H_
            // key is checked only when the S_ one is missing. Example: s0003 checks
            // S_s0003;saveTagControl; first, then H_s0003;saveTagControl;.
            var ad = GameDataSaveSet.Instance.advDataControlUser;
            bool result = ad.CheckSceneLog("S_" + sceneName + ";saveTagControl;");
            if (!result) { result = ad.CheckSceneLog("H_" + sceneName + ";saveTagControl;"); }
            return result;
        }
        public void MissionClear()
        {
            // Adds 4 to progress only when mission data exists and has at least one comment.
            // Otherwise progress is unchanged.
            if (_userData.gameData.missionData != null && 0 < _userData.gameData.missionData.comments.Length)
            {
                _userData.gameData.progress += 4;
            }
        }

        #region ミッション時の進行度調整処理
        public void SetProgress(int param)
        {
            // SetProgress scales by 10, so 3 sets progress to 30. PlusProgress adds the raw value
            // and Exit subtracts it. None of them clamps, so progress can drop below 0.
            _userData.gameData.progress = param * 10;
        }
        public void PlusProgress(int param)
        {
            _userData.gameData.progress += param;
        }
        public void Exit(int param)
        {
            _userData.gameData.progress -= param;
        }
        #endregion

        #region TSL4用 ラスボス決定用排他
        public void CheckChara()
        {
            // Adds units 2, 3, 4 and 6 to party slot 6 when they are not released. Each gets its
            // own status refresh and InitHPMP, and none goes through Lvset. Unit 18 also needs a
            // level above 0 and an open e4138.
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(2) == false)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[2], -1);
                UserDataSet.Save.unitData.player[2].GetStatusRefresh(UserDataSet.Save.unitData.player[2].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(3) == false)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[3], -1);
                UserDataSet.Save.unitData.player[3].GetStatusRefresh(UserDataSet.Save.unitData.player[3].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(4) == false)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[4], -1);
                UserDataSet.Save.unitData.player[4].GetStatusRefresh(UserDataSet.Save.unitData.player[4].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(6) == false)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[6], -1);
                UserDataSet.Save.unitData.player[6].GetStatusRefresh(UserDataSet.Save.unitData.player[6].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
            if (FunctionDataSet.Instance.unitDataF.CheckRelease(18) == false
                && FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1018") > 0
                && FunctionDataSet.Instance.itemDataF.CheckOpen("e4138") == true)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, 6, UserDataSet.Save.divisions.player[18], -1);
                UserDataSet.Save.unitData.player[18].GetStatusRefresh(UserDataSet.Save.unitData.player[18].dominion);
                FunctionDataSet.Instance.partyDataF.InitHPMP();
            }
        }
        #endregion


        #region デバッグ用一括付与
        /// <summary>
        /// Adds one of each equipment id from e4000 to e4143, 144 ids, through AddNumberDE.
        /// </summary>
        public void DebugEquipGet(int n)
        {
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4000", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4001", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4002", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4003", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4004", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4005", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4006", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4007", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4008", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4009", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4010", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4011", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4012", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4013", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4014", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4015", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4016", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4017", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4018", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4019", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4020", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4021", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4022", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4023", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4024", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4025", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4026", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4027", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4028", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4029", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4030", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4031", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4032", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4033", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4034", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4035", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4036", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4037", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4038", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4039", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4040", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4041", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4042", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4043", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4044", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4045", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4046", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4047", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4048", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4049", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4050", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4051", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4052", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4053", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4054", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4055", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4056", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4057", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4058", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4059", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4060", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4061", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4062", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4063", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4064", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4065", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4066", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4067", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4068", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4069", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4070", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4071", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4072", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4073", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4074", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4075", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4076", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4077", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4078", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4079", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4080", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4081", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4082", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4083", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4084", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4085", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4086", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4087", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4088", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4089", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4090", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4091", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4092", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4093", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4094", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4095", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4096", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4097", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4098", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4099", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4100", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4101", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4102", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4103", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4104", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4105", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4106", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4107", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4108", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4109", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4110", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4111", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4112", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4113", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4114", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4115", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4116", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4117", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4118", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4119", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4120", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4121", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4122", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4123", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4124", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4125", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4126", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4127", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4128", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4129", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4130", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4131", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4132", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4133", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4134", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4135", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4136", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4137", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4138", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4139", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4140", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4141", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4142", 1);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("e4143", 1);

        }


        /// <summary>
        /// Covers 312 consecutive ids, so val 5 adds 1560 crests in one call.
        /// </summary>
        public void DebugGodGet(int val)
        {
            // Adds val of each crest id from g2000 to g2311. A negative val removes that many
            // instead.
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2000", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2001", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2002", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2003", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2004", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2005", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2006", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2007", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2008", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2009", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2010", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2011", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2012", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2013", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2014", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2015", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2016", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2017", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2018", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2019", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2020", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2021", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2022", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2023", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2024", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2025", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2026", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2027", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2028", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2029", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2030", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2031", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2032", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2033", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2034", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2035", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2036", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2037", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2038", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2039", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2040", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2041", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2042", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2043", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2044", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2045", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2046", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2047", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2048", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2049", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2050", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2051", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2052", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2053", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2054", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2055", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2056", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2057", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2058", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2059", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2060", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2061", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2062", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2063", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2064", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2065", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2066", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2067", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2068", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2069", val);


            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2070", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2071", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2072", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2073", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2074", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2075", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2076", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2077", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2078", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2079", val);


            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2080", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2081", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2082", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2083", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2084", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2085", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2086", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2087", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2088", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2089", val);


            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2090", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2091", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2092", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2093", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2094", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2095", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2096", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2097", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2098", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2099", val);


            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2100", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2101", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2102", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2103", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2104", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2105", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2106", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2107", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2108", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2109", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2110", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2111", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2112", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2113", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2114", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2115", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2116", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2117", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2118", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2119", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2120", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2121", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2122", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2123", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2124", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2125", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2126", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2127", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2128", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2129", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2130", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2131", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2132", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2133", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2134", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2135", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2136", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2137", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2138", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2139", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2140", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2141", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2142", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2143", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2144", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2145", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2146", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2147", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2148", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2149", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2150", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2151", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2152", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2153", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2154", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2155", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2156", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2157", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2158", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2159", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2160", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2161", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2162", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2163", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2164", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2165", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2166", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2167", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2168", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2169", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2170", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2171", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2172", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2173", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2174", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2175", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2176", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2177", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2178", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2179", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2180", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2181", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2182", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2183", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2184", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2185", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2186", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2187", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2188", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2189", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2190", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2191", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2192", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2193", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2194", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2195", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2196", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2197", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2198", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2199", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2200", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2201", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2202", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2203", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2204", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2205", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2206", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2207", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2208", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2209", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2210", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2211", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2212", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2213", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2214", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2215", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2216", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2217", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2218", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2219", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2220", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2221", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2222", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2223", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2224", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2225", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2226", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2227", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2228", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2229", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2230", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2231", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2232", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2233", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2234", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2235", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2236", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2237", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2238", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2239", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2240", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2241", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2242", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2243", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2244", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2245", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2246", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2247", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2248", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2249", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2250", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2251", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2252", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2253", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2254", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2255", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2256", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2257", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2258", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2259", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2260", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2261", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2262", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2263", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2264", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2265", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2266", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2267", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2268", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2269", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2270", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2271", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2272", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2273", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2274", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2275", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2276", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2277", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2278", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2279", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2280", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2281", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2282", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2283", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2284", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2285", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2286", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2287", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2288", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2289", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2290", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2291", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2292", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2293", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2294", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2295", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2296", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2297", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2298", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2299", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2300", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2301", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2302", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2303", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2304", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2305", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2306", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2307", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2308", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2309", val);

            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2310", val);
            FunctionDataSet.Instance.itemDataF.AddNumberDE("g2311", val);

        }

        public void DebugItemGet(int val)
        {
            //最終周用-デバッグ（ドロップ最大）
            // The thresholds stack, so a value grants every tier at or below it. 9 gets
            // everything, 2 gets the two 999/555 tiers plus the base, and any negative value gets
            // nothing.
            if (val >= 9)
            {
                // Tier 9 adds p7044 and p7048 on top of everything the lower tiers grant.
                FunctionDataSet.Instance.itemDataF.AddNumber("p7044", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7048", 1);
            }
            if (val >= 8)
            {
                // Tier 8 adds one each of p7000 to p7025 and p7029 to p7040. p7026 to p7028 are
                // not in this list, and p7028 comes from tier 4.
                FunctionDataSet.Instance.itemDataF.AddNumber("p7000", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7001", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7002", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7003", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7004", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7005", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7006", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7007", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7008", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7009", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7010", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7011", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7012", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7013", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7014", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7015", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7016", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7017", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7018", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7019", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7020", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7021", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7022", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7023", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7024", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7025", 1);

                FunctionDataSet.Instance.itemDataF.AddNumber("p7029", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7030", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7031", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7032", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7033", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7034", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7035", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7036", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7037", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7038", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7039", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7040", 1);
            }
            if (val >= 7)
            {
                // Tier 7 adds two each of s5056 to s5069, 14 ids.
                FunctionDataSet.Instance.itemDataF.AddNumber("s5056", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5057", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5058", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5059", 2);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5060", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5061", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5062", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5063", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5064", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5065", 2);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5066", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5067", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5068", 2);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5069", 2);
            }
            if (val >= 6)
            {
                // Tier 6 adds one each of p7046 and p7047.
                FunctionDataSet.Instance.itemDataF.AddNumber("p7046", 1);
                FunctionDataSet.Instance.itemDataF.AddNumber("p7047", 1);
            }
            if (val >= 5)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber("p7045", 1);
            }
            if (val >= 4)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber("p7028", 1);

                FunctionDataSet.Instance.itemDataF.AddNumber("p7041", 1);
            }
            if (val >= 3)
            {
                // Tier 3 adds 100 each of s5010 to s5055, plus s5070 and s5071.
                FunctionDataSet.Instance.itemDataF.AddNumber("s5010", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5011", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5012", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5013", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5014", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5015", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5016", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5017", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5018", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5019", 100);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5020", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5021", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5022", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5023", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5024", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5025", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5026", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5027", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5028", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5029", 100);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5030", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5031", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5032", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5033", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5034", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5035", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5036", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5037", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5038", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5039", 100);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5040", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5041", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5042", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5043", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5044", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5045", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5046", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5047", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5048", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5049", 100);

                FunctionDataSet.Instance.itemDataF.AddNumber("s5050", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5051", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5052", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5053", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5054", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5055", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5070", 100);
                FunctionDataSet.Instance.itemDataF.AddNumber("s5071", 100);
            }
            if (val >= 2)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber("i0009", 999); // 初心向け食材
                FunctionDataSet.Instance.itemDataF.AddNumber("i0010", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0011", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0012", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0013", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0014", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0015", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0016", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0017", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0018", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0019", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0020", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0021", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0022", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0023", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0024", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0025", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0026", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0027", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0028", 999);
                FunctionDataSet.Instance.itemDataF.AddNumber("i0029", 999);
            }
            if (val >= 2)
            {
                FunctionDataSet.Instance.itemDataF.AddNumber("i6001", 555);//農園
                FunctionDataSet.Instance.itemDataF.AddNumber("i6002", 555);//家
                FunctionDataSet.Instance.itemDataF.AddNumber("i6003", 555);//魚釣り
                FunctionDataSet.Instance.itemDataF.AddNumber("i6004", 555);//他

                FunctionDataSet.Instance.itemDataF.AddNumber("i6005", 555); //税
                FunctionDataSet.Instance.itemDataF.AddNumber("i6006", 555);//綺麗な
                FunctionDataSet.Instance.itemDataF.AddNumber("i6008", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6009", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6011", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6012", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6013", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6014", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6015", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6016", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6017", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6018", 555);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6019", 555);
                // These three ids get 994 here and 5 more from the val >= 0 block, so any val of 2
                // or more adds 999 of each.
                FunctionDataSet.Instance.itemDataF.AddNumber("i6000", 994);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6007", 994);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6010", 994);
            }
            if (val >= 0)
            {
                // The val >= 0 block is the only one reached for 0 and 1, giving 5 each of i6000,
                // i6007 and i6010.
                FunctionDataSet.Instance.itemDataF.AddNumber("i6000", 5);//救済用農地み
                FunctionDataSet.Instance.itemDataF.AddNumber("i6007", 5);
                FunctionDataSet.Instance.itemDataF.AddNumber("i6010", 5);
            }

        }
        public void DebugCharacterGet(int n)
        {
            //最終周用-デバッグ（仲間増 ルート関係なく最初から追加）
            int upI = 0;
            // upI rises in step with i, so the loop puts division k at party slot k for k from 0
            // to 18, 19 placements. divisions.player must hold at least 19 entries.
            for (int i = 0; i < 19; i++)
            {
                FunctionDataSet.Instance.partyDataF.SetPartyData(UserDataSet.Save.partys.player, upI, UserDataSet.Save.divisions.player[upI], -1);
                upI++;
            }
        }
        public void DebugCharacterExp()
        {
            //最終周用-デバッグ
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1000", 150);
            // Sets every unit from c1000 to c1019, 20 ids, to level 150 through SetLevelPlayer,
            // whatever its current level.
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1001", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1002", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1003", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1004", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1005", 150);

            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1006", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1007", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1008", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1009", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1010", 150);

            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1011", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1012", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1013", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1014", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1015", 150);

            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1016", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1017", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1018", 150);
            FunctionDataSet.Instance.unitDataF.SetLevelPlayer("c1019", 150);
        }
        #endregion

    }
}
