using System.Collections.Generic;

/// <summary>
/// Constants and list helpers shared by the data model and the battle rules.
/// </summary>
public static class DataSetDef
{
    public const int NONINDEX = -1;
    public const string NULL = "null";

    public const int RATE1000 = 1000;
    public const int RATE_DELSKILL_250 = 250;

    // Formation: pages per dominion and six slots per division (0 lead, 1-4 crests, 5 equipment).
    public const int DIVISIONDATA_DIVSSET = 3;
    public const int DIVISIONDATASET_UNITS = 6;
    public const int MIN_DIVISIONDATACONTROL_DIVISION = 0;
    public const int MIN_DIVISIONDATACONTROL_SOUSHIN = 1;
    public const int MAX_DIVISIONDATACONTROL_SOUSHIN = 4;
    public const int MIN_DIVISIONDATACONTROL_EQUIP = 5;
    public const int MAX_DIVISIONDATACONTROL_EQUIP = 5;
    public const int DIVISIONDATACONTROL_EQUIP = 2;

    // Parties: four rows of five; the front row fights.
    public const int PARTYDATA_DIVISION = 20;
    public const int PARTYDATA_BATTLEMEMBER = 5;
    public const int ORDER_LEADER = 0;

    // Unit master: eight active skill slots, the last one the EX skill.
    public const int UNITDATASET_ACTIVE = 8;
    public const int POS_UNITDATASET_ACTIVE_EX = 7;
    public const int UNITDATASET_ABILITY = 4;
    public const int MIN_UNITDATASET_TACTICS_LEVEL = 1;
    public const int VAL_UNITDATASET_MOTHER_KEY01 = 100;

    public const int ACTIVESKILLDATASET_EFFECT = 5;
    public const int ACTIVESKILLDATA_RECASTADDRATE = 2;

    public const string STR_SKILLSB001 = "SB001";
    public const string STR_SKILLSB002 = "SB002";
    public const string STR_SKILLSB003 = "SB003";
    public const string STR_SKILLSC001 = "SC001";
    public const string STR_SKILLSC002 = "SC002";
    public const string STR_SKILLSC003 = "SC003";
    public const string STR_SKILLSC004 = "SC004";
    public const string STR_SKILLSC005 = "SC005";
    public const string STR_SKILLSC006 = "SC006";
    public const string STR_SKILLSC007 = "SC007";
    public const string STR_SKILLSC008 = "SC008";
    public const string STR_SKILLSC009 = "SC009";
    public const string STR_SKILLSC010 = "SC010";
    public const string STR_SKILLSC011 = "SC011";
    public const string STR_SKILLSC012 = "SC012";
    public const string STR_SKILLSC013 = "SC013";
    public const string STR_SKILLSC014 = "SC014";
    public const string STR_SKILLSC015 = "SC015";
    public const string STR_SKILLSC016 = "SC016";
    public const string STR_SKILLSC017 = "SC017";
    public const string STR_SKILLSC018 = "SC018";
    public const string STR_SKILLSC019 = "SC019";
    public const string STR_SKILLSC020 = "SC020";
    public const string STR_SKILLSC021 = "SC021";
    public const string STR_SKILLSC022 = "SC022";
    public const string STR_SKILLSC023 = "SC023";
    public const string STR_SKILLSC024 = "SC024";
    public const string STR_SKILLSC025 = "SC025";
    public const string STR_SKILLSC026 = "SC026";
    public const string STR_SKILLSC027 = "SC027";
    public const string STR_SKILLSC028 = "SC028";
    public const string STR_SKILLSC030 = "SC030";
    public const string STR_SKILLSC031 = "SC031";
    public const string STR_SKILLSC032 = "SC032";
    public const string STR_SKILLSC033 = "SC033";
    public const string STR_SKILLSC034 = "SC034";
    public const string STR_SKILLSC035 = "SC035";
    public const string STR_SKILLSC036 = "SC036";
    public const string STR_SKILLSC037 = "SC037";
    public const string STR_SKILLSC038 = "SC038";
    public const string STR_SKILLSC039 = "SC039";
    public const string STR_SKILLSC040 = "SC040";
    public const string STR_SKILLSC041 = "SC041";
    public const string STR_SKILLSC042 = "SC042";
    public const string STR_SKILLSC043 = "SC043";
    public const string STR_SKILLSC044 = "SC044";
    public const string STR_SKILLSC045 = "SC045";
    public const string STR_SKILLSC046 = "SC046";
    public const string STR_SKILLSC047 = "SC047";
    public const string STR_SKILLSC048 = "SC048";
    public const string STR_SKILLSC049 = "SC049";
    public const string STR_SKILLSC050 = "SC050";
    public const string STR_SKILLSC051 = "SC051";
    public const string STR_SKILLSC052 = "SC052";
    public const string STR_SKILLSC053 = "SC053";
    public const string STR_SKILLSC054 = "SC054";
    public const string STR_SKILLSC055 = "SC055";
    public const string STR_SKILLSC056 = "SC056";
    public const string STR_SKILLSC057 = "SC057";
    public const string STR_SKILLSC058 = "SC058";
    public const string STR_SKILLSC059 = "SC059";
    public const string STR_SKILLSC060 = "SC060";
    public const string STR_SKILLSC061 = "SC061";
    public const string STR_SKILLSE001 = "SE001";
    public const string STR_SKILLSE003 = "SE003";
    public const string STR_SKILLSE010 = "SE010";
    public const string STR_SKILLSE011 = "SE011";
    public const string STR_SKILLSE012 = "SE012";
    public const string STR_SKILLSE013 = "SE013";
    public const string STR_SKILLSE014 = "SE014";
    public const string STR_SKILLSE015 = "SE015";
    public const string STR_SKILLSE016 = "SE016";
    public const string STR_SKILLSE017 = "SE017";
    public const string STR_SKILLSE020 = "SE020";
    public const string STR_SKILLSE034 = "SE034";

    // Attribute names by attribute number; 6 is the "+" attribute used when a skill has none.
    public static List<string> STR_ATTRIBUTE = new List<string> { "火", "水", "風", "土", "光", "闇", "＋" };

    // Negation panel texts by RUNNegateSkill value (1 cover, 2 invincible, 3 repel).
    public static List<string> STR_BATTLECALCF_NEGATE = new List<string> { "", "防護", "無敵", "弾き" };

    // Skills of which a target keeps only the latest one applied.
    public static List<string> STR_SKILLLEGION = new List<string> { STR_SKILLSC034, STR_SKILLSC035 };

    // Unit master types: [0] character, [1] crest, [2] equipment, [3] enemy.
    public static List<string> STR_UNITDATASET_TYPE = new List<string> { "キャラクター", "軍師", "配下", "エネミー" };

    // Sound bundles mounted for a battle.
    public static List<string> STR_BATTLE_SOUNDS = new List<string> { "battlese" };

    // AI values that pick their active skill at random.
    public static List<int> LIST_UNITDATASET_AI_RANDOM = new List<int> { 3, 4, 5 };

    public enum ATTRIBUTE
    {
        AT0,
        AT1,
        AT2,
        AT3,
        AT4,
        AT5,
    }

    public enum ENUM_SETPOWVAL
    {
        代入,
        加算,
    }

    public enum ENUM_SKILLTYPE
    {
        Invalid,
        Buff,
        Debuff,
    }

    public enum ENUM_ACTIVESKILLTYPE
    {
        Attack,
        Recovery,
        Support,
        None,
    }

    public enum ENUM_ORDERGAUGEKIND
    {
        Player,
        Enemy,
    }

    public static List<T> SetInitialize<T>(int count, T value)
    {
        List<T> list = new List<T>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(value);
        }
        return list;
    }

    /// <summary>
    /// Gives a list of exactly count entries: existing entries are kept, missing ones added as value.
    /// A null list is created.
    /// </summary>
    public static List<T> SetList<T>(List<T> list, int count, T value)
    {
        if (list == null)
        {
            return SetInitialize(count, value);
        }
        if (list.Count > count)
        {
            list.RemoveRange(count, list.Count - count);
        }
        while (list.Count < count)
        {
            list.Add(value);
        }
        return list;
    }

    public static List<T> ListCopy<T>(List<T> list)
    {
        return new List<T>(list);
    }

    /// <summary>
    /// Writes count entries from start: values[i] (the last value repeated, 0 without values),
    /// assigned or added.
    /// </summary>
    public static void SetList2Val(List<int> list, int count, int start, ENUM_SETPOWVAL mode, params int[] values)
    {
        for (int i = 0; i < count; i++)
        {
            int val = (values == null || values.Length == 0) ? 0 : values[i < values.Length ? i : values.Length - 1];
            if (mode == ENUM_SETPOWVAL.代入)
            {
                list[start + i] = val;
            }
            else
            {
                list[start + i] += val;
            }
        }
    }

    /// <summary>
    /// Assigns or adds src into dst entry by entry (as far as both reach) and returns dst.
    /// </summary>
    public static List<int> SetList2List(List<int> dst, List<int> src, ENUM_SETPOWVAL mode)
    {
        for (int i = 0; i < dst.Count && i < src.Count; i++)
        {
            if (mode == ENUM_SETPOWVAL.代入)
            {
                dst[i] = src[i];
            }
            else
            {
                dst[i] += src[i];
            }
        }
        return dst;
    }

    public static int Rand1000()
    {
        return UnityEngine.Random.Range(0, RATE1000);
    }

    public static int Rand100()
    {
        return UnityEngine.Random.Range(0, 100);
    }

    /// <summary>
    /// Index of the largest value (the first one on ties with max true), or of the smallest with max
    /// false; NONINDEX for an empty list.
    /// </summary>
    public static int GetListIndex(List<int> values, bool max)
    {
        int index = NONINDEX;
        for (int i = 0; i < values.Count; i++)
        {
            if (index == NONINDEX || (max ? values[i] > values[index] : values[i] < values[index]))
            {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// The shown amount of a skill: power (value when power is 0), divided by the skill
    /// information's divide (per-mille values with 10 show as percent).
    /// </summary>
    public static int GetDispVal(string id, int power, int value)
    {
        int val = power != 0 ? power : value;
        DataSet.SkillInformationDataSet info = DataSet.LDSkillInformationDataSet.Instance.Find(a => a.id == id);
        return (info != null && info.divide > 1) ? val / info.divide : val;
    }
}
