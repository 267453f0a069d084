using System.Collections.Generic;
using System.Linq;
using DataSet;

namespace SkillConfig
{
    /// <summary>A list of skills.</summary>
    public class SkillsControl
    {
        public List<SkillBase> skill = new List<SkillBase>();

        /// <summary>Runs the skills of src, on toUnits when given, else on what each stands on.</summary>
        public void BattleSkillExecCalc(SkillsControl src, DivisionData fromDiv, PartyData fromParty, UnitData fromUnit, List<UnitData> toUnits)
        {
            foreach (SkillBase sb in src.skill.ToList())
            {
                sb.Exec(toUnits);
            }
        }

        /// <summary>A new list of the skills with one of the ids.</summary>
        public List<SkillBase> GetSkillId(params string[] ids)
        {
            return skill.FindAll(a => ids.Contains(a.id));
        }

        public List<SkillBase> GetSkillIdActive(string[] ids)
        {
            return skill.FindAll(a => a.execActive && ids.Contains(a.id));
        }

        /// <summary>The skills with this id, or null when there are none.</summary>
        public List<SkillBase> GetSkill(string id)
        {
            List<SkillBase> ret = skill.FindAll(a => a.id == id);
            return ret.Count > 0 ? ret : null;
        }

        /// <summary>Removes every skill with one of the ids; true when one was removed.</summary>
        public bool Del(params string[] ids)
        {
            return skill.RemoveAll(a => ids.Contains(a.id)) > 0;
        }

        public void Del(int index)
        {
            skill.RemoveAt(index);
        }

        public void DelNoExecActive()
        {
            skill.RemoveAll(a => !a.execActive);
        }
    }
}
