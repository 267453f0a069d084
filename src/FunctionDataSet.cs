/*
 * Holds one instance of each game-logic function class behind the static Instance, which
 * FunctionDataSetBase._funcDS returns to the function classes. The constructor builds all seven,
 * and Instance stays null until Initialize runs.
 */
using DataSet;
using FunctionDataSets;

using UnityEngine;

public class FunctionDataSet
{
    public static FunctionDataSet Instance
    {
        get; private set;
    }

    public UnitDataFunction unitDataF
    {
        get; private set;
    }

    public DivisionDataFunction divisionDataF
    {
        get; private set;
    }

    public PartyDataFunction partyDataF
    {
        get; private set;
    }

    public CalcStatusFunction calcStatusF
    {
        get; private set;
    }

    public SkillsControlFunction skillsControlF
    {
        get; private set;
    }

    public BattleCalcFunction battleCalcF
    {
        get; private set;
    }

    public ItemDataFunction itemDataF
    {
        get; private set;
    }

    public FunctionDataSet()
    {
        unitDataF = new UnitDataFunction();
        divisionDataF = new DivisionDataFunction();
        partyDataF = new PartyDataFunction();
        calcStatusF = new CalcStatusFunction();
        skillsControlF = new SkillsControlFunction();
        battleCalcF = new BattleCalcFunction();
        itemDataF = new ItemDataFunction();
    }

    /// <summary>
    /// Each call builds a fresh set and replaces Instance; references taken from the earlier set
    /// keep pointing at its objects.
    /// </summary>
    public static void Initialize()
    {
        Instance = new FunctionDataSet();
    }
}
