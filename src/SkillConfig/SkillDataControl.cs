using System.Collections.Generic;
using System.Linq;
using DataSet;

namespace SkillConfig
{
    /// <summary>The skills a unit, a party or an active skill in use holds.</summary>
    public class SkillDataControl
    {
        public SkillsControl skills = new SkillsControl();

        /// <summary>
        /// Gives the unit its abilities from its master row, replacing every skill it held. AC
        /// (character abilities) run at battle start and again after a death, the others (AB, AG)
        /// once in the passive calculation. They never run down.
        /// </summary>
        public void SetAbility(UnitData ud)
        {
            skills.skill.Clear();
            foreach (AbilityData ab in ud.unitDatas.ability)
            {
                if (string.IsNullOrEmpty(ab.id)) { continue; }
                SkillBase sb = ab.id == "AB013" ? new Effect.BarrierEffect() : new SkillBase();
                PassiveDataSet pds = LDPassiveDataSet.Instance.Find(a => a.id == ab.id);
                sb.id = ab.id;
                sb.name = pds == null ? ab.id : pds.name;
                sb.power = ab.GetDispVal(ud.LEVEL);
                sb.timing = ab.id.StartsWith("AC") ? SkillBase.SkillTiming.戦闘開始直後 : SkillBase.SkillTiming.計算;
                sb.mode = SkillBase.SkillMode.Enhance;
                sb.hierarchy = SkillBase.SkillHierarchy.Passive0;
                sb.turn = SkillBase.MAXCOUNT + 1;
                sb.count = sb.turn;
                // Cover, shield, guard and invincibility abilities take as many hits as their power.
                sb.useCount = USE_COUNT_ABILITY.Contains(ab.id) ? sb.power : 1;
                sb.SetTarget(ud, new List<UnitData>() { ud }, null, null);
                skills.skill.Add(sb);
            }
        }

        private static readonly string[] USE_COUNT_ABILITY = new string[] { "AB009", "AB010", "AB011", "AB012" };

        public void Del(int index)
        {
            skills.Del(index);
        }

        /// <summary>
        /// Counts the timed skills down one turn (per the division of lead) and removes those
        /// that ran out; the modifier lists of their ids in work are then built again from the
        /// skills left.
        /// </summary>
        public void DecTurn(BattleSkillWork work, UnitData lead = null)
        {
            List<string> ended = new List<string>();
            foreach (SkillBase sb in skills.skill.ToList())
            {
                if (sb.DecCount(lead == null ? null : lead.DIVISION))
                {
                    skills.skill.Remove(sb);
                    if (!ended.Contains(sb.id)) { ended.Add(sb.id); }
                }
            }
            foreach (string id in ended)
            {
                work.ClearSelect(id);
                foreach (SkillBase sb in skills.skill.FindAll(a => a.id == id))
                {
                    sb.execCalac();
                }
            }
        }
    }
}
