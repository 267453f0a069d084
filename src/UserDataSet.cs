using System.Collections.Generic;
using DataSet;
using Newtonsoft.Json;

/// <summary>
/// The user save: units, divisions, parties, items, owned active skills and progress. Save is
/// the one in play.
/// </summary>
public class UserDataSet
{
    public static UserDataSet Save;

    public static LDUnitDataSet unitDataSet
    {
        get { return LDUnitDataSet.Instance; }
    }

    public static LDScriptEventDataSet scriptEventDataSet
    {
        get { return LDScriptEventDataSet.Instance; }
    }

    public GameData gameData = new GameData();
    public UnitDataControl unitData = new UnitDataControl();
    public DivisionDataControl divisions = new DivisionDataControl();
    public PartyDataControl partys = new PartyDataControl();
    public ItemDataControl itemData = new ItemDataControl();
    public ActiveSkillDataControl activeSkill = new ActiveSkillDataControl();
    public MapData mapData = new MapData();
    public List<HeroineData> heroineData = new List<HeroineData>();

    [JsonIgnore]
    public LDSkillClassDataSet skillList
    {
        get { return LDSkillClassDataSet.Instance; }
    }

    /// <summary>
    /// After reading a save: adds what the master data has and the save lacks (units, one
    /// division per character, items), then joins the save to the master rows and the divisions
    /// and parties to their units. Must run while this is Save.
    /// </summary>
    public void Link()
    {
        LDUnitDataSet units = LDUnitDataSet.Instance;
        foreach (UnitDataSet uds in units)
        {
            List<UnitData> list = uds.type == DataSetDef.STR_UNITDATASET_TYPE[0] ? unitData.player
                                : uds.type == DataSetDef.STR_UNITDATASET_TYPE[1] ? unitData.soushin
                                : uds.type == DataSetDef.STR_UNITDATASET_TYPE[2] ? unitData.equip
                                : null;
            if (list != null && list.Find(a => a.id == uds.id) == null)
            {
                list.Add(CreateUnit(uds, 1));
            }
        }

        for (int i = 0; i < activeSkill.skills.Count; i++)
        {
            activeSkill.skills[i].index = i;
            activeSkill.skills[i].datas = LDActiveSkillDataSet.Instance.Find(a => a.id == activeSkill.skills[i].id);
        }

        foreach (List<UnitData> list in new List<UnitData>[] { unitData.player, unitData.soushin, unitData.equip })
        {
            for (int i = 0; i < list.Count; i++)
            {
                string id = list[i].id;
                list[i].index = i;
                list[i].unitDatas = units.Find(a => a.id == id);
                if (StringExtensions.IsEmpty(list[i].unique))
                {
                    list[i].unique = list[i].unitDatas.name;
                }
                // A unit written without skills (a new game) gets those of its master row.
                if (list[i].activeIndex.TrueForAll(a => a == DataSetDef.NONINDEX))
                {
                    AddActiveSkills(list[i]);
                }
                list[i].SetStatusList();
            }
        }

        foreach (ItemDataSet ids in LDItemDataSet.Instance)
        {
            if (itemData.GetItem(ids.id) == null)
            {
                itemData.items.Add(new ItemData { id = ids.id });
            }
        }
        foreach (ItemData item in itemData.items)
        {
            item.datas = LDItemDataSet.Instance.Find(a => a.id == item.id);
        }

        for (int n = divisions.player.Count; n < unitData.player.Count; n++)
        {
            divisions.AddDivision(DOMINION.PLAYER, unitData.player[n].unique, n);
        }
        for (int i = 0; i < divisions.player.Count; i++)
        {
            divisions.player[i].index = i;
            divisions.player[i].dominion = DOMINION.PLAYER;
            divisions.player[i].legion = DataSetDef.NONINDEX;
        }
        divisions.SetUnitsAll();

        PartyData pd = partys.player;
        for (int k = 0; k < pd.divisionIndex.Count && k < pd.division.Count; k++)
        {
            int n = pd.divisionIndex[k];
            pd.division[k] = n > DataSetDef.NONINDEX && n < divisions.player.Count ? divisions.player[n] : null;
            if (pd.division[k] != null)
            {
                pd.division[k].legion = k;
                pd.division[k].partyIndex = pd.index;
            }
        }
    }

    /// <summary>
    /// Makes the enemy party of the battle from the enemy party master row enemyData (replacing
    /// the enemies of an earlier battle): one division per member, its lead a new unit at the
    /// member's level with full HP and MP. The party is partys.enemy[0].
    /// </summary>
    public PartyData SetEnemyParty(int enemyData)
    {
        EnemyPartyDataSet eps = LDEnemyPartyDataSet.Instance[enemyData];

        // The skills of earlier enemies are dropped.
        if (enemySkillStart > DataSetDef.NONINDEX && enemySkillStart <= activeSkill.skills.Count)
        {
            activeSkill.skills.RemoveRange(enemySkillStart, activeSkill.skills.Count - enemySkillStart);
        }
        enemySkillStart = activeSkill.skills.Count;
        unitData.enemy.Clear();
        divisions.enemy.Clear();
        partys.enemy.Clear();

        PartyData pd = new PartyData();
        pd.index = partys.enemy.Count;
        pd.unique = eps.name;
        pd.EnemyPartyData = eps;
        partys.enemy.Add(pd);

        for (int k = 0; k < eps.member.Count && k < pd.division.Count; k++)
        {
            if (StringExtensions.IsEmpty(eps.member[k].unitId))
            {
                continue;
            }
            UnitDataSet uds = LDUnitDataSet.Instance.Find(a => a.id == eps.member[k].unitId);
            UnitData ud = CreateUnit(uds, eps.member[k].level);
            ud.dominion = 1;
            ud.release = 1;
            ud.standby = 1;
            ud.index = unitData.enemy.Count;
            // Members of one kind are told apart by a letter: スライムA, スライムB.
            if (eps.member.FindAll(a => a.unitId == uds.id).Count > 1)
            {
                ud.unique = uds.name + (char)('A' + unitData.enemy.FindAll(a => a.id == uds.id).Count);
            }
            unitData.enemy.Add(ud);

            DivisionData dd = divisions.AddDivision(ud.dominion, ud.unique, ud.index);
            dd.legion = k;
            dd.partyIndex = pd.index;
            pd.division[k] = dd;

            FunctionDataSet.Instance.calcStatusF.CalcStatusBase(dd, true);
        }
        return pd;
    }

    // Where the active skills of the current enemies start in activeSkill.skills.
    private int enemySkillStart = DataSetDef.NONINDEX;

    /// <summary>
    /// A new unit of a master row at a level, with its active skills added to activeSkill.
    /// </summary>
    private UnitData CreateUnit(UnitDataSet uds, int level)
    {
        UnitData ud = new UnitData();
        ud.id = uds.id;
        ud.unique = uds.name;
        ud.unitDatas = uds;
        ud.levelData.exp = ExpDataSet.GetExp(level);
        AddActiveSkills(ud);
        ud.SetStatusList();
        return ud;
    }

    // Adds the master row's active skills (at their levels) to activeSkill for the unit's slots.
    private void AddActiveSkills(UnitData ud)
    {
        for (int s = 0; s < ud.unitDatas.active.Count && s < ud.activeIndex.Count; s++)
        {
            if (!StringExtensions.IsEmpty(ud.unitDatas.active[s].id))
            {
                ud.activeIndex[s] = activeSkill.Add(ud.unitDatas.active[s].id, ud.unitDatas.active[s].level);
            }
        }
    }
}
