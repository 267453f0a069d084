using System.Collections.Generic;
using System.Reflection;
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
        // A serialized field of a scene component, as the inspector shows it.
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static string Text(object o, string name)
        {
            return Field<TextMeshProUGUI>(o, name).text;
        }

        private static List<string> Rows(BattleScene s)
        {
            return Field<List<GameObject>>(s.skillInfo, "skillObjects").FindAll(a => a && a.activeSelf).ConvertAll(a => a.GetComponent<SkillEffectPrefabControl>().comment.text);
        }

        private static SkillConfig.SkillBase Effect(string id, int power, int count)
        {
            SkillConfig.SkillBase sb = new SkillConfig.SkillBase { id = id, power = power };
            sb.count = count;
            return sb;
        }

        [Fact]
        public void InformationShowsADivisionAndEachSidesFieldEffectsThenGivesTheMenuBack()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
            SkillEffectInformation info = s.skillInfo;
            RectTransform panel = Field<GameObject>(info, "panel").GetComponent<RectTransform>();
            DivisionData slime = s.calc.BTL_Enemy.division[0];

            Assert.True(s.Word("information"));
            Assert.True(FrameDriver.RunUntil(() => panel.anchoredPosition.y == 0f && Field<Button>(info, "close").gameObject.activeSelf, 100));
            Assert.False(s.menuButtons[0].GetComponent<Button>().interactable || s.menuButtons[1].GetComponent<Button>().interactable);
            Assert.Equal(("スライムA", "種族：変異", slime.units[0].LEVEL.ToString()), (Text(info, "nameText"), Text(info, "tribeText"), Text(info, "levelText")));
            // No rate has moved yet: every stat shows neither rise nor fall.
            Assert.Contains("ATK: " + slime.status.pow + "<", Text(info, "statusText"));
            Assert.Contains("MND: " + slime.status.mnd + "<", Text(info, "statusText"));
            Assert.Contains("HP: <color=#AEA2F8FF>" + slime.hp.now + "</color> / <color=#AEA2F8FF>" + slime.hp.max + "</color>", Text(info, "statusText"));
            Assert.Equal(slime.attribute.ConvertAll(a => a.ToString()), Field<List<TextMeshProUGUI>>(info, "attributeText").ConvertAll(a => a.text));
            Assert.Empty(Rows(s));

            // The lead, with attack up, defence down and a third of its MP gone; its rows are its
            // units' skills.
            DivisionData lead = s.calc.BTL_Player.division[0];
            lead.units[0].work.statusCoeff.pow = 200;
            lead.units[0].work.statusCoeff.def = -100;
            FunctionDataSet.Instance.calcStatusF.RefreshStatusBattle(lead);
            lead.mp.now = lead.mp.max * 2 / 3;
            info.ChangeUnitInformation(lead, null);
            string status = Text(info, "statusText");
            Assert.Contains("ATK:↑" + lead.status.pow + "<", status);
            Assert.Contains("DEF:↓" + lead.status.def + "<", status);
            Assert.Contains("TEC: " + lead.status.tec + "<", status);
            // Short of its maximum, the current MP shows red.
            Assert.Contains("MP: <color=#FF0000>" + lead.mp.now + "</color> / <color=#F1F8A2FF>" + lead.mp.max + "</color>", status);
            List<string> rows = new List<string>();
            foreach (UnitData ud in lead.units)
            {
                if (ud == null || ud.index == -1) { continue; }
                ud.skills.skills.skill.ForEach(a => rows.Add("【威力：" + FunctionDataSet.Instance.battleCalcF.GetDispVal(a) + "】" + LDSkillInformationDataSet.Instance.Find(b => b.id == a.id).comment));
            }
            Assert.NotEmpty(rows);
            FrameDriver.RunFrame();
            Assert.Equal(rows, Rows(s));

            // Field effects: an attack rise on the party, a burn on the enemies.
            s.calc.BTL_Player.skills.skills.skill.Add(Effect("SC007", 100, 3));
            s.calc.BTL_Enemy.skills.skills.skill.Add(Effect("SE001", 30, 2));
            info.ViewEnvPlayer();
            FrameDriver.RunFrame();
            Assert.Equal(("自軍側フィールド効果一覧", "", ""), (Text(info, "nameText"), Text(info, "statusText"), Text(info, "tribeText")));
            Assert.Equal(new List<string> { "【威力：10】攻撃力が上昇する" }, Rows(s));
            info.ViewEnvEnemy();
            FrameDriver.RunFrame();
            Assert.Equal("敵軍側フィールド効果一覧", Text(info, "nameText"));
            Assert.Equal(new List<string> { "【威力：30】ターン終了時に燃焼のダメージを受ける" }, Rows(s));
            Assert.Equal("2", Field<List<GameObject>>(info, "skillObjects")[0].GetComponent<SkillEffectPrefabControl>().count.text);

            info.Hide();
            Assert.True(FrameDriver.RunUntil(() => panel.anchoredPosition.y == 800f, 100));
            Assert.Empty(Rows(s));
            Assert.All(s.menuButtons, a => Assert.True(a.GetComponent<Button>().interactable));
            Assert.True(s.ui.rightClickPermit);
            Assert.True(s.Word("0"));
        }

        [Fact]
        public void ASkillAttackShowsItsCutinMirroredForTheEnemyAndFadesWhenTheActionEnds()
        {
            BattleScene s = Open("battle");
            UntilInput(s);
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
            s.Word("auto");
            Assert.True(FrameDriver.RunUntil(() => name.text == "斬撃" && pane.anchoredPosition.x == 64f, 2000));
            Assert.True(cutin.isShow);
            Assert.Equal(("pedestal_0", "flame_0"), (Field<GameObject>(cutin, "skill").GetComponent<Image>().sprite.name, Field<GameObject>(cutin, "flame").GetComponent<Image>().sprite.name));
            Assert.Equal("battlecutin/bc_1000", Field<GameObject>(cutin, "face").GetComponent<Image>().sprite.name);
            Assert.Equal("commonresource@card_chipset:card_chip_02", Field<Image>(cutin, "icon").sprite.name);
            Assert.Equal((0f, -220f), (face.anchoredPosition.x, face.anchoredPosition.y));
            Assert.Equal(new Color(118 / 255f, 238 / 255f, 1f, 1f), backLine.color);
            Assert.StartsWith("voiceaudio/sk_slash0", SoundManager5.Instance.voice);
            float uv = backLine.uvRect.x;
            FrameDriver.RunFrame();
            Assert.NotEqual(uv, backLine.uvRect.x);

            // It stays up until the exchange is over.
            Assert.True(FrameDriver.RunUntil(() => !cutin.isShow, 2000));
            Assert.Equal(0, s.view.isAction);
            Assert.Equal((900f, -285f), (pane.anchoredPosition.x, pane.anchoredPosition.y));
            Assert.Equal(1f, name.color.a);

            // An enemy's 体当たり comes in from the other side.
            Assert.True(FrameDriver.RunUntil(() => name.text == "体当たり" && cutin.isShow && cutin.isMove == 0, 2000));
            Assert.Equal((-64f, -285f), (pane.anchoredPosition.x, pane.anchoredPosition.y));
            Assert.StartsWith("battlecutin/bc_500", Field<GameObject>(cutin, "face").GetComponent<Image>().sprite.name);
            Assert.StartsWith("voiceaudio/sk_tackle0", SoundManager5.Instance.voice);
        }
    }
}
