/*
 * Decides whether a mission or scenario entry may be offered by checking its display id against
 * the lastMainScenario flag, the scene log, item-open and unit-release checks, and the state of
 * the matching heroine. GetConditions first validates ident and display. It then branches on the
 * first letter of display: s and t ids go through a static table of special cases built on first
 * use, y and z ids go through heroine-bound rules that depend on the openIndeviScenario flag, and
 * o ids allow only osystem. Every scene-log query goes through checkSceneLog, which forwards to
 * RootManager.DefaultNodeEventClass.
 */
using System;
using System.Collections.Generic;
using OutGameDataBase;


namespace CoreSystem.Conditions
{
	/// <summary>
	/// Reads game state through _Flg, whose string keys hold values cast here to string or bool,
	/// and through _userData, which supplies heroine, unit and route data.
	/// </summary>
	class MissionConditions : ConditionsBase
	{
		public MissionConditions() : base()
		{
		}

		/// <summary>
		/// Maps s and t display ids to case numbers for the switch in GetConditions. It is filled
		/// once, on the first s or t lookup, and shared by every instance. Ids may share a number:
		/// s1101 and s1152 both map to 10. Dictionary.Add throws on a repeated key, so each id
		/// added must be new.
		/// </summary>
		static Dictionary<string, int> Dict_stroy;
		/// <summary>
		/// Returns true when the entry passed in may be offered. The argument must be a
		/// DataSet.MissionDataSet.
		/// </summary>
		public override bool GetConditions(object id)
		{
			// Any other type makes this cast throw InvalidCastException, and a null argument fails
			// at post.ident below.
			var post = (DataSet.MissionDataSet)id;

			var ident = post.ident;

			// Logs display, preScenario and openScenario for the oDebug entry on every call,
			// before validation, so the log line appears even when the entry is later rejected.
			foreach (var debugDisplay in new string[] { "oDebug" })
			{
				if (debugDisplay == post.display)
				{
					UnityEngine.Debug.Log("display:" + post.display + ", preScenario:" + post.preScenario + ", openScenario:" + post.openScenario);
					break;
				}
			}
			// An ident shorter than two characters, such as "a", or an empty display rejects the
			// entry. The display[0] read below depends on display being non-empty.
			if (string.IsNullOrEmpty(ident) || ident.Length < 2 || string.IsNullOrEmpty(post.display))
			{
				return false;
			}




			// When debugLevel is above zero, oDebug passes before the lastMainScenario check. When
			// debugLevel is 0, oDebug reaches the o branch and gets false, because only osystem
			// passes there.
			if (GameDatas.debugLevel > 0)
			{
				switch (post.display)
				{
					case "oDebug"://デバッグ用
						return true;
				}
			}

			// Without a lastMainScenario flag, every entry is refused, osystem included. The
			// stored value is cast to string, so it must be stored as one.
			if (!_Flg.ContainsKey("lastMainScenario"))
			{
				return false;
			}
			string lastMainScenario = (string)_Flg["lastMainScenario"];

			//未確認シナリオ
			string c = "" + post.display[0];
			// An s, t, y, z or v entry whose own display is already in the scene log is refused
			// here, before any per-id rule runs.
			if (c == "s" || c == "t" || c == "y" || c == "z" || c == "v")
			{
				if (checkSceneLog(post.display))
				{
					return false;
				}
			}

			switch (c)
			{
				case "s":
				case "t":
					{
						// A non-empty preScenario must equal lastMainScenario exactly. An empty
						// preScenario skips this test.
						if (0 < post.preScenario.Length && post.preScenario != lastMainScenario)
						{
							return false;
						}

						int storyCase = 0;

						if (Dict_stroy == null)
						{
							Dict_stroy = new Dictionary<string, int>(28);
							Dict_stroy.Add("s0102", 0);
							Dict_stroy.Add("s0111", 1);

							Dict_stroy.Add("s0204_k", 2);
							Dict_stroy.Add("s0205", 3);

							Dict_stroy.Add("s0501", 4);
							Dict_stroy.Add("s0502", 5);
							Dict_stroy.Add("s0503", 6);
							Dict_stroy.Add("s0504", 7);

							Dict_stroy.Add("s0611", 8);

							Dict_stroy.Add("s0907", 9);

							Dict_stroy.Add("s1101", 10);
							Dict_stroy.Add("s1152", 10);

							Dict_stroy.Add("s1161", 11);
							Dict_stroy.Add("s1171", 12);
							Dict_stroy.Add("s1181", 13);
							Dict_stroy.Add("s1191", 14);
							Dict_stroy.Add("s1251", 15);

							Dict_stroy.Add("s2000_k", 16);
							Dict_stroy.Add("s2001_k", 17);
							Dict_stroy.Add("s2002_k", 18);
							Dict_stroy.Add("s2003_k", 19);
							Dict_stroy.Add("s2004_k", 20);
							Dict_stroy.Add("s2005_k", 21);
							Dict_stroy.Add("s2006_k", 22);
							Dict_stroy.Add("s2007_k", 23);

							Dict_stroy.Add("s3000_k", 24);

							Dict_stroy.Add("s9901", 25);

							Dict_stroy.Add("send", 26);

						}
						// display is trimmed before the lookup, so "s0205 " still finds case 3.
						// Ids that are not in the table skip the switch and reach the final return
						// true.
						if (Dict_stroy.TryGetValue(post.display.Trim(), out storyCase))
						{
							switch (storyCase)
							{
								case 0: //物資調達部隊の情報収集
									// Each case combines scene-log checks with item-open checks
									// from FunctionDataSet. Because && short-circuits, the later
									// checks are not evaluated once one fails.
									return checkSceneLog("s0101")
										&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7000")
										&& !checkSceneLog("s0102");

								case 1: //愛玩部隊の情報収集
									return checkSceneLog("s0110")
										&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7002")
										&& !checkSceneLog("s0111");

								case 2: //部隊の強化
									// Available only while lastMainScenario is exactly s0204. It
									// stops being offered once the main scenario moves on.
									return lastMainScenario == "s0204";

								case 3: //カキバ連合のコロシアム
									return checkSceneLog("s0204")
										&& !checkSceneLog("s0205");

								case 4: //スピノ 情報収集
									return checkSceneLog("s0414")
										&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7009")
										&& !checkSceneLog("s0501");

								case 5: //チエ 情報収集
									return checkSceneLog("s0414")
										&& !checkSceneLog("s0502");

								case 6: //スピノザ 情報収集
									return checkSceneLog("s0414")
										&& !checkSceneLog("s0503");

								case 7: //【イベントQ】『焼き鳥革命…逆転成功！』
									// Needs all three of s0501, s0502 and s0503 logged, which are
									// the ids of cases 4 to 6.
									return checkSceneLog("s0501")
										&& checkSceneLog("s0502")
										&& checkSceneLog("s0503");

								case 8: //チエ 情報収集
									return checkSceneLog("s0610")
										&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7013")
										&& !checkSceneLog("s0611");

								case 9: //【夏の大祭】『準備体操』
									// Open when lastMainScenario is either s0905 or s0906.
									return lastMainScenario == "s0905" || lastMainScenario == "s0906";

								case 10://【本格攻略】
									// Shared by s1101 and s1152. Both need za0801h, zb0801h and
									// zc0801h logged, which are the last steps of the za, zb and
									// zc chains in the y and z branch.
									return checkSceneLog("za0801h")
										&& checkSceneLog("zb0801h")
										&& checkSceneLog("zc0801h");

								case 11://指揮官
									// Cases 11 to 14 each accept s1152 plus three of the four
									// s11x5 values. For example, s1161 accepts s1152, s1175, s1185
									// or s1195, so a lastMainScenario of s1165 blocks it.
									return !checkSceneLog("s1161")
										&& (lastMainScenario == "s1152" || lastMainScenario == "s1175" || lastMainScenario == "s1185" || lastMainScenario == "s1195");
								case 12://巨兵
									return !checkSceneLog("s1171")
										&& (lastMainScenario == "s1152" || lastMainScenario == "s1165" || lastMainScenario == "s1185" || lastMainScenario == "s1195");
								case 13://付子
									return !checkSceneLog("s1181")
										&& (lastMainScenario == "s1152" || lastMainScenario == "s1165" || lastMainScenario == "s1175" || lastMainScenario == "s1195");
								case 14://鐡弦
									return !checkSceneLog("s1191")
										&& (lastMainScenario == "s1152" || lastMainScenario == "s1175" || lastMainScenario == "s1185" || lastMainScenario == "s1165");
								case 15://群夜一族討伐
									// Needs all four of s1165, s1175, s1185 and s1195 logged.
									return checkSceneLog("s1165")
										&& checkSceneLog("s1175")
										&& checkSceneLog("s1185")
										&& checkSceneLog("s1195");



								case 16://山田 呼び出し可能になる条件 
									// Cases 16 to 21 share the closing pair s1102 and s1256: once
									// either is logged, these entries stop being offered. Cases 22
									// and 23 use their own closing scenes.
									return checkSceneLog("s0101")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 17://井沢 呼び出し可能になる条件
									return checkSceneLog("s0109")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 18://秋野 呼び出し可能になる条件）
									return checkSceneLog("s0201")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 19://春野 呼び出し可能になる条件
									return checkSceneLog("s0306")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 20://チエ 呼び出し可能になる条件															
									return checkSceneLog("s0414")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 21://青河 呼び出し可能になる条件															
									return checkSceneLog("s0725")
										&& !checkSceneLog("s1102")
										&& !checkSceneLog("s1256");
								case 22://ガガ団長 呼び出し可能になる条件															
									return checkSceneLog("s0901")
										&& !checkSceneLog("s1206")
										&& !checkSceneLog("s1254");
								case 23://ムージュ 呼び出し可能になる条件															
									return checkSceneLog("s1206")
										&& !checkSceneLog("s1305");

								//最終戦
								case 24://終末の獣
									// Any one of three scenes opens case 24, and logging send
									// closes it. Case 26, the send id itself, uses the same
									// expression.
									return (
										checkSceneLog("s1305")
										|| checkSceneLog("s1256")
										|| checkSceneLog("s1306e")
									) && !checkSceneLog("send");
								case 25:
									// Needs any one of four ending scenes, s9901 not yet logged,
									// and both p7041 and p7028 open. Example: with s1307e logged,
									// p7041 open and p7028 closed, the result is false.
									return (
										checkSceneLog("s1306e")
										|| checkSceneLog("s1307e")
										|| checkSceneLog("s1308e")
										|| checkSceneLog("s1257e")
									) && (
										!checkSceneLog("s9901") //最終発表（会場）
										&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
									) && FunctionDataSet.Instance.itemDataF.CheckOpen("p7028");

								case 26:
									return (
										checkSceneLog("s1305")
										|| checkSceneLog("s1256")
										|| checkSceneLog("s1306e")
									) && !checkSceneLog("send");
							}
						}
						// An s or t id with no table entry needs only the preScenario test and the
						// unseen test above. For example, an unseen s0300 that is not in the table
						// and has an empty preScenario returns true.
						return true;
					}
				case "y":
				case "z":
					{
						// The second character of display picks the heroine: "zb0701h" gives "b".
						// Find compares it with SetStatusData(0).advId of each non-null heroine
						// and returns the first match, or null if none matches.
						string unitAdvId = "" + post.display[1];
						var hero = _userData.heroineData.Find(heroine => heroine != null && heroine.SetStatusData(0).advId == unitAdvId);
						//インデヴィ
						if (_Flg.ContainsKey("openIndeviScenario") && hero != null)
						{
							// When the flag is false, only the five lastMainScenario values below
							// allow anything, each with its own short list of display ids. Any
							// other main scenario, or any display not in the matching list,
							// returns false.
							if (!(bool)_Flg["openIndeviScenario"])//開催中ではない
							{
								switch (lastMainScenario)
								{
									case "s1151": //基地開放
										{
											//ダンジョンに入る前に着火していた場合、着火はおこなわない
											if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
											{
												return false;
											}

											switch (post.display.Trim())
											{
												//攻略シナリオ
												case "za0201h":
													return !checkSceneLog("s1101");
												case "zb0201h":
													return !checkSceneLog("s1101");
												case "zc0201h":
													return !checkSceneLog("s1101");

												case "za0601h":
													// The za, zb and zc chains advance one step at a
													// time: 0601h needs 0201h, 0701h needs 0601h, and
													// 0801h needs 0701h. Each step requires route 2 and
													// is offered only while the step itself is unlogged.
													return checkSceneLog("za0201h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("za0601h");
												case "za0701h":
													return checkSceneLog("za0601h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("za0701h");

												case "za0801h":
													return checkSceneLog("za0701h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("za0801h");

												case "zb0601h":
													return checkSceneLog("zb0201h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zb0601h");
												case "zb0701h":
													return checkSceneLog("zb0601h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zb0701h");

												case "zb0801h":
													return checkSceneLog("zb0701h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zb0801h");

												case "zc0601h":
													return checkSceneLog("zc0201h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zc0601h");
												case "zc0701h":
													return checkSceneLog("zc0601h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zc0701h");
												case "zc0801h":
													return checkSceneLog("zc0701h")
														&& _userData.gameData.route == 2
														&& !checkSceneLog("zc0801h");


												//エリアシナリオ
												case "yu0101":
													// yu0101 and yv0101 each need their item open, the
													// scene unlogged, and unit 17 or 18 respectively not
													// yet released according to CheckRelease.
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
														&& !checkSceneLog("yu0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
												case "yv0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														&& !checkSceneLog("yv0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
											}

										}
										return false;
									// The s1165, s1175, s1185 and s1195 blocks hold identical
									// rules. zh0401h, zd0401h and zw0301h each open once s1175,
									// s1185 or s1195 respectively is logged, whichever of the four
									// is the current main scenario.
									case "s1165": //【攻略】ワガママ同盟再起動 
										{
											//ダンジョンに入る前に着火していた場合、着火はおこなわない
											if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
											{
												return false;
											}


											switch (post.display.Trim())
											{
												case "zh0401h":
													return checkSceneLog("s1175")
														&& !checkSceneLog("zh0401h");

												case "zd0401h":
													return checkSceneLog("s1185")
														&& !checkSceneLog("zd0401h");

												case "zw0301h":
													return checkSceneLog("s1195")
														&& !checkSceneLog("zw0301h");

												case "yu0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
														&& !checkSceneLog("yu0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
												case "yv0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														&& !checkSceneLog("yv0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
											}

										}
										return false;
									case "s1175": //【攻略】ワガママ同盟再開3
										{
											//ダンジョンに入る前に着火していた場合、着火はおこなわない
											if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
											{
												return false;
											}


											switch (post.display.Trim())
											{
												case "zh0401h":
													return checkSceneLog("s1175")
														&& !checkSceneLog("zh0401h");

												case "zd0401h":
													return checkSceneLog("s1185")
														&& !checkSceneLog("zd0401h");

												case "zw0301h":
													return checkSceneLog("s1195")
														&& !checkSceneLog("zw0301h");

												case "yu0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
														&& !checkSceneLog("yu0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
												case "yv0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														&& !checkSceneLog("yv0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
											}

										}
										return false;
									case "s1185": //【攻略】ワガママ同盟再開2
										{
											//ダンジョンに入る前に着火していた場合、着火はおこなわない
											if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
											{
												return false;
											}


											switch (post.display.Trim())
											{
												case "zh0401h":
													return checkSceneLog("s1175")
														&& !checkSceneLog("zh0401h");

												case "zd0401h":
													return checkSceneLog("s1185")
														&& !checkSceneLog("zd0401h");

												case "zw0301h":
													return checkSceneLog("s1195")
														&& !checkSceneLog("zw0301h");

												case "yu0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
														&& !checkSceneLog("yu0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
												case "yv0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														&& !checkSceneLog("yv0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
											}

										}
										return false;
									case "s1195": //【攻略】ワガママ同盟再開1
										{
											//ダンジョンに入る前に着火していた場合、着火はおこなわない
											if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
											{
												return false;
											}


											switch (post.display.Trim())
											{
												case "zh0401h":
													return checkSceneLog("s1175")
														&& !checkSceneLog("zh0401h");

												case "zd0401h":
													return checkSceneLog("s1185")
														&& !checkSceneLog("zd0401h");

												case "zw0301h":
													return checkSceneLog("s1195")
														&& !checkSceneLog("zw0301h");

												case "yu0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
														&& !checkSceneLog("yu0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
												case "yv0101":
													return FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														&& !checkSceneLog("yv0101")
														&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
											}

										}
										return false;
									default:
										return false;
								}
							}
							//開催中
							if (!hero.scenarioSelectable)
							{
								return false;
							}

							if (0 < post.openScenario.Length && !checkSceneLog(post.openScenario))
							{
								return false;
							}



							var nushi = _userData.unitData.player[18];
							int nushiLv = FunctionDataSet.Instance.unitDataF.GetLevelPlayer("c1018");

							switch (c)
							{
								case "y":
								case "z":
									{
										// Applies the same rule as the closed branch: a non-empty
										// preScenario must match the heroine's lastScenario, and
										// an empty one skips the test.
										if (0 < post.preScenario.Length && post.preScenario != hero.lastScenario)
										{
											return false;
										}

										// display is compared untrimmed here, unlike the trimmed
										// comparisons in the closed branch. Ids without a case
										// below return true.
										switch (post.display)
										{
											case "za0601h":
												return checkSceneLog("za0201h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("za0601h");
											case "za0701h":
												return checkSceneLog("za0601h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("za0701h");

											case "za0801h":
												return checkSceneLog("za0701h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("za0801h");

											case "zb0601h":
												return checkSceneLog("zb0201h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zb0601h");
											case "zb0701h":
												return checkSceneLog("zb0601h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zb0701h");

											case "zb0801h":
												return checkSceneLog("zb0701h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zb0801h");

											case "zc0601h":
												return checkSceneLog("zc0201h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zc0601h");
											case "zc0701h":
												return checkSceneLog("zc0601h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zc0701h");
											case "zc0801h":
												return checkSceneLog("zc0701h")
													&& _userData.gameData.route == 2
													&& !checkSceneLog("zc0801h");

											case "zh0201h":
												// zh0201h needs only ya0304 logged. Its own unseen
												// test already ran at the top of the method.
												return checkSceneLog("ya0304");

											// ya0101 and ya0102 stay available only until s0211 is
											// logged, and ya0102 also needs ya0101.
											case "ya0101":
												return !checkSceneLog("s0211");
											case "ya0102":
												return checkSceneLog("ya0101") && !checkSceneLog("s0211");
											case "ya0201":
												return checkSceneLog("ya0104")
													&& !checkSceneLog("ya0201")
													&& !checkSceneLog("s0909");
											case "ya0301":
												return checkSceneLog("ya0202") && !checkSceneLog("ya0301");
											case "ya0302":
												return checkSceneLog("ya0301")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7018")
													&& !checkSceneLog("ya0302");
											case "ya0401":
												return checkSceneLog("za0401h")
													&& !checkSceneLog("ya0401");
											case "ya0501":
												return checkSceneLog("zw0101h")
													&& !checkSceneLog("ya0501");

											// Each of these yb entries stops being offered once
											// its main-story scene is logged: s0414, s0504 or
											// s1201.
											case "yb0101":
												return !checkSceneLog("s0414");
											case "yb0101_k":
												return checkSceneLog("yb0101") && checkSceneLog("yb0101");
											case "yb0102":
												return checkSceneLog("yb0101")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7007")
													&& !checkSceneLog("s0414")
													&& !checkSceneLog("yb0102");
											case "yb0201":
												return checkSceneLog("yb0104") && !checkSceneLog("yb0201") && !checkSceneLog("s0504");
											case "yb0301":
												return checkSceneLog("yb0202") && !checkSceneLog("yb0301");
											case "yb0401":
												return checkSceneLog("zb0401h") && !checkSceneLog("yb0401");
											case "yb0501":
												return checkSceneLog("zd0301h") && !checkSceneLog("yb0501");
											case "yb0601":
												return checkSceneLog("zw0201h") && !checkSceneLog("yb0601") && !checkSceneLog("s1201");
											case "zb0501h":
												return !checkSceneLog("s1201");

											case "yc0101":
												return !checkSceneLog("s0504");
											case "yc0201":
												return checkSceneLog("yc0101") && !checkSceneLog("yc0201") && !checkSceneLog("s0704");
											case "yc0301":
												return checkSceneLog("zc0301h") && !checkSceneLog("uc0301");
											case "yc0501":
												return checkSceneLog("zc0401h") && !checkSceneLog("yc0501");

											case "ye1102":
												return checkSceneLog("ye1101")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7020")
													&& !checkSceneLog("ye1102");
											case "ye1301":
												return checkSceneLog("zf0201h") && !checkSceneLog("ye1301");
											case "ze0101":
												return checkSceneLog("yc0303") && !checkSceneLog("ze0101");

											case "yf1301":
												return checkSceneLog("ze0201h") && !checkSceneLog("yf1301");

											case "yh1102":
												return checkSceneLog("yh1101")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7014")
													&& !checkSceneLog("yh1102");
											case "yh1201":
												return checkSceneLog("zh0201h") && !checkSceneLog("yh1201");
											case "yh1202":
												return checkSceneLog("yh1201")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7022")
													&& !checkSceneLog("yh1202");
											case "zw0201h":
												return checkSceneLog("yb0501")
													&& FunctionDataSet.Instance.itemDataF.CheckOpen("p7024")
													&& !checkSceneLog("zw0201h");

											case "yg2101":
												return !checkSceneLog("s0708");

											// All three 0201h entries close once s1101 is logged.
											case "za0201h":
											case "zb0201h":
											case "zc0201h":
												return !checkSceneLog("s1101");

											//エレメリアン
											case "yp0101":
												// yp0101 to yt0101 each need p7041 open and their
												// unit, numbered 12 to 16, not yet released.
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
													&& !checkSceneLog("yp0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(12);
											case "yq0101":
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
													&& !checkSceneLog("yq0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(13);
											case "yr0101":
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
													&& !checkSceneLog("yr0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(14);
											case "ys0101":
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
													&& !checkSceneLog("ys0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(15);
											case "yt0101":
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7041")
													&& !checkSceneLog("yt0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(16);
											case "yu0101":
												return FunctionDataSet.Instance.itemDataF.CheckOpen("p7046")
													&& !checkSceneLog("yu0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(17);
											case "yv0101":
												// In this branch yv0101 accepts either p7047 or
												// e4138, while the closed branch above accepts only
												// p7047.
												return (
														FunctionDataSet.Instance.itemDataF.CheckOpen("p7047")
														|| FunctionDataSet.Instance.itemDataF.CheckOpen("e4138")
													)
													&& !checkSceneLog("yv0101")
													&& !FunctionDataSet.Instance.unitDataF.CheckRelease(18);
										}


										// Any y or z id without its own case is available once the
										// flag, selectable, openScenario and preScenario checks
										// have passed.
										return true;

									}
							}

							return true;

						}

						return false;
					}
				case "o":
					{
						// Among o entries only osystem is allowed, and only when lastMainScenario
						// exists, because that check ran earlier.
						switch (post.display)
						{
							case "osystem":
								return true;
						}
						return false;

					}
				default:
					// Any other first letter returns false, and that includes v.
					return false;
			}

		}




		/// <summary>
		/// Returns 0 for every id, and the argument is never read.
		/// </summary>
		public int GetClear(string id)
		{
			return 0;
		}




		/// <summary>
		/// Every scene-log test in this class goes through this method, which forwards the scene id
		/// to RootManager.DefaultNodeEventClass.checkSceneLog and returns that result unchanged.
		/// </summary>
		public bool checkSceneLog(string sceneName)
		{
			return RootManager.DefaultNodeEventClass.checkSceneLog(sceneName);
		}


	}
}
