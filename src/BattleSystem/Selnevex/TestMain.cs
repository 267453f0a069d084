using System.Collections.Generic;
using DataSet;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Debug actions for BattleExec.CreateActionTagList(int, int).
    /// </summary>
    public class TestMain : MonoBehaviour
    {
        [SerializeField] private BattleCalc calc;

        /// <summary>
        /// One exchange on enemy slot c: the first living player division strikes it with its
        /// first skill card (type 0) and the enemy takes the hit (type 1). s is unused.
        /// </summary>
        public List<ActionCode> CreateActionTagCode(int c, int s)
        {
            DivisionData atk = FunctionDataSet.Instance.battleCalcF.GetBattleMember(calc.BTL_Player, true)[0];
            DivisionData def = calc.BTL_Enemy.division[c];
            ActiveSkillDataSet asd = UserDataSet.Save.activeSkill.skills[FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex(atk, out _)[0]].datas;

            ActionCode a = new ActionCode();
            a.index = "ATT[test]-Eff:" + asd.effect[0].id;
            a.side = 0;
            a.relative = 1;
            a.type = 0;
            a.local = atk.legion;
            a.attack = asd.category;
            a.name = asd.name;
            // The chip icon's digit at position 11 is the colour, as in the battle's own tags.
            a.color = string.IsNullOrEmpty(asd.icon) ? -1 : int.Parse(asd.icon.Substring(11, 1));
            a.face = "bc_" + atk.units[0].unitDatas.image;
            a.voice = asd.voice[Random.Range(0, asd.voice.Count)];
            a.category = "攻撃";
            a.particle = asd.fx1[0];
            a.sound = asd.sound1[0];
            a.target.Add(c);
            a.maxParticle = a.target.Count;
            a.active = true;
            a.life = string.Empty;

            ActionCode d = new ActionCode();
            d.index = "DEF[test]-Eff:" + asd.effect[0].id;
            d.side = 1;
            d.relative = 1;
            d.type = 1;
            d.local = c;
            d.attack = asd.category;
            d.name = def.unique;
            d.category = "攻撃";
            d.particle = asd.fx1[1];
            d.sound = asd.sound1[1];
            d.hit = 0;
            d.maxParticle = a.maxParticle;
            d.active = true;
            d.life = string.Empty;

            return new List<ActionCode> { a, d };
        }
    }
}
