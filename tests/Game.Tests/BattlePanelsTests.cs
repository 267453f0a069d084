/*
 * Drives the battle scene's information panel, skill cut-in, boss banner, round counter, tooltip,
 * item window, debug action tags and party selector frame by frame, and checks what each one
 * shows. Each test opens a battle with Open from BattleSceneTests, sometimes editing the save
 * first. It then speaks words to the scene with Word or calls its components directly, and
 * advances time with FrameDriver.RunFrame or RunUntil. Named fields of the controls, such as
 * "panel" or "skillObjects", are read back with Field and Text.
 */
using System.Collections.Generic;
using BattleSystem.Selnevex;
using CoreSystem.SoundManager;
using DataSet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BattleSceneTests;

namespace Game.Tests
{
    /// <summary>
    /// The panels of the battle scene the start builds, and the test-battle tools.
    /// </summary>
    public class BattlePanelsTests
    {
        /// <summary>
        /// Returns the comment texts of the information panel's skill rows that still exist and are
        /// active. The a &amp;&amp; test goes through UnityEngine.Object's bool conversion, so
        /// destroyed rows drop out as well as hidden ones. The result keeps the order of
        /// skillObjects, so the tests that compare lists also check the row order.
        /// </summary>
        private static List<string> Rows(BattleScene s)
        {
            return Field<List<GameObject>>(s.skillInfo, "skillObjects").FindAll(a => a && a.activeSelf).ConvertAll(a => a.GetComponent<SkillEffectPrefabControl>().comment.text);
        }

        /// <summary>
        /// Builds a field effect to add to a side's skill list. For example, id SE001 with power 30
        /// and count 2 gives a row reading 【威力：30】 whose count text is "2".
        /// </summary>
        private static SkillConfig.SkillBase Effect(string id, int power, int count)
        {
            SkillConfig.SkillBase sb = new SkillConfig.SkillBase { id = id, power = power };
            sb.count = count;
            return sb;
        }

        /// <summary>
        /// Opens the panel on the first enemy, reloads it with the lead after changing its rates,
        /// and closes it. It then plays some turns and switches the panel to each side's field
        /// effects.
        /// </summary>
        [Fact]
        public void InformationShowsADivisionAndEachSidesFieldEffectsThenGivesTheMenuBack()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
            SkillEffectInformation info = s.skillInfo;
            RectTransform panel = Field<GameObject>(info, "panel").GetComponent<RectTransform>();
            DivisionData slime = s.calc.BTL_Enemy.division[0];

            Assert.True(s.Word("information"));
            // The panel slides in until its y reaches 0, and the close button is waited for as
            // well. The first two menu buttons stay disabled while the panel is open.
            Assert.True(FrameDriver.RunUntil(() => panel.anchoredPosition.y == 0f && Field<Button>(info, "close").gameObject.activeSelf, 100));
            Assert.False(s.menuButtons[0].GetComponent<Button>().interactable || s.menuButtons[1].GetComponent<Button>().interactable);
            Assert.Equal(("スライムA", "種族：変異", slime.units[0].LEVEL.ToString()), (Text(info, "nameText"), Text(info, "tribeText"), Text(info, "levelText")));
            // No rate has moved yet: every stat shows neither rise nor fall.
            Assert.Contains("ATK: " + slime.status.pow + "<", Text(info, "statusText"));
            Assert.Contains("MND: " + slime.status.mnd + "<", Text(info, "statusText"));
            Assert.Contains("HP: <color=#AEA2F8FF>" + slime.hp.now + "</color> / <color=#AEA2F8FF>" + slime.hp.max + "</color>", Text(info, "statusText"));
            Assert.Equal(slime.attribute.ConvertAll(a => a.ToString()), Field<List<TextMeshProUGUI>>(info, "attributeText").ConvertAll(a => a.text));
            // The first enemy has no skill rows.
            Assert.Empty(Rows(s));

            // The lead, with attack up, defence down and a third of its MP gone; its rows are its
            // units' skills.
            DivisionData lead = s.calc.BTL_Player.division[0];
            // RefreshStatusBattle runs before ChangeUnitInformation, so the values the panel
            // prints and the values the test reads from lead.status agree. An unchanged stat such
            // as TEC keeps a space where ↑ or ↓ would go.
            lead.units[0].work.statusCoeff.pow = 200;
            lead.units[0].work.statusCoeff.def = -100;
            FunctionDataSet.Instance.calcStatusF.RefreshStatusBattle(lead);
            // This is integer arithmetic: with an mp.max of 30, now becomes 60 / 3 = 20, which is
            // below the maximum.
            lead.mp.now = lead.mp.max * 2 / 3;
            info.ChangeUnitInformation(lead, null);
            string status = Text(info, "statusText");
            Assert.Contains("ATK:↑" + lead.status.pow + "<", status);
            Assert.Contains("DEF:↓" + lead.status.def + "<", status);
            Assert.Contains("TEC: " + lead.status.tec + "<", status);
            // Short of its maximum, the current MP shows red.
            Assert.Contains("MP: <color=#FF0000>" + lead.mp.now + "</color> / <color=#F1F8A2FF>" + lead.mp.max + "</color>", status);
            // シン's 必殺 at its level and the one its crest brings.
            FrameDriver.RunFrame();
            Assert.Equal(new List<string> { "【威力：14】攻撃時に一定確率で必殺が発生する", "【威力：5】攻撃時に一定確率で必殺が発生する" }, Rows(s));
            Assert.Equal("commonresource@icon_buff:icon_buff_01", Field<List<GameObject>>(info, "skillObjects")[0].GetComponent<SkillEffectPrefabControl>().icon.sprite.name);

            Assert.True(s.Word("close"));
            // Closing slides the panel back to y 800 and empties the rows. It also makes every
            // menu button interactable again and permits right-click.
            Assert.True(FrameDriver.RunUntil(() => panel.anchoredPosition.y == 800f, 100));
            Assert.Empty(Rows(s));
            Assert.All(s.menuButtons, a => Assert.True(a.GetComponent<Button>().interactable));
            Assert.True(s.ui.rightClickPermit);

            // Field effects: セレス's 陣太鼓 puts an attack rise on the party; a burn is put on the enemies.
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }
            // Each word plays one card for the next party member. When a word leaves commandMode
            // at 2, a choice is still open, and "0" takes the first option.
            foreach (string card in new[] { "0", "0", "3", "0", "0" })
            {
                UntilInput(s);
                Assert.True(s.Word(card));
                FrameDriver.RunFrame();
                if (s.ui.commandMode == 2) { Assert.True(s.Word("0")); }
            }
            UntilInput(s);
            // The effect is added straight to the enemy side's skill list after the turns, so the
            // enemy field view lists just this one row.
            s.calc.BTL_Enemy.skills.skills.skill.Add(Effect("SE001", 30, 2));
            Assert.True(s.Word("information"));
            Assert.True(FrameDriver.RunUntil(() => Field<Button>(info, "close").gameObject.activeSelf, 100));
            // field0 shows the player's side and field1 the enemy's side. In the field view,
            // statusText and tribeText are left empty.
            Assert.True(s.Word("field0"));
            FrameDriver.RunFrame();
            Assert.Equal(("自軍側フィールド効果一覧", "", ""), (Text(info, "nameText"), Text(info, "statusText"), Text(info, "tribeText")));
            Assert.Equal(new List<string> { "【威力：11】攻撃力が上昇する" }, Rows(s));
            Assert.True(s.Word("field1"));
            FrameDriver.RunFrame();
            Assert.Equal("敵軍側フィールド効果一覧", Text(info, "nameText"));
            Assert.Equal(new List<string> { "【威力：30】ターン終了時に燃焼のダメージを受ける" }, Rows(s));
            Assert.Equal("2", Field<List<GameObject>>(info, "skillObjects")[0].GetComponent<SkillEffectPrefabControl>().count.text);
        }

        /// <summary>
        /// Plays one exchange through words and auto, then follows the cut-in pane. It stops at x
        /// 64 for the party, at -64 for an enemy, and rests at (900, -285) once hidden.
        /// </summary>
        [Fact]
        public void ASkillAttackShowsItsCutinMirroredForTheEnemyAndFadesWhenTheActionEnds()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
            // Enemies 0 to 2 get 5000 HP, so both シン's strike and an enemy's reply are shown.
            foreach (DivisionData dd in s.calc.BTL_Enemy.division.GetRange(0, 3)) { dd.hp.now = dd.hp.max = 5000; }
            SkillAttackCutinControl cutin = s.cutin;
            RectTransform pane = Field<GameObject>(cutin, "skill").GetComponent<RectTransform>();
            RectTransform face = Field<GameObject>(cutin, "cutinBase").GetComponent<RectTransform>();
            RawImage backLine = Field<GameObject>(cutin, "cutinBackLine").GetComponent<RawImage>();
            TextMeshProUGUI name = Field<TextMeshProUGUI>(cutin, "text");

            // シン strikes with 斬撃 (a physical skill with chip colour 2); auto chooses for the others.
            foreach (string word in new[] { "1", "0" })
            {
                Assert.True(s.Word(word));
                FrameDriver.RunFrame();
            }
            UntilInput(s);
            // auto picks the actions of the remaining members and starts the turn; its return
            // value is not checked.
            s.Word("auto");
            // The cut-in counts as ready once it shows 斬撃 and the pane has stopped at x 64.
            Assert.True(FrameDriver.RunUntil(() => name.text == "斬撃" && pane.anchoredPosition.x == 64f, 2000));
            Assert.True(cutin.isShow);
            Assert.Equal(("pedestal_0", "flame_0"), (Field<GameObject>(cutin, "skill").GetComponent<Image>().sprite.name, Field<GameObject>(cutin, "flame").GetComponent<Image>().sprite.name));
            Assert.Equal("battlecutin/bc_1000", Field<GameObject>(cutin, "face").GetComponent<Image>().sprite.name);
            Assert.Equal("commonresource@card_chipset:card_chip_02", Field<Image>(cutin, "icon").sprite.name);
            Assert.Equal((0f, -220f), (face.anchoredPosition.x, face.anchoredPosition.y));
            Assert.Equal(new Color(118 / 255f, 238 / 255f, 1f, 1f), backLine.color);
            // The voice clip is matched only by its start.
            Assert.StartsWith("voiceaudio/sk_slash0", SoundManager5.Instance.voice);
            // The back line's uvRect.x changes from one frame to the next, so its texture scrolls
            // while the cut-in is shown.
            float uv = backLine.uvRect.x;
            FrameDriver.RunFrame();
            Assert.NotEqual(uv, backLine.uvRect.x);

            // It stays up until the exchange is over.
            Assert.True(FrameDriver.RunUntil(() => !cutin.isShow, 2000));
            // Once the cut-in is hidden, the view has no action running, the pane rests at (900,
            // -285), and the name and back line are fully opaque.
            Assert.Equal(0, s.view.isAction);
            Assert.Equal((900f, -285f), (pane.anchoredPosition.x, pane.anchoredPosition.y));
            Assert.Equal(1f, name.color.a);
            Assert.Equal(1f, backLine.color.a);

            // An enemy's 体当たり comes in from the other side.
            Assert.True(FrameDriver.RunUntil(() => name.text == "体当たり" && cutin.isShow && cutin.isMove == 0, 2000));
            // The enemy's pane stops at x -64, the mirror of the party's 64.
            Assert.Equal((-64f, -285f), (pane.anchoredPosition.x, pane.anchoredPosition.y));
            Assert.StartsWith("battlecutin/bc_500", Field<GameObject>(cutin, "face").GetComponent<Image>().sprite.name);
            Assert.StartsWith("voiceaudio/sk_tackle0", SoundManager5.Instance.voice);
        }

        [Fact]
        public void ABossShowsItsBannerAndTheRoundCounterCountsTheRounds()
        {
            // The save is edited so that enemyData is 1, and this battle shows the boss banner.
            BattleScene s = Open("battle", save => save.gameData.battleData.enemyData = 1);
            RectTransform plate = s.ui.bossBattlePlate.GetComponent<RectTransform>();
            RectTransform text = s.ui.bossText.GetComponent<RectTransform>();

            // The plate opens, the party's name slides in and holds for a second, then both go.
            Assert.True(FrameDriver.RunUntil(() => s.ui.bossBattlePlate.activeSelf && plate.localScale.y == 1f && text.anchoredPosition.x == 0f, 100));
            Assert.Equal("竜の巣", s.ui.bossText.GetComponent<TextMeshProUGUI>().text);
            // While the banner plays, the view counts it as an action in progress: isAction is
            // above 0 here and back to 0 once input is awaited.
            Assert.True(s.view.isAction > 0);
            float uv = s.ui.bossBattlePlate.GetComponent<RawImage>().uvRect.x;
            float shown = Time.time;
            // The name leaves for x -1280 no sooner than one second of Time.time after it was
            // centred. The plate's texture has scrolled in the meantime.
            Assert.True(FrameDriver.RunUntil(() => text.anchoredPosition.x == -1280f, 100));
            Assert.True(Time.time - shown >= 1f);
            Assert.NotEqual(uv, s.ui.bossBattlePlate.GetComponent<RawImage>().uvRect.x);
            Assert.True(FrameDriver.RunUntil(() => !s.ui.bossBattlePlate.activeSelf, 100));
            Assert.Equal(0f, plate.localScale.y);

            UntilInput(s);
            Assert.Equal(0, s.view.isAction);
            TextMeshProUGUI round = GameObject.Find("RoundCount").GetComponent<TextMeshProUGUI>();
            Assert.Equal("R:1", round.text);
            // Every enemy gets 9000 HP so the skipped round cannot end the battle; empty slots are
            // left alone.
            foreach (DivisionData dd in s.calc.BTL_Enemy.division) { if (dd != null) { dd.hp.now = dd.hp.max = 9000; } }
            // Skipping plays out one round, and the counter goes from R:1 to R:2.
            Assert.True(s.Word("skip"));
            FrameDriver.RunFrame();
            UntilInput(s);
            Assert.Equal("R:2", round.text);
        }

        [Fact]
        public void TheTooltipStaysOnTheScreen()
        {
            BattleScene s = Open();
            TooltipControl tip = s.tooltip;
            // 240 x 80, placed by its top right corner.
            foreach ((float x, float y, float ex, float ey) in new[] { (640f, 360f, 640f, 360f), (1270f, 700f, 1060f, 700f), (100f, 10f, 260f, 80f) })
            {
                // Worked cases: (640, 360) stays where it is, and (1270, 700) moves left to 1060.
                // (100, 10) becomes (260, 80), whose 240 by 80 box spans x 20 to 260 and y 0 to
                // 80.
                tip.SetPostion(new Vector3(x, y, 0f));
                Vector3 p = tip.GetComponent<RectTransform>().position;
                Assert.Equal((ex, ey), (p.x, p.y));
                // Whatever the input, the box that hangs left and down from the point stays within
                // x 0 to 1280, with its bottom at or above y 0.
                Assert.True(p.x - 240f >= 0f && p.x <= 1280f && p.y - 80f >= 0f);
            }
        }

        [Fact]
        public void TheItemButtonListsTheHeldConsumablesAndAnItemsAllyChoiceCancels()
        {
            // The save holds 4 of i0002, which the window does not list; the single row is 回復薬
            // with 3.
            BattleScene s = Open("battle", save => save.itemData.GetItem("i0002").number = 4);
            UntilInput(s);

            // 回復薬 (an item with a skill) is listed; 魔石 and the crests are not.
            s.ui.UseItem(null);
            GameObject window = Field<GameObject>(s.itemUse, "window");
            Assert.True(window.activeSelf);
            Assert.Single(s.itemUse.prefabList);
            Assert.Equal(("回復薬", "3"), (Text(s.itemUse.prefabList[0].GetComponent<UseItemPrefabControl>(), "nameText"), Text(s.itemUse.prefabList[0].GetComponent<UseItemPrefabControl>(), "numberText")));

            // Used up, it has no row.
            UserDataSet.Save.itemData.GetItem("i0001").number = 0;
            // With i0001 at 0, the window is rebuilt after a frame with no rows. The count is then
            // set back to 1 and the window reopened for the ally step.
            s.ui.UseItem(null);
            FrameDriver.RunFrame();
            Assert.Empty(s.itemUse.prefabList);
            UserDataSet.Save.itemData.GetItem("i0001").number = 1;
            s.ui.UseItem(null);

            // A command waiting for its ally is dropped: the member chooses again.
            Assert.True(s.Word("0"));
            Assert.Equal(2, s.ui.commandMode);
            Assert.True(s.exec.InputCommandList.player[0] > DataSetDef.NONINDEX);
            // isAllySelect is set by hand so there is an ally choice to cancel.
            // CancelAllySelectItems clears the flag, returns to mode 1 and resets the slot to
            // NONINDEX.
            s.ctrl.isAllySelect = true;
            s.ui.CancelAllySelectItems();
            Assert.False(s.ctrl.isAllySelect);
            Assert.Equal(1, s.ui.commandMode);
            Assert.Equal(DataSetDef.NONINDEX, s.exec.InputCommandList.player[0]);
        }

        [Fact]
        public void DebugActionTagsPlayAnExchangeOnTheChosenEnemy()
        {
            BattleScene s = Open("battle");
            UntilInput(s);

            // The start's word refuses an empty enemy slot.
            Assert.False(s.Word("test 4"));
            // The list holds two action tags, then a status tag. The status tag decodes to side 1,
            // number 1, pattern Update. hp[0] is the maximum, from 49 to 198, and hp[1] is what
            // remains, at least 1 and below the maximum, so the target survives.
            List<string> tags = s.exec.CreateActionTagList(1, 0);
            Assert.Equal(new[] { "action", "action", "status" }, tags.ConvertAll(a => a.Split(' ')[0]));
            StatusCode sc = new StatusCode();
            sc.Decode(tags[2].Split(' '));
            Assert.Equal((1, 1, "Update"), (sc.side, sc.num, sc.pattern));
            Assert.InRange(sc.hp[0], 49, 198);
            Assert.InRange(sc.hp[1], 1, sc.hp[0] - 1);

            // Log returns the lines written while the cue plays. The cue runs until enemy 1's
            // panel shows hp[1]/hp[0], for example 120/150, and the view is idle.
            List<string> log = Log(() =>
            {
                s.view.SetCue(tags);
                Assert.True(FrameDriver.RunUntil(() => Text(s.statusEnemy[1], "hpText") == sc.hp[1] + "/" + sc.hp[0] && s.view.isAction == 0, 500));
            });
            // The log names the normal attack, its attack particle and its hit particle, and the
            // cut-in text reads 通常攻撃.
            Assert.Contains("コメント[Player0]：通常攻撃", log);
            Assert.Contains(log, a => a.StartsWith("攻撃パーティクル[ATT[test]"));
            Assert.Contains(log, a => a.StartsWith("ヒットパーティクル[1.1]"));
            Assert.Equal("通常攻撃", Field<TextMeshProUGUI>(s.cutin, "text").text);
        }

        [Fact]
        public void TheSelectorPutsTheChosenUnitsIntoThePartyAndTheBattleRunsWithIt()
        {
            // The party: シン, アリア, セレス, ソニア, アルバート.
            Open("battle");
            // The selector is built on the save that Open loaded. The test waits for initializeEnd
            // and for the last dropdown to be filled.
            SelectorScene sel = SelectorScene.Build();
            Assert.True(FrameDriver.RunUntil(() => sel.selecter.initializeEnd && sel.Dropdown(4).options.Count > 0, 100));
            // Each dropdown has 20 options. Option 0 is the placeholder and option n + 1 is unit
            // [00n], so option 6 is [005]ソニア; slot 2's number reads 02.
            Assert.Equal(20, sel.Dropdown(2).options.Count);
            Assert.Equal(("選択してください", "[005]ソニア"), (sel.Dropdown(2).options[0].text, sel.Dropdown(2).options[6].text));
            Assert.Equal("02", sel.selectors[2].number.text);
            PartyData pd = UserDataSet.Save.partys.player;
            List<string> Party() => pd.division.GetRange(0, 5).ConvertAll(a => a == null ? null : a.unique);

            // ナムタル replaces アリア; ソニア, already in slot 3, changes places with シン.
            Assert.True(sel.Choose(1, 7));
            Assert.True(sel.Choose(0, 6));
            Assert.Equal(new List<string> { "ソニア", "ナムタル", "セレス", "シン", "アルバート" }, Party());
            // The placeholder assigns nothing; a unit chosen again moves to its new slot.
            sel.selectors[2].OnValueChanged(0);
            Assert.True(sel.Choose(4, 7));
            Assert.Equal(new List<string> { "ソニア", "アルバート", "セレス", "シン", "ナムタル" }, Party());

            // A battle built after these choices uses the saved order, and the panel for slot 4
            // shows ナムタル's current and maximum HP.
            BattleScene s = BattleScene.Build();
            UntilInput(s);
            Assert.Equal(Party(), s.calc.BTL_Player.division.GetRange(0, 5).ConvertAll(a => a.unique));
            DivisionData namtar = s.calc.BTL_Player.division[4];
            Assert.Equal(namtar.hp.now + "/" + namtar.hp.max, Text(s.statusPlayer[4], "hpText"));
            Assert.Contains(s.ui.CardCtrls, a => a.skill.datas.name == "斬撃");
        }

        [Fact]
        public void ASelectorSetUpAgainWithNoSlotCurrentKeepsItsUnits()
        {
            Open("battle");
            SelectorScene sel = SelectorScene.Build();
            Assert.True(FrameDriver.RunUntil(() => sel.selecter.initializeEnd && sel.Dropdown(4).options.Count > 0, 100));
            // No slot is current now: the dropdown keeps its options, and they keep their units.
            sel.selectors[1].Dataset();
            FrameDriver.RunFrame();
            Assert.True(sel.Choose(1, 7));
            Assert.Equal("ナムタル", UserDataSet.Save.partys.player.division[1].unique);
        }
    }
}
