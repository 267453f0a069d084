using System.Collections.Generic;
using System.Linq;
using DataSet;

namespace SkillConfig
{
    /// <summary>The skills a unit, a party or an active skill in use holds.</summary>
    public class SkillDataControl
    {
        public SkillsControl skills = new SkillsControl();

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
