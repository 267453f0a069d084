using System.Collections.Generic;

/// <summary>Constants of the battle rules (per-mille rates, clamps, system skills).</summary>
public static class ExtraConstants
{
    public class IdValue
    {
        public string id;
        public int val;
    }

    // Coefficients added to 1000 (per mille); 0 leaves a rate neutral.
    public const int VAL_INITIATIVE_RATE_COEFF = 0;
    public const int VAL_INITIATIVE_RATE_COEFF_PARTY = 0;
    public const int VAL_HIT_RATE_COEFF_ATK = 0;
    public const int VAL_HIT_RATE_COEFF_DEF = 0;
    public const int VAL_HIT_RATE_COEFF_SPECIAL = 0;
    public const int VAL_CRITICAL_RATE_COEFF_ATK = 0;
    public const int VAL_CRITICAL_RATE_COEFF_DEF = 0;
    public const int VAL_CRITICAL_RATE_COEFF_SPECIAL = 0;
    public const int VAL_BLOCK_RATE_COEFF_ATK = 0;
    public const int VAL_BLOCK_RATE_COEFF_DEF = 0;
    public const int VAL_BLOCK_RATE_COEFF_SPECIAL = 0;
    public const int VAL_BLOCK_RATE_COEFF_SPECIAL_PARTY = 0;
    public const int VAL_RESIST_RATE_COEFF_ATK = 0;
    public const int VAL_RESIST_RATE_COEFF_DEF = 0;
    public const int VAL_RESIST_RATE_COEFF_SPECIAL = 0;
    public const int VAL_RESIST_RATE_COEFF_SPECIAL_PARTY = 0;
    public const int VAL_DAMAGE_RATE_COEFF_ATK = 0;
    public const int VAL_DAMAGE_RATE_COEFF_DEF = 0;
    public const int VAL_DAMAGE_RATE_COEFF_SPECIAL = 0;
    public const int VAL_DAMAGE_RATE_COEFF_SPECIAL_PARTY = 0;
    public const int VAL_RECOVERY_RATE_COEFF_ATK = 0;
    public const int VAL_RECOVERY_RATE_COEFF_DEF = 0;
    public const int VAL_RECOVERY_RATE_COEFF_SPECIAL = 0;
    public const int VAL_RECOVERY_RATE_COEFF_SPECIAL_PARTY = 0;
    public const int VAL_ANTIREGISTRY_RATE_COEFF_ATK = 0;
    public const int VAL_ANTIREGISTRY_RATE_COEFF_DEF = 0;
    public const int VAL_ANTIREGISTRY_RATE_COEFF_SPECIAL = 0;
    public const int VAL_ANTIREGISTRY_RATE_COEFF_SPECIAL_PARTY = 0;

    // Clamps of the four (five) correction slots.
    public const int MAX_CORRECTION_ABILITY_TOTAL = 500;
    public const int MIN_CORRECTION_ABILITY_TOTAL = -500;
    public const int MAX_CORRECTION_BUFF_TOTAL = 500;
    public const int MIN_CORRECTION_BUFF_TOTAL = -500;
    public const int MAX_CORRECTION_DEBUFF_TOTAL = 500;
    public const int MIN_CORRECTION_DEBUFF_TOTAL = -500;
    public const int MAX_CORRECTION_PARTY_TOTAL = 500;
    public const int MIN_CORRECTION_PARTY_TOTAL = -500;
    public const int MAX_CORRECTION_CONDITION = 500;
    public const int MIN_CORRECTION_CONDITION = -500;
    public const int MAX_CORRECTION_ABILITY_TOTAL_INITIATIVE = 500;
    public const int MIN_CORRECTION_ABILITY_TOTAL_INITIATIVE = -500;
    public const int MAX_CORRECTION_BUFF_TOTAL_INITIATIVE = 500;
    public const int MIN_CORRECTION_BUFF_TOTAL_INITIATIVE = -500;
    public const int MAX_CORRECTION_DEBUFF_TOTAL_INITIATIVE = 500;
    public const int MIN_CORRECTION_DEBUFF_TOTAL_INITIATIVE = -500;
    public const int MAX_CORRECTION_PARTY_TOTAL_INITIATIVE = 500;
    public const int MIN_CORRECTION_PARTY_TOTAL_INITIATIVE = -500;

    public const int MAX_INITIATIVE_VALUE = 9999;
    public const int MIN_INITIATIVE_VALUE = 1;
    public const int MAX_HIT_VALUE = 1000;
    public const int MIN_HIT_VALUE = 50;

    public const int VAL_CRITICAL_BASE = 50;
    public const int MAX_CRITICAL_TOTAL = 500;
    public const int MIN_CRITICAL_TOTAL = 0;
    public const int MAX_CRITICAL_DEADLY = 300;
    public const int MIN_CRITICAL_DEADLY = 0;

    public const int VAL_BLOCK_BASE = 50;
    public const int MAX_BLOCK_TOTAL = 500;
    public const int MIN_BLOCK_TOTAL = 0;

    public const int VAL_RESIST_BASE = 50;
    public const int MAX_RESIST_DIFF = 500;
    public const int MIN_RESIST_DIFF = 0;
    public const int MAX_RESIST_TOTAL = 500;
    public const int MIN_RESIST_TOTAL = 0;

    // Fractions taken off the damage multiplier by a block or a resist.
    public const double DOUBLE_DAMAGE_BLOCK = 0.5;
    public const double DOUBLE_DAMAGE_RESIST = 0.25;

    public const int VAL_DAMAGE_CRITICAL_RATE_BASE = 500;
    public const int MAX_DAMAGE_CRITICAL_RATE = 2000;
    public const int MIN_DAMAGE_CRITICAL_RATE = 0;
    public const int MAX_STATUS_CORRE = 3000;
    public const int MIN_STATUS_CORRE = 10;
    public const int MAX_ATTRIBUTE_COMP = 2000;
    public const int MIN_ATTRIBUTE_COMP = 100;
    public const int MAX_ATTRIBUTE_REDUCTION = 1000;
    public const int MIN_ATTRIBUTE_REDUCTION = 0;
    public const int MAX_DAMAGE = 99999;
    public const int MIN_DAMAGE = 0;
    public const int MAX_RECOVERY_TOTAL = 99999;
    public const int MIN_RECOVERY_TOTAL = 0;

    public const int VAL_RELEASE_RATE_SC = 250;
    /// <summary>Turns an ailment from an active skill lasts.</summary>
    public const int VAL_SKILL_TURN = 3;
    public const int RATE_ASSAULTCHAIN_ADD = 50;

    /// <summary>Escape chance per mille: enemy level not above, above, above double the player's.</summary>
    public static List<int> ESCAPE_VALUE = new List<int>() { 800, 500, 200 };

    /// <summary>Weights per legion for picking a random enemy target at short and long range.</summary>
    public static List<int> TARGET_NEAR = new List<int>() { 30, 25, 20, 15, 10 };
    public static List<int> TARGET_FAR = new List<int>() { 10, 15, 20, 25, 30 };

    /// <summary>SC skills that SE034 (skill erase) never removes.</summary>
    public static string[] UNDEL_SKILL_SC = new string[] { "SC001", "SC002", "SC019", "SC020", "SC021", "SC023", "SC024", "SC028", "SC062" };

    /// <summary>Key items a dropped companion depends on: id of the item, val its mother key.</summary>
    public static List<IdValue> dropKeyItem = new List<IdValue>();

    // Active skills the rules use for damage outside an action (their power is overridden): the
    // normal attack every unit owns.
    public const string SKILL_COUNTER_DAMAGE = "A0001";
    public const string SKILL_SUICIDE_DAMAGE = "A0001";
    public const string SKILL_PRE_DAMAGE = "A0001";
    public const string SKILL_POST_DAMAGE = "A0001";
}
