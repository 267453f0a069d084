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
}
