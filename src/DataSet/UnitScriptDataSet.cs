/*
 * Holds a unit's voice lines as one list of strings per battle or dungeon situation, and declares
 * a collection type for them on the generic LDDataSetBase. Every list starts empty, so a unit with
 * no lines for a situation yields an empty list rather than null.
 */
using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// Voice lines of a player unit, found by index (the character's index) or by name.
    /// </summary>
    public class UnitScriptDataSet
    {
        public int index;
        public string name;
        public List<string> inDungeon = new List<string>();
        public List<string> events = new List<string>();
        public List<string> treasure = new List<string>();
        public List<string> camp = new List<string>();
        public List<string> goal = new List<string>();
        public List<string> inBattle = new List<string>();
        public List<string> speciality = new List<string>();
        public List<string> hit = new List<string>();
        public List<string> cure = new List<string>();
        public List<string> dead = new List<string>();
        public List<string> winner = new List<string>();
    }

    /// <summary>
    /// Adds no members; all lookup behaviour comes from LDDataSetBase with UnitScriptDataSet
    /// entries.
    /// </summary>
    public class LDUnitScriptDataSet : LDDataSetBase<LDUnitScriptDataSet, UnitScriptDataSet>
    {
    }
}
