/*
 * Plain public-field container with no behaviour of its own: a sheet's text fields, its job, rank
 * and proficiency numbers, eight StatusValueData stat blocks, and its skill, voice and bookkeeping
 * lists. The stat blocks, skilllist, voices, divine and setcharas start as empty objects, so
 * readers need no null checks on them. crest, activeskilllist, equip, attribute and unitlist start
 * null until assigned.
 */
using System.Collections.Generic;

namespace FunctionSets
{
    /// <summary>
    /// One status sheet: a party character (with its division's slots in unitlist) or a companion.
    /// </summary>
    public class StatusData
    {
        public int index;
        public int listidx;
        public string id;
        public string name;
        public string image;
        public string subimage;
        public string comment;
        // Searched by the tab filter, so it is never null.
        public string tag = "";
        public int job;
        public int rank;
        public int proficiency;

        public StatusValueData level = new StatusValueData();
        public StatusValueData exp = new StatusValueData();
        public StatusValueData hp = new StatusValueData();
        public StatusValueData mp = new StatusValueData();
        public StatusValueData pow = new StatusValueData();
        public StatusValueData def = new StatusValueData();
        public StatusValueData tec = new StatusValueData();
        public StatusValueData mnd = new StatusValueData();
        public StatusValueData crest;

        public List<StatusSkillData> skilllist = new List<StatusSkillData>();
        public List<StatusSkillData> activeskilllist;
        /// <summary>
        /// Another StatusData nested inside this one, reusing the same fields; null unless
        /// assigned.
        /// </summary>
        public StatusData equip;
        public int[] attribute;
        public StatusVoiceData voices = new StatusVoiceData();
        public List<StatusData> unitlist;
        public List<int> divine = new List<int>();
        public bool bookmark;
        public List<string> setcharas = new List<string>();
    }
}
