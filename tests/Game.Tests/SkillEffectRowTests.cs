using System.Collections.Generic;
using System.Linq;
using BattleSystem.Selnevex;
using DataSet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SkillEffectRowTests
    {
        // Job: one row of the skill effect panel with its serialized icon and texts.
        [Fact]
        public void ARowShowsIconCountAndCommentAndNoCountAbove99()
        {
            GameObject prefab = new GameObject("effectPrefab");
            SkillEffectPrefabControl row = prefab.AddComponent<SkillEffectPrefabControl>();
            row.icon = new GameObject("icon").AddComponent<Image>();
            row.count = new GameObject("count").AddComponent<TextMeshProUGUI>();
            row.comment = new GameObject("comment").AddComponent<TextMeshProUGUI>();
            Sprite sp = new Sprite();

            row.SetSkillEffect(sp, 99, "燃焼");
            Assert.Equal((sp, "99", "燃焼"), (row.icon.sprite, row.count.text, row.comment.text));
            row.SetSkillEffect(sp, 100, "無敵");
            Assert.Equal(("", "無敵"), (row.count.text, row.comment.text));
        }

        // The information panel looks up, unchecked, the row of every skill a unit or party holds:
        // the effects of the shipped active skills and the units' abilities.
        [Fact]
        public void EverySkillTheShippedDataCanGiveHasAnInformationRow()
        {
            IEnumerable<string> ids = LDActiveSkillDataSet.Instance.SelectMany(a => a.effect).Select(e => e.id)
                .Concat(LDUnitDataSet.Instance.SelectMany(u => u.ability).Select(a => a.id));
            Assert.Empty(ids.Where(id => id != "" && !LDSkillInformationDataSet.Instance.Exists(a => a.id == id)));
        }
    }
}
