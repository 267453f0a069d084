/*
 * Names the fixed slot positions of the battle work lists as nested enums, so the code indexes
 * those lists by name rather than by bare numbers.
 */
namespace DataSetDefine
{
    /// <summary>Slot layouts of the battle rules' work lists.</summary>
    public static class BattleParam
    {
        public enum AddPowerType
        {
            UP = 0,
            HIGH_UP = 1,
            DOWN = 2,
            HIGH_DOWN = 3,
            /// <summary>
            /// MAX equals the number of power types above, so it can size a list with one slot per
            /// type.
            /// </summary>
            MAX = 4,
        }

        public enum DamageCutType
        {
            NORMAL = 0,
            SKILL = 1,
            REGULATION = 2,
            PARTY = 3,
        }

        public enum RetDefDamage
        {
            DAMAGE = 0,
            RECOVERY_HP = 1,
            MAX = 4,
        }

        public enum RetAddRecoveryValue
        {
            HP = 0,
            SP = 1,
        }
    }
}
