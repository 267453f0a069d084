/*
 * Turns the battle cue records below into tag strings and back by reflection over their public
 * instance fields. Each record's Encode passes its command word and itself to TagText.Encode, and
 * Decode hands an already split tag to TagText.Decode, which fills the same object in place. Value
 * and Parse handle each type at the outer level; Wrap and Unwrap add one more escape layer for
 * lists and objects nested in another; Escape and Unescape do the %XXXX substitution. Parse reads
 * back strings, bools, ints, floats, generic lists and classes made of these.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The text form of a cue tag: the command word, then one "field=value" token per field that
    /// is not null. The cue runner splits a tag on white space, so every value is written without
    /// white space: the characters % , ; and any white space or control character become %XXXX
    /// (four hex digits). A list is "count:" followed by its items joined by ','; a nested object
    /// is its own "field=value" pairs joined by ';'. A list or object inside another is escaped
    /// once more.
    /// </summary>
    public static class TagText
    {
        /// <summary>
        /// Only non-null fields are written, so a null string disappears from the tag, while
        /// value-type fields always appear and an empty list appears as "0:". Example: a ScriptCode
        /// with side 1, lines "Hi there", end false and its other strings null gives "script side=1
        /// lines=Hi%0020there end=0", in the order GetFields returns.
        /// </summary>
        public static string Encode(string command, object code)
        {
            StringBuilder sb = new StringBuilder(command);
            foreach (FieldInfo f in Fields(code.GetType()))
            {
                object v = f.GetValue(code);
                if (v == null) { continue; }
                sb.Append(' ').Append(f.Name).Append('=').Append(Value(v));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Resets every field to the value a new object has, then reads tag[1..].
        /// </summary>
        public static void Decode(string[] tag, object code)
        {
            Type t = code.GetType();
            object fresh = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t)) { f.SetValue(code, f.GetValue(fresh)); }
            for (int i = 1; i < tag.Length; i++)
            {
                int eq = tag[i].IndexOf('=');
                if (eq < 0) { continue; }
                FieldInfo f = t.GetField(tag[i].Substring(0, eq), BindingFlags.Public | BindingFlags.Instance);
                if (f == null) { continue; }
                f.SetValue(code, Parse(tag[i].Substring(eq + 1), f.FieldType));
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// An int is written with the invariant culture and a float with the "R" round-trip format,
        /// so the text does not depend on the machine's locale and float.Parse gets the same value
        /// back. A bool is written as 1 or 0.
        /// </summary>
        private static string Value(object v)
        {
            switch (v)
            {
                case string s: return Escape(s);
                case bool b: return b ? "1" : "0";
                case int n: return n.ToString(CultureInfo.InvariantCulture);
                case float x: return x.ToString("R", CultureInfo.InvariantCulture);
                // The count before ':' tells an empty list, "0:", apart from a list holding one
                // empty string, "1:". A null item is written as nothing and reads back as an empty
                // string or as a new object.
                case IList list:
                    List<string> items = new List<string>();
                    foreach (object o in list) { items.Add(o == null ? string.Empty : Wrap(o)); }
                    return list.Count + ":" + string.Join(",", items);
                // The pairs are joined by ';' and each value goes through Wrap, so a list inside
                // the object has its commas escaped and cannot split the object's pairs.
                default:
                    List<string> pairs = new List<string>();
                    foreach (FieldInfo f in Fields(v.GetType()))
                    {
                        object fv = f.GetValue(v);
                        if (fv == null) { continue; }
                        pairs.Add(f.Name + "=" + Wrap(fv));
                    }
                    return string.Join(";", pairs);
            }
        }

        /// <summary>
        /// A bool is true only for exactly "1"; ints and floats are parsed with the invariant
        /// culture.
        /// </summary>
        private static object Parse(string s, Type t)
        {
            if (t == typeof(string)) { return Unescape(s); }
            if (t == typeof(bool)) { return s == "1"; }
            if (t == typeof(int)) { return int.Parse(s, CultureInfo.InvariantCulture); }
            if (t == typeof(float)) { return float.Parse(s, CultureInfo.InvariantCulture); }
            if (typeof(IList).IsAssignableFrom(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type it = t.GetGenericArguments()[0];
                int colon = s.IndexOf(':');
                int count = int.Parse(s.Substring(0, colon), CultureInfo.InvariantCulture);
                // Without this return, "0:" would split into one empty item and the list would
                // come back with one entry.
                if (count == 0) { return list; }
                foreach (string item in s.Substring(colon + 1).Split(','))
                {
                    list.Add(Unwrap(item, it));
                }
                return list;
            }
            // A nested object starts as a fresh instance, created even through a non-public
            // constructor. An empty string returns it unfilled.
            object o = Activator.CreateInstance(t, true);
            if (s.Length == 0) { return o; }
            foreach (string pair in s.Split(';'))
            {
                int eq = pair.IndexOf('=');
                FieldInfo f = t.GetField(pair.Substring(0, eq), BindingFlags.Public | BindingFlags.Instance);
                if (f == null) { continue; }
                f.SetValue(o, Unwrap(pair.Substring(eq + 1), f.FieldType));
            }
            return o;
        }

        // A list item or a nested field: strings and numbers are already free of separators; a
        // list or an object is escaped once more.
        private static string Wrap(object v)
        {
            // Example: proficiency [10, 12] inside a ResultUnitDatas becomes
            // "proficiency=2:10%002C12". When that unit is an item of units, the whole pair string
            // is escaped again: ';' becomes %003B and the earlier '%' becomes %0025. The top-level
            // list then splits only on its own commas.
            return v is string || v.GetType().IsPrimitive ? Value(v) : Escape(Value(v));
        }

        private static object Unwrap(string s, Type t)
        {
            // Each Unescape removes exactly the layer Wrap added, so in the example the unit text
            // is unescaped once before splitting on ';', and proficiency once more before
            // splitting on ','.
            return t == typeof(string) || t.IsPrimitive ? Parse(s, t) : Parse(Unescape(s), t);
        }

        /// <summary>
        /// Each escaped character becomes '%' plus its UTF-16 code in four uppercase hex digits.
        /// For example, a space becomes %0020 and '%' becomes %0025, so a literal '%' is never read
        /// back as an escape.
        /// </summary>
        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '%' || c == ',' || c == ';' || char.IsWhiteSpace(c) || char.IsControl(c))
                {
                    sb.Append('%').Append(((int)c).ToString("X4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('%') < 0) { return s; }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                // An escape needs four characters after the '%'; a '%' closer to the end is copied
                // unchanged. i then skips the four hex digits.
                if (s[i] == '%' && i + 4 < s.Length)
                {
                    sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber));
                    i += 4;
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }

    public class RegisterCode
    {
        public string name;
        public int time;
        public string scene;
        public int point;
        public string music;
        public string voice;
        public string sound;
        public int camera;
        public int flag;
        public int sky;
        public List<float> gaugeP = new List<float>();
        public List<float> gaugeE = new List<float>();

        public string Encode() => TagText.Encode("register", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    public class SpriteCode
    {
        public int num;
        public bool enable;
        public int spawn;
        public int index;
        public string name;
        public string image;
        public int hits;
        public bool marker;
        public List<string> ailment = new List<string>();
        public int size;

        public string Encode() => TagText.Encode("sprite", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    /// <summary>
    /// StatusControl shows hp and mp only when they hold at least [max, now]; after a decode, a
    /// list absent from the tag is empty.
    /// </summary>
    public class StatusCode
    {
        public string pattern;
        public int num;
        public int side;
        public bool only;
        public bool enable;
        public string voice;
        public bool marker;
        public List<string> ailment = new List<string>();
        public List<int> status = new List<int>();
        public List<int> hp = new List<int>();
        public List<int> mp = new List<int>();
        public int barrier;
        public List<int> face = new List<int>();
        public bool target;
        public string life;
        public int hierarchy;
        public int combo;
        public int hit;
        public int maxParticle;

        public string Encode() => TagText.Encode("status", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    /// <summary>
    /// delay is the only float field here; it is written in round-trip form.
    /// </summary>
    public class ActionCode
    {
        public string index;
        public int side;
        public int relative;
        public int type;
        public int local;
        public int attack;
        public string name;
        public int color;
        public string face;
        public bool lack;
        public int hierarchy;
        public List<string> effect = new List<string>();
        public string voice;
        public bool cutin;
        public string category;
        public string particle;
        public string sound;
        public bool off;
        public List<string> panels = new List<string>();
        public int panelNumber;
        public List<string> main = new List<string>();
        public int viewMode;
        public List<int> target = new List<int>();
        public bool overall;
        public bool range;
        public List<string> recovery = new List<string>();
        public string life;
        public float delay;
        public bool selfExp;
        public int maxParticle;
        public bool active;
        public string damageMode;
        public int hit;
        public int combo;
        public List<int> attribute = new List<int>();
        public string extra;
        public string additional;
        public bool critical;
        public List<string> ailment = new List<string>();

        public string Encode() => TagText.Encode("action", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    public class AssaultCutinCode
    {
        public string id;
        public List<string> image = new List<string>();
        public List<string> voice = new List<string>();

        public string Encode() => TagText.Encode("assault", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    /// <summary>
    /// The command word "SpecialGauge" is the only one here that is not lower case.
    /// </summary>
    public class SpecialCode
    {
        public int side;
        public List<float> sp = new List<float>();
        public bool limit;

        public string Encode() => TagText.Encode("SpecialGauge", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    /// <summary>
    /// A string left null is not encoded and decodes back as null, which is a separate case from
    /// DataSetDef.NULL, the value ScriptControl checks.
    /// </summary>
    public class ScriptCode
    {
        public int side;
        public string name;
        public string image;
        public string voice;
        public string lines;
        public bool end;

        public string Encode() => TagText.Encode("script", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);
    }

    /// <summary>
    /// units and treasure hold nested objects, so their items carry the two escape layers traced at
    /// Wrap.
    /// </summary>
    public class ResultCode
    {
        public string image;
        public string voice;
        public int gold;
        public int ether;
        public List<ResultUnitDatas> units = new List<ResultUnitDatas>();
        public List<ResultTreasureDatas> treasure = new List<ResultTreasureDatas>();

        public string Encode() => TagText.Encode("result", this);
        public void Decode(string[] tag) => TagText.Decode(tag, this);

        public class ResultUnitDatas
        {
            public int index;
            public int image;
            public int level;
            public int gainExp;
            // [before, after]
            public List<int> proficiency = new List<int>();
            // start fraction, 1.0 per level gained, end fraction
            public List<float> exp = new List<float>();
            public bool levelUp;

            /// <summary>
            /// Stores the given lists themselves, not copies, so later changes to them show in this
            /// record.
            /// </summary>
            public void Set(int index, int image, int level, int gainExp, List<int> proficiency, List<float> exp, bool levelUp)
            {
                this.index = index;
                this.image = image;
                this.level = level;
                this.gainExp = gainExp;
                this.proficiency = proficiency;
                this.exp = exp;
                this.levelUp = levelUp;
            }
        }

        public class ResultTreasureDatas
        {
            public string id;
            public string image;
            public string name;
            public int number;
            public int rare;

            /// <summary>
            /// TagText uses this non-public constructor to build an empty item before setting its
            /// fields from the tag.
            /// </summary>
            private ResultTreasureDatas() { }

            public ResultTreasureDatas(string id, string image, string name, int number, int rare)
            {
                this.id = id;
                this.image = image;
                this.name = name;
                this.number = number;
                this.rare = rare;
            }
        }
    }

    public class FieldCode
    {
    }
}
