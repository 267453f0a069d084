/*
 * Holds one side's battle scratch state: a table of two-slot modifier lists keyed by skill id,
 * per-calculation value lists, round-end damage pairs and reward tallies, plus the nested types
 * that describe one action. The constructor builds every modifier list up front, so the Calc
 * getters and GetCalc only read the table, and the Clear methods zero those lists in place by id
 * prefix or by a fixed id set. A BTLCommand is made per action: SetDefData fills each effect
 * slot's targets, SetEffectProcIndex fixes the slot order, and BTLSetEffect turns one slot into a
 * skill object. BTLDefData records per-target, per-hit results that negation state can cancel.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataSet
{
    /// <summary>
    /// Battle scratch area of a unit, a division (its lead unit's) or a party: the modifier lists
    /// the skills fill (CalcXXnnn, [0] power, [1] second value), the values one calculation
    /// gathers, and the command of the current action.
    /// </summary>
    public class BattleSkillWork
    {
        /// <summary>
        /// Every id listed here gets a two-entry list in the constructor; a Calc getter whose id is
        /// absent would throw KeyNotFoundException, and the prefix clears only reach ids present
        /// here, so a new modifier needs both an entry here and a getter.
        /// </summary>
        private static readonly string[] CALC_ID = new string[]
        {
            "AB001", "AB002", "AB003", "AB004", "AB007", "AB008", "AC001", "AC003", "AC004", "AC005",
            "AC006", "AC008", "AC009", "AC010", "AC011", "AC012", "AC013", "AC014", "AC015", "AC016",
            "AC017", "AC018", "AC019", "AC020", "AC021", "AC022", "AC023", "AC024", "AC025", "AC027",
            "AC029", "AC030", "AC031", "AC032", "AC033", "AC034", "AC035", "AC036", "AC037", "AC038",
            "AC039", "AC040", "AC041", "AC042", "AC043", "AC044", "AC045", "AC046", "AC047", "AC048",
            "AC050", "AG001", "AG002", "AG003", "SA002", "SA004", "SA005", "SA006", "SA008", "SA009",
            "SA010", "SA011", "SA012", "SA014", "SA015", "SA016", "SA017", "SA018", "SA019", "SA021",
            "SA022", "SA023", "SA024", "SB001", "SB002", "SB003", "SC001", "SC002", "SC003", "SC004",
            "SC005", "SC007", "SC008", "SC009", "SC010", "SC011", "SC012", "SC013", "SC014", "SC015",
            "SC016", "SC017", "SC018", "SC019", "SC022", "SC023", "SC024", "SC030", "SC042", "SC043",
            "SC044", "SC045", "SC046", "SC047", "SC048", "SC049", "SC050", "SC051", "SC052", "SC053",
            "SC054", "SC055", "SC056", "SC057", "SC058", "SC059", "SC060", "SC061", "SE001", "SE003",
            "SE018", "SE019", "SE023", "SE024", "SE025", "SE026", "SE027", "SE028", "SE029", "SE030",
            "SE031", "SE032", "SE033"
        };

        // Abilities applied again at battle start and after a death (timing 戦闘開始直後).
        private const string BATTLE_INIT_PREFIX = "AC";

        // Lists that the turn-end skills fill again every turn.
        private static readonly string[] TURN_END_ID = new string[] { "SC003", "SC004", "SE001", "SE003", "SE027", "AC050" };

        /// <summary>
        /// The lists live as long as the object: every clear writes zeros into the existing lists
        /// and never swaps them, so a list reference taken from a getter keeps tracking the stored
        /// values.
        /// </summary>
        private Dictionary<string, List<int>> calc = new Dictionary<string, List<int>>();

        /// <summary>
        /// Each getter returns the stored list itself, so callers record a modifier by writing [0]
        /// and [1] directly, and the change is seen by every later reader of the same id.
        /// </summary>
        public List<int> CalcAB001 { get { return calc["AB001"]; } }
        public List<int> CalcAB002 { get { return calc["AB002"]; } }
        public List<int> CalcAB003 { get { return calc["AB003"]; } }
        public List<int> CalcAB004 { get { return calc["AB004"]; } }
        public List<int> CalcAB007 { get { return calc["AB007"]; } }
        public List<int> CalcAB008 { get { return calc["AB008"]; } }
        public List<int> CalcAC001 { get { return calc["AC001"]; } }
        public List<int> CalcAC003 { get { return calc["AC003"]; } }
        public List<int> CalcAC004 { get { return calc["AC004"]; } }
        public List<int> CalcAC005 { get { return calc["AC005"]; } }
        public List<int> CalcAC006 { get { return calc["AC006"]; } }
        public List<int> CalcAC008 { get { return calc["AC008"]; } }
        public List<int> CalcAC009 { get { return calc["AC009"]; } }
        public List<int> CalcAC010 { get { return calc["AC010"]; } }
        public List<int> CalcAC011 { get { return calc["AC011"]; } }
        public List<int> CalcAC012 { get { return calc["AC012"]; } }
        public List<int> CalcAC013 { get { return calc["AC013"]; } }
        public List<int> CalcAC014 { get { return calc["AC014"]; } }
        public List<int> CalcAC015 { get { return calc["AC015"]; } }
        public List<int> CalcAC016 { get { return calc["AC016"]; } }
        public List<int> CalcAC017 { get { return calc["AC017"]; } }
        public List<int> CalcAC018 { get { return calc["AC018"]; } }
        public List<int> CalcAC019 { get { return calc["AC019"]; } }
        public List<int> CalcAC020 { get { return calc["AC020"]; } }
        public List<int> CalcAC021 { get { return calc["AC021"]; } }
        public List<int> CalcAC022 { get { return calc["AC022"]; } }
        public List<int> CalcAC023 { get { return calc["AC023"]; } }
        public List<int> CalcAC024 { get { return calc["AC024"]; } }
        public List<int> CalcAC025 { get { return calc["AC025"]; } }
        public List<int> CalcAC027 { get { return calc["AC027"]; } }
        public List<int> CalcAC029 { get { return calc["AC029"]; } }
        public List<int> CalcAC030 { get { return calc["AC030"]; } }
        public List<int> CalcAC031 { get { return calc["AC031"]; } }
        public List<int> CalcAC032 { get { return calc["AC032"]; } }
        public List<int> CalcAC033 { get { return calc["AC033"]; } }
        public List<int> CalcAC034 { get { return calc["AC034"]; } }
        public List<int> CalcAC035 { get { return calc["AC035"]; } }
        public List<int> CalcAC036 { get { return calc["AC036"]; } }
        public List<int> CalcAC037 { get { return calc["AC037"]; } }
        public List<int> CalcAC038 { get { return calc["AC038"]; } }
        public List<int> CalcAC039 { get { return calc["AC039"]; } }
        public List<int> CalcAC040 { get { return calc["AC040"]; } }
        public List<int> CalcAC041 { get { return calc["AC041"]; } }
        public List<int> CalcAC042 { get { return calc["AC042"]; } }
        public List<int> CalcAC043 { get { return calc["AC043"]; } }
        public List<int> CalcAC044 { get { return calc["AC044"]; } }
        public List<int> CalcAC045 { get { return calc["AC045"]; } }
        public List<int> CalcAC046 { get { return calc["AC046"]; } }
        public List<int> CalcAC047 { get { return calc["AC047"]; } }
        public List<int> CalcAC048 { get { return calc["AC048"]; } }
        public List<int> CalcAC050 { get { return calc["AC050"]; } }
        public List<int> CalcAG001 { get { return calc["AG001"]; } }
        public List<int> CalcAG002 { get { return calc["AG002"]; } }
        public List<int> CalcAG003 { get { return calc["AG003"]; } }
        public List<int> CalcSA002 { get { return calc["SA002"]; } }
        public List<int> CalcSA004 { get { return calc["SA004"]; } }
        public List<int> CalcSA005 { get { return calc["SA005"]; } }
        public List<int> CalcSA006 { get { return calc["SA006"]; } }
        public List<int> CalcSA008 { get { return calc["SA008"]; } }
        public List<int> CalcSA009 { get { return calc["SA009"]; } }
        public List<int> CalcSA010 { get { return calc["SA010"]; } }
        public List<int> CalcSA011 { get { return calc["SA011"]; } }
        public List<int> CalcSA012 { get { return calc["SA012"]; } }
        public List<int> CalcSA014 { get { return calc["SA014"]; } }
        public List<int> CalcSA015 { get { return calc["SA015"]; } }
        public List<int> CalcSA016 { get { return calc["SA016"]; } }
        public List<int> CalcSA017 { get { return calc["SA017"]; } }
        public List<int> CalcSA018 { get { return calc["SA018"]; } }
        public List<int> CalcSA019 { get { return calc["SA019"]; } }
        public List<int> CalcSA021 { get { return calc["SA021"]; } }
        public List<int> CalcSA022 { get { return calc["SA022"]; } }
        public List<int> CalcSA023 { get { return calc["SA023"]; } }
        public List<int> CalcSA024 { get { return calc["SA024"]; } }
        public List<int> CalcSB001 { get { return calc["SB001"]; } }
        public List<int> CalcSB002 { get { return calc["SB002"]; } }
        public List<int> CalcSB003 { get { return calc["SB003"]; } }
        public List<int> CalcSC001 { get { return calc["SC001"]; } }
        public List<int> CalcSC002 { get { return calc["SC002"]; } }
        public List<int> CalcSC003 { get { return calc["SC003"]; } }
        public List<int> CalcSC004 { get { return calc["SC004"]; } }
        public List<int> CalcSC005 { get { return calc["SC005"]; } }
        public List<int> CalcSC007 { get { return calc["SC007"]; } }
        public List<int> CalcSC008 { get { return calc["SC008"]; } }
        public List<int> CalcSC009 { get { return calc["SC009"]; } }
        public List<int> CalcSC010 { get { return calc["SC010"]; } }
        public List<int> CalcSC011 { get { return calc["SC011"]; } }
        public List<int> CalcSC012 { get { return calc["SC012"]; } }
        public List<int> CalcSC013 { get { return calc["SC013"]; } }
        public List<int> CalcSC014 { get { return calc["SC014"]; } }
        public List<int> CalcSC015 { get { return calc["SC015"]; } }
        public List<int> CalcSC016 { get { return calc["SC016"]; } }
        public List<int> CalcSC017 { get { return calc["SC017"]; } }
        public List<int> CalcSC018 { get { return calc["SC018"]; } }
        public List<int> CalcSC019 { get { return calc["SC019"]; } }
        public List<int> CalcSC022 { get { return calc["SC022"]; } }
        public List<int> CalcSC023 { get { return calc["SC023"]; } }
        public List<int> CalcSC024 { get { return calc["SC024"]; } }
        public List<int> CalcSC030 { get { return calc["SC030"]; } }
        public List<int> CalcSC042 { get { return calc["SC042"]; } }
        public List<int> CalcSC043 { get { return calc["SC043"]; } }
        public List<int> CalcSC044 { get { return calc["SC044"]; } }
        public List<int> CalcSC045 { get { return calc["SC045"]; } }
        public List<int> CalcSC046 { get { return calc["SC046"]; } }
        public List<int> CalcSC047 { get { return calc["SC047"]; } }
        public List<int> CalcSC048 { get { return calc["SC048"]; } }
        public List<int> CalcSC049 { get { return calc["SC049"]; } }
        public List<int> CalcSC050 { get { return calc["SC050"]; } }
        public List<int> CalcSC051 { get { return calc["SC051"]; } }
        public List<int> CalcSC052 { get { return calc["SC052"]; } }
        public List<int> CalcSC053 { get { return calc["SC053"]; } }
        public List<int> CalcSC054 { get { return calc["SC054"]; } }
        public List<int> CalcSC055 { get { return calc["SC055"]; } }
        public List<int> CalcSC056 { get { return calc["SC056"]; } }
        public List<int> CalcSC057 { get { return calc["SC057"]; } }
        public List<int> CalcSC058 { get { return calc["SC058"]; } }
        public List<int> CalcSC059 { get { return calc["SC059"]; } }
        public List<int> CalcSC060 { get { return calc["SC060"]; } }
        public List<int> CalcSC061 { get { return calc["SC061"]; } }
        public List<int> CalcSE001 { get { return calc["SE001"]; } }
        public List<int> CalcSE003 { get { return calc["SE003"]; } }
        public List<int> CalcSE018 { get { return calc["SE018"]; } }
        public List<int> CalcSE019 { get { return calc["SE019"]; } }
        public List<int> CalcSE023 { get { return calc["SE023"]; } }
        public List<int> CalcSE024 { get { return calc["SE024"]; } }
        public List<int> CalcSE025 { get { return calc["SE025"]; } }
        public List<int> CalcSE026 { get { return calc["SE026"]; } }
        public List<int> CalcSE027 { get { return calc["SE027"]; } }
        public List<int> CalcSE028 { get { return calc["SE028"]; } }
        public List<int> CalcSE029 { get { return calc["SE029"]; } }
        public List<int> CalcSE030 { get { return calc["SE030"]; } }
        public List<int> CalcSE031 { get { return calc["SE031"]; } }
        public List<int> CalcSE032 { get { return calc["SE032"]; } }
        public List<int> CalcSE033 { get { return calc["SE033"]; } }

        /// <summary>
        /// Running sums kept beside the SC023 and SC024 lists; only ClearSC and ClearWorkAll reset
        /// them, and ClearSelect on either id leaves them as they are.
        /// </summary>
        public int CalcSC023PowerTotal;
        public int CalcSC024PowerTotal;

        /// <summary>
        /// Unlike the modifier lists, each val list is replaced by a new zeroed list when its Clear
        /// method runs, so code that kept the old reference still sees the old numbers and must
        /// re-read the field after clearing; the hit, hide, deadly and critical lists hold five
        /// entries, the others four.
        /// </summary>
        public List<int> valAtkHit;
        public List<int> valDefHit;
        public List<int> valDefHide;
        public List<int> valAtkInitiative;
        public List<int> valAtkDeadly;
        public List<int> valAtkCritical;
        public List<int> valDefCritical;
        public List<int> valDefBlock;
        public List<int> valAtkDamage;
        public List<int> valDefDamage;
        public List<int> valAtkDamCut;
        public List<int> valDefDamCut;
        public List<int> valAtkAccuracy;
        public List<int> valDefAccuracy;

        /// <summary>0 physical without attribute, 1 physical with attribute, 2 spell.</summary>
        public int atkType;
        public int resistVal;
        public int resSub;
        public int valDark;
        public int valDeadly;
        public int valGap;
        /// <summary>0 none, 1 death sentence due (告死), 2 instant death (即死).</summary>
        public int switchSE010011;
        /// <summary>
        /// flgSC026 is reset by ClearBattlePostAnther, ClearWorkFlg and ClearWorkAll, while
        /// flgDelSkill is reset only by the last two.
        /// </summary>
        public bool flgSC026;
        public bool flgDelSkill;

        /// <summary>
        /// No Clear method touches these reward fields or the attribute lists below, so they keep
        /// accumulating until the object is replaced.
        /// </summary>
        public int addExpBase;
        public int addGoldBase;
        public int addGold;
        public List<int> addExp = new List<int>();
        public List<int> addResource = DataSetDef.SetInitialize<int>(2, 0);
        public List<int> addResourceBase = DataSetDef.SetInitialize<int>(2, 0);
        /// <summary>
        /// One slot per entry of DataSetDef.STR_ATTRIBUTE, so index i names the same attribute here
        /// as in that table and in AttributeDamageList.
        /// </summary>
        public List<int> attribute1 = DataSetDef.SetInitialize<int>(DataSetDef.STR_ATTRIBUTE.Count, 0);
        public List<int> attribute2 = DataSetDef.SetInitialize<int>(DataSetDef.STR_ATTRIBUTE.Count, 0);

        // [0] HP, [1] MP of the round-end steps.
        public List<int> preDamage = DataSetDef.SetInitialize<int>(2, 0);
        /// <summary>
        /// Same [0] HP, [1] MP layout: ClearBattlePost1 zeroes postDamage1, ClearBattlePost2 zeroes
        /// postDamage2 and postRecovery2 together, and ClearWorkAll zeroes all four pairs.
        /// </summary>
        public List<int> postDamage1 = DataSetDef.SetInitialize<int>(2, 0);
        public List<int> postDamage2 = DataSetDef.SetInitialize<int>(2, 0);
        public List<int> postRecovery2 = DataSetDef.SetInitialize<int>(2, 0);

        /// <summary>
        /// None of the Clear methods reset these three coefficient sets.
        /// </summary>
        public AbilityBase statusCoeff = new AbilityBase();
        public AbilityBase statusCoeffAC = new AbilityBase();
        public AbilityBase statusRate = new AbilityBase();

        /// <summary>
        /// Every Clear method, ClearWorkAll included, leaves this reference alone; it changes only
        /// when a caller assigns another BTLCommand.
        /// </summary>
        public BTLCommand com;

        /// <summary>
        /// Fills the table first so the getters work as soon as construction returns, then
        /// allocates each val list through its own Clear method, so a new object and a cleared one
        /// get the same list sizes.
        /// </summary>
        public BattleSkillWork()
        {
            foreach (string id in CALC_ID)
            {
                calc.Add(id, DataSetDef.SetInitialize<int>(2, 0));
            }
            ClearValAtkHit();
            ClearValDefHit();
            ClearValDefHide();
            ClearValAtkInitiative();
            ClearValAtkDeadly();
            ClearValAtkCritical();
            ClearValDefCritical();
            ClearValDefBlock();
            ClearValAtkDamage();
            ClearValDefDamage();
            ClearValAtkDamCut();
            ClearValDefDamCut();
            ClearValAtkAccuracy();
            ClearValDefAccuracy();
        }

        /// <summary>The modifier list of a skill id, or null when the rules read none for it.</summary>
        public List<int> GetCalc(string id)
        {
            List<int> ret;
            // The null test is needed because Dictionary.TryGetValue throws ArgumentNullException
            // on a null key; an id the table lacks, such as SC029, yields null instead of an
            // exception.
            return id != null && calc.TryGetValue(id, out ret) ? ret : null;
        }

        /// <summary>
        /// Allocating a new list, rather than zeroing, is what drops earlier results; for example
        /// valAtkHit becomes [0, 0, 0, 0, 0] whatever it held.
        /// </summary>
        public void ClearValAtkHit() { valAtkHit = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValDefHit() { valDefHit = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValDefHide() { valDefHide = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValAtkInitiative() { valAtkInitiative = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValAtkDeadly() { valAtkDeadly = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValAtkCritical() { valAtkCritical = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValDefCritical() { valDefCritical = DataSetDef.SetInitialize<int>(5, 0); }
        public void ClearValDefBlock() { valDefBlock = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValAtkDamage() { valAtkDamage = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValDefDamage() { valDefDamage = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValAtkDamCut() { valAtkDamCut = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValDefDamCut() { valDefDamCut = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValAtkAccuracy() { valAtkAccuracy = DataSetDef.SetInitialize<int>(4, 0); }
        public void ClearValDefAccuracy() { valDefAccuracy = DataSetDef.SetInitialize<int>(4, 0); }

        /// <summary>Zeroes the modifier list of one skill id before its skills run again.</summary>
        public void ClearSelect(string skillId)
        {
            // Going through GetCalc means an unknown or null id is ignored, so callers may pass
            // any skill id without checking it first.
            List<int> l = GetCalc(skillId);
            if (l != null) { ZeroList(l); }
        }

        /// <summary>
        /// Zeroes every list whose id starts with AC; AB and AG lists share the leading A but stay
        /// untouched because the whole two-letter prefix must match.
        /// </summary>
        public void ClearBattleInit() { ClearPrefix(BATTLE_INIT_PREFIX); }
        public void ClearSA() { ClearPrefix("SA"); }
        public void ClearSB() { ClearPrefix("SB"); }
        /// <summary>
        /// Also resets the two power totals, which zeroing the SC023 or SC024 list alone would
        /// leave behind.
        /// </summary>
        public void ClearSC() { ClearPrefix("SC"); CalcSC023PowerTotal = 0; CalcSC024PowerTotal = 0; }
        public void ClearSE() { ClearPrefix("SE"); }
        public void ClearSF() { ClearPrefix("SF"); }

        public void ClearBattlePre() { ZeroList(preDamage); }
        public void ClearBattlePost1() { ZeroList(postDamage1); }
        public void ClearBattlePost2() { ZeroList(postDamage2); ZeroList(postRecovery2); }
        /// <summary>The shield flag of the turn is dropped with the round-end values.</summary>
        public void ClearBattlePostAnther() { flgSC026 = false; }

        /// <summary>
        /// Each id goes through ClearSelect, so only these lists are zeroed, in place, and every
        /// other id keeps its value.
        /// </summary>
        public void ClearBattleTurnEnd()
        {
            foreach (string id in TURN_END_ID) { ClearSelect(id); }
        }

        /// <summary>
        /// Also resets the death switch to 0, unlike ClearWorkAll, which leaves switchSE010011 as
        /// it is.
        /// </summary>
        public void ClearWorkFlg()
        {
            flgSC026 = false;
            flgDelSkill = false;
            switchSE010011 = 0;
        }

        /// <summary>
        /// Wipes what the battle gave a unit (everything but its AB/AG abilities, which the
        /// passive calculation applies only once), keeping the command and the death switch that
        /// BattleExec still reads after a death.
        /// </summary>
        public void ClearWorkAll()
        {
            // Example: AB001 [5, 0] and AC001 [3, 1] become AB001 [5, 0] and AC001 [0, 0]; SA, SB,
            // SC and SE lists are zeroed like AC.
            foreach (KeyValuePair<string, List<int>> kv in calc)
            {
                if (!kv.Key.StartsWith("AB") && !kv.Key.StartsWith("AG")) { ZeroList(kv.Value); }
            }
            CalcSC023PowerTotal = 0;
            CalcSC024PowerTotal = 0;
            // The val lists, reward tallies, attribute lists, status coefficients and com are not
            // touched here.
            atkType = resistVal = resSub = valDark = valDeadly = valGap = 0;
            flgSC026 = false;
            flgDelSkill = false;
            ZeroList(preDamage);
            ZeroList(postDamage1);
            ZeroList(postDamage2);
            ZeroList(postRecovery2);
        }

        /// <summary>
        /// Matches with string.StartsWith on the full prefix, so "AC" catches AC001 but not AB001,
        /// and the lists are zeroed in place.
        /// </summary>
        private void ClearPrefix(string prefix)
        {
            foreach (KeyValuePair<string, List<int>> kv in calc)
            {
                if (kv.Key.StartsWith(prefix)) { ZeroList(kv.Value); }
            }
        }

        /// <summary>
        /// Writes zeros into the existing slots, so the list keeps its count and identity; an empty
        /// list stays empty.
        /// </summary>
        private static void ZeroList(List<int> l)
        {
            for (int i = 0; i < l.Count; i++) { l[i] = 0; }
        }

        /// <summary>One action: the attacker, its skill and, per effect slot, the targets and results.</summary>
        public class BTLCommand
        {
            /// <summary>
            /// atk's dominion decides pdatk, pddef and every friendlyAttack flag that SetDefData
            /// sets.
            /// </summary>
            public DivisionData atk;
            public DivisionData atkdef;
            public DivisionData def;
            /// <summary>Target forced by taunt (SC023) or cover (SC024).</summary>
            public DivisionData def2;
            /// <summary>Random picks kept for the whole command.</summary>
            public List<DivisionData> def3;
            /// <summary>
            /// Both parties are resolved once, in the constructor, and are not recomputed if atk or
            /// def is reassigned later.
            /// </summary>
            public PartyData pdatk;
            public PartyData pddef;
            public ActiveSkillData asd;
            public int asdLevel;
            public int asdAttri = 6;
            /// <summary>0 action, 1 counterattack, 2 unconditional hit.</summary>
            public int attackType;
            /// <summary>The SA/SB skills of the active skill in use.</summary>
            public SkillConfig.SkillDataControl skills = new SkillConfig.SkillDataControl();
            /// <summary>
            /// One entry per effect slot of asd, created empty by the constructor; an entry's
            /// defData stays null until SetDefData runs for that slot.
            /// </summary>
            public List<BTLDefDataList> defDataList = new List<BTLDefDataList>();
            /// <summary>
            /// effectProc is allocated once by SetEffectProcIndex with ACTIVESKILLDATASET_EFFECT
            /// zeros and is never reallocated by it; effectProcIndex is rebuilt on every call.
            /// </summary>
            public List<int> effectProc;
            public List<int> effectProcIndex;

            public bool flgSA001;
            public bool flgSB001003;
            public bool flgSB002;
            public bool flgSC018;
            public List<PartyData> parSA001 = new List<PartyData>();
            public List<DivisionData> divSA001 = new List<DivisionData>();

            public List<int> addGauge = DataSetDef.SetInitialize<int>(3, 0);
            public List<float> atkGaugeScale = new List<float>();
            public List<float> defGaugeScale = new List<float>();
            /// <summary>Hits that landed and the legions they landed on.</summary>
            public int hits;
            public List<int> hitMembers = new List<int>();

            public List<DropItem> drop = new List<DropItem>();
            public List<DropDataSet> dropData = new List<DropDataSet>();
            public List<int> dropFrame = new List<int>();
            public List<int> dropRate = new List<int>();

            /// <summary>
            /// Leaves every reference null, asd included, so SetEffectProcIndex and DebugLogDivPar
            /// need asd, and the party fields need a caller to assign them.
            /// </summary>
            public BTLCommand()
            {
            }

            /// <summary>
            /// Resolves both parties from the save data: pdatk from the attacker, pddef from the
            /// defender or, with no defender, from the side opposite the attacker. Example: an
            /// enemy attacker with partyIndex 2 and def null gives pdatk enemy[2] and pddef the
            /// player party.
            /// </summary>
            public BTLCommand(DivisionData atk, DivisionData atkdef, DivisionData def, ActiveSkillData asd, int asdLevel = 1)
            {
                this.atk = atk;
                this.atkdef = atkdef;
                this.def = def;
                this.asd = asd;
                this.asdLevel = asdLevel;
                pdatk = PartyOf(atk);
                pddef = def != null ? PartyOf(def) : OppositeParty(atk);
                // A null skill leaves defDataList empty; SetDefData grows it later on demand.
                if (asd != null)
                {
                    for (int i = 0; i < asd.datas.effect.Count; i++)
                    {
                        defDataList.Add(new BTLDefDataList());
                    }
                }
            }

            private static PartyData PartyOf(DivisionData dd)
            {
                if (dd == null) { return null; }
                // Player divisions map to the single player party; any other dominion indexes the
                // enemy list by partyIndex, which must be in range.
                return dd.dominion == DOMINION.PLAYER ? UserDataSet.Save.partys.player : UserDataSet.Save.partys.enemy[dd.partyIndex];
            }

            private static PartyData OppositeParty(DivisionData dd)
            {
                if (dd == null) { return null; }
                // For a player division this indexes the enemy list with that division's own
                // partyIndex, so partyIndex 0 gives enemy[0]; any other dominion gives the player
                // party.
                return dd.dominion != DOMINION.PLAYER ? UserDataSet.Save.partys.player : UserDataSet.Save.partys.enemy[dd.partyIndex];
            }

            /// <summary>Sets the targets of one effect slot, one entry per division, then per party, in order.</summary>
            public void SetDefData(int effIndex, List<DivisionData> divs, List<PartyData> parties = null)
            {
                // Pads with empty entries, so a slot can get targets before the slots below it
                // have any.
                while (defDataList.Count <= effIndex) { defDataList.Add(new BTLDefDataList()); }
                // A fresh list replaces the slot's targets, so calling again for the same slot
                // discards the earlier targets and their results rather than appending.
                List<BTLDefData> lst = new List<BTLDefData>();
                if (divs != null)
                {
                    foreach (DivisionData dd in divs)
                    {
                        BTLDefData bd = new BTLDefData();
                        bd.def = dd;
                        // Sharing the attacker's dominion marks friendly fire; a null division or
                        // a null attacker counts as not friendly.
                        bd.friendlyAttack = atk != null && dd != null && dd.dominion == atk.dominion;
                        lst.Add(bd);
                    }
                }
                if (parties != null)
                {
                    foreach (PartyData pd in parties)
                    {
                        BTLDefData bd = new BTLDefData();
                        bd.tarParty = pd;
                        // A party counts as friendly when its having no EnemyPartyData matches the
                        // attacker being on the player side; for example, a player attacker and a
                        // party whose EnemyPartyData is null give true, while an enemy attacker
                        // and that same party give false.
                        bd.friendlyAttack = atk != null && pd != null && (pd.EnemyPartyData == null) == (atk.dominion == DOMINION.PLAYER);
                        lst.Add(bd);
                    }
                }
                defDataList[effIndex].defData = lst;
            }

            /// <summary>
            /// Orders the effect slots for processing: the attacker's own SA modifiers first, then
            /// the SA001 attack, then the other effects in slot order. effectProc marks the slots
            /// already done and survives later calls on the same command.
            /// </summary>
            public void SetEffectProcIndex()
            {
                // Created only when missing, so the marks set by earlier passes on this command
                // are kept.
                if (effectProc == null) { effectProc = DataSetDef.SetInitialize<int>(DataSetDef.ACTIVESKILLDATASET_EFFECT, 0); }
                effectProcIndex = new List<int>();
                // Needs asd set; a command built without a skill throws here.
                List<SkillData> eff = asd.datas.effect;
                for (int i = 0; i < eff.Count; i++)
                {
                    // Example: slots [SB001, SA001, SA005] yield 2 in this pass, 1 in the SA001
                    // pass and 0 in the last, giving [2, 1, 0] before padding; several SA001 slots
                    // would all be added in the next pass.
                    if (eff[i] != null && eff[i].id != null && eff[i].id.StartsWith("SA") && eff[i].id != "SA001") { effectProcIndex.Add(i); }
                }
                for (int i = 0; i < eff.Count; i++)
                {
                    if (eff[i] != null && eff[i].id == "SA001") { effectProcIndex.Add(i); }
                }
                for (int i = 0; i < eff.Count; i++)
                {
                    // Catches every slot the first two passes skipped, null slots included, in
                    // slot order, so each index appears exactly once.
                    if (!effectProcIndex.Contains(i)) { effectProcIndex.Add(i); }
                }
                // Pads with NONINDEX up to the fixed slot count; with more effects than that,
                // nothing is padded and the list is simply longer.
                while (effectProcIndex.Count < DataSetDef.ACTIVESKILLDATASET_EFFECT) { effectProcIndex.Add(DataSetDef.NONINDEX); }
            }

            public void DebugLogDivPar(int effIndex)
            {
                // Reads the slot's defData, so SetDefData must have run for effIndex; party
                // targets print as party plus unique, missing divisions as null.
                List<BTLDefData> lst = defDataList[effIndex].defData;
                UnityEngine.Debug.Log("BTLCommand[" + (atk == null ? "null" : atk.unique) + "] effect " + effIndex + " (" + asd.datas.effect[effIndex].id + ") targets: "
                    + string.Join(", ", lst.Select(a => a.tarParty != null ? "party " + a.tarParty.unique : a.def == null ? "null" : a.def.unique).ToArray()));
            }

            /// <summary>
            /// Creates the skill object of effect slot effIndex on the control target and returns
            /// it; null when the slot creates nothing.
            /// </summary>
            public SkillConfig.SkillBase BTLSetEffect(ActiveSkillData asd, int effIndex, UnitData fromUnit, DivisionData fromDiv, List<UnitData> toUnits, List<DivisionData> toDivs, List<PartyData> toParties, SkillConfig.SkillDataControl target, int level)
            {
                // Reads the asd argument, not the command's own asd field, so the two may differ.
                SkillData sd = asd.datas.effect[effIndex];
                // An empty slot or a missing control target makes no skill object, and nothing is
                // added anywhere.
                if (sd == null || string.IsNullOrEmpty(sd.id) || target == null) { return null; }
                SkillConfig.SkillBase sb;
                // SA001 and SB001 to SB003 get effect types bound to this command and slot, SC029
                // gets a barrier, any other SA id an ability set, and everything else a plain
                // SkillBase.
                switch (sd.id)
                {
                    case "SA001": sb = new SkillConfig.Effect.AttackEffect(this, effIndex); break;
                    case "SB001":
                    case "SB002":
                    case "SB003": sb = new SkillConfig.Effect.RecoveryEffect(this, effIndex); break;
                    case "SC029": sb = new SkillConfig.Effect.BarrierEffect(); break;
                    default: sb = sd.id.StartsWith("SA") ? new SkillConfig.Effect.AbilitySetEffect() : new SkillConfig.SkillBase(); break;
                }
                // Expects at least two entries for the level: [0] becomes power and [1] becomes
                // value.
                List<int> pow = sd.GetPower(level);
                sb.id = sd.id;
                sb.name = sd.name;
                sb.power = pow[0];
                sb.value = pow[1];
                // Only SE ids are marked Abnormal; SA, SB, SC and every other id count as Enhance.
                sb.mode = sd.id.StartsWith("SE") ? SkillConfig.SkillBase.SkillMode.Abnormal : SkillConfig.SkillBase.SkillMode.Enhance;
                sb.hierarchy = SkillConfig.SkillBase.SkillHierarchy.Active0;
                // Buffs and ailments are applied again at every turn start; the round-end ones
                // run only at turn end, and the ability set only in its own action.
                sb.timing = sd.id.StartsWith("SA") || sd.id.StartsWith("SB") ? SkillConfig.SkillBase.SkillTiming.攻撃直後
                    : TURN_END_SKILL.Contains(sd.id) ? SkillConfig.SkillBase.SkillTiming.計算 : SkillConfig.SkillBase.SkillTiming.ターン開始時;
                // SC and SF last as many turns as their accuracy; an ailment's accuracy is its
                // chance to land, so it lasts the standard turns.
                sb.turn = sd.id.StartsWith("SE") ? ExtraConstants.VAL_SKILL_TURN : pow[1];
                // Example: an SC025 slot whose GetPower gives [3, 2] ends with power 3, value 2,
                // turn 2, count 2, useCount 3, timing ターン開始時 and mode Enhance.
                sb.count = sb.turn;
                // Cover, guard, shield and invincibility take as many hits as their power.
                sb.useCount = USE_COUNT_SKILL.Contains(sd.id) ? sb.power : 1;
                // SetTarget runs before the add, so the object is already aimed when it joins the
                // list; each call adds another object rather than replacing an earlier one.
                sb.SetTarget(fromUnit, toUnits, toDivs, toParties);
                target.skills.skill.Add(sb);
                return sb;
            }

            /// <summary>
            /// TURN_END_SKILL decides only the 計算 timing in BTLSetEffect; ClearBattleTurnEnd uses
            /// the outer TURN_END_ID list instead.
            /// </summary>
            private static readonly string[] TURN_END_SKILL = new string[] { "SC003", "SC004", "SC016", "SE001", "SE003", "SE027" };
            /// <summary>
            /// Only for these ids does useCount take the power; every other skill is used once.
            /// </summary>
            private static readonly string[] USE_COUNT_SKILL = new string[] { "SC025", "SC026", "SC027", "SC028" };
        }

        /// <summary>
        /// Holds the targets and drain totals of one effect slot of a command.
        /// </summary>
        public class BTLDefDataList
        {
            /// <summary>
            /// Null until SetDefData runs for the slot; each call replaces it and never appends.
            /// </summary>
            public List<BTLDefData> defData;
            /// <summary>[0] HP the attacker drains, [1] MP it drains.</summary>
            public List<int> recovery = DataSetDef.SetInitialize<int>(2, 0);
        }

        /// <summary>One target of an effect slot and what the effect did to it (lists: one entry per hit).</summary>
        public class BTLDefData
        {
            /// <summary>
            /// SetDefData sets exactly one of these per entry: def for division targets, tarParty
            /// for party targets, leaving the other null.
            /// </summary>
            public DivisionData def;
            public PartyData tarParty;
            public bool hit;
            public bool critical;
            public bool block;
            public bool resist;
            public bool friendlyAttack;
            public List<bool> condFlg = DataSetDef.SetInitialize<bool>(20, false);
            public int attri = 6;
            public int attriVal;
            public double attriAtkVal;
            public double attriDefVal;
            public int deadlyVal;
            public int sc024Val;
            public int damageYM;
            public int damageSuicideType;
            public List<string> execId = new List<string>();
            /// <summary>
            /// Each per-hit list starts with exactly one entry, so a single-hit result needs no
            /// resizing.
            /// </summary>
            public List<int> damageHP = DataSetDef.SetInitialize<int>(1, 0);
            public List<int> damageMP = DataSetDef.SetInitialize<int>(1, 0);
            public List<int> damageAdd = DataSetDef.SetInitialize<int>(1, 0);
            public List<int> checkMiss = DataSetDef.SetInitialize<int>(1, 0);
            public List<AttributeDamageList> damageSub = new List<AttributeDamageList>() { new AttributeDamageList() };
            public List<bool> ListCri = DataSetDef.SetInitialize<bool>(1, false);
            public List<bool> ListBlo = DataSetDef.SetInitialize<bool>(1, false);
            public List<bool> ListRes = DataSetDef.SetInitialize<bool>(1, false);
            /// <summary>Counter results: -1 none, -2 absorbed by cover, -3 by invincibility, else damage.</summary>
            public List<int> damageCounter = new List<int>();
            /// <summary>Self-destruct damage back on the attacker; negative when none.</summary>
            public List<int> damageSuicide = DataSetDef.SetInitialize<int>(1, -1);
            /// <summary>
            /// One NegateSkill per entry of STR_BATTLECALCF_NEGATE, all disabled at start; index 0
            /// is never reported by RUNNegateSkill.
            /// </summary>
            public List<NegateSkill> negateSkill = Enumerable.Range(0, DataSetDef.STR_BATTLECALCF_NEGATE.Count).Select(a => new NegateSkill()).ToList();

            /// <summary>The negation that ran on this target (its negateSkill index): 1 guard, 2 invincibility, 3 guard broken, 0 none.</summary>
            public int RUNNegateSkill
            {
                get
                {
                    // Starts at 1 so that 0 can mean none; the first slot both enabled and run
                    // wins. Example: off at 1, on and run at 2 and 3 returns 2.
                    for (int i = 1; i < negateSkill.Count; i++)
                    {
                        if (negateSkill[i].flgEnable && negateSkill[i].CheckRun) { return i; }
                    }
                    return 0;
                }
            }

            /// <summary>True while a negation keeps the effect off this target.</summary>
            public bool CHECKDELNegateSkill
            {
                // Rescans the negation list on each read of RUNNegateSkill; a result of 3 or 0
                // leaves the effect on the target.
                get { return RUNNegateSkill == 1 || RUNNegateSkill == 2; }
            }
        }

        /// <summary>
        /// Per-target state of one negation type; flgEnable and CheckRun must both be true for
        /// RUNNegateSkill to report it.
        /// </summary>
        public class NegateSkill
        {
            public bool flgEnable;
            public bool CheckRun;
            public bool flgSubUseCount;
            public SkillConfig.SkillBase skill;

            /// <summary>
            /// Drops the skill reference along with the flags, so a cleared entry no longer points
            /// at the skill that negated.
            /// </summary>
            public void Clear()
            {
                flgEnable = false;
                CheckRun = false;
                flgSubUseCount = false;
                skill = null;
            }
        }

        /// <summary>Extra damage per attribute (index as DataSetDef.STR_ATTRIBUTE).</summary>
        public class AttributeDamageList
        {
            public List<int> val = DataSetDef.SetInitialize<int>(DataSetDef.STR_ATTRIBUTE.Count, 0);
        }
    }
}
