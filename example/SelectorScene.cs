using System;
using System.Collections.Generic;
using BattleSystem.Selnevex;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The test-battle selector scene: "SelectorCanvas" with BattleSelecter and one UnitSelector
/// dropdown per party slot. Choose turns a typed slot and option into the dropdown's change.
/// </summary>
public class SelectorScene
{
    public BattleSelecter selecter;
    public List<UnitSelector> selectors = new List<UnitSelector>();
    public TestPanelControl testPanel;
    public RectTransform unitPanel;
    public GameObject loadScreen;

    public static SelectorScene Build()
    {
        FrameDriver.Reset();
        SelectorScene s = new SelectorScene();
        BattleScene.Obj("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = BattleScene.Obj("SelectorCanvas", null, true);
        s.selecter = canvas.AddComponent<BattleSelecter>();
        s.selecter.toggleTestUnit = BattleScene.UI<Toggle>("TestUnitToggle", canvas);
        // The panel of dropdowns that TestPanelControl slides away and back, and the load screen it
        // hides meanwhile.
        s.unitPanel = BattleScene.Obj("UnitPanel", canvas, true).GetComponent<RectTransform>();
        s.loadScreen = BattleScene.Obj("LoadScreen2", canvas, true);
        s.testPanel = canvas.AddComponent<TestPanelControl>();
        BattleScene.Set(s.testPanel, "panel", new List<GameObject> { s.unitPanel.gameObject });
        for (int i = 0; i < 5; i++)
        {
            GameObject g = BattleScene.Obj("UnitSelector" + i, s.unitPanel.gameObject, true);
            g.AddComponent<Dropdown>();
            UnitSelector u = g.AddComponent<UnitSelector>();
            u.battleStarter = s.selecter;
            u.number = BattleScene.UI<TextMeshProUGUI>("Number", g);
            s.selectors.Add(u);
        }
        BattleScene.Set(s.selecter, "selectors", s.selectors);
        return s;
    }

    public Dropdown Dropdown(int slot)
    {
        return selectors[slot].GetComponent<Dropdown>();
    }

    /// <summary>
    /// Picks option of slot's dropdown; as in Unity, the dropdown reports only a change.
    /// Returns false when there is no such slot or option.
    /// </summary>
    public bool Choose(int slot, int option)
    {
        if (slot < 0 || slot >= selectors.Count || option < 0 || option >= Dropdown(slot).options.Count) { return false; }
        if (Dropdown(slot).value != option)
        {
            Dropdown(slot).value = option;
            selectors[slot].OnValueChanged(option);
        }
        return true;
    }

    /// <summary>
    /// Runs frames until the dropdowns are filled, shows the options, then takes words: a slot
    /// and an option choose that slot's unit; hide and show move the test panels away and back;
    /// "battle" or the end of input closes the selector.
    /// </summary>
    public void Run(Func<string> next)
    {
        FrameDriver.RunUntil(() => selecter.initializeEnd && Dropdown(selectors.Count - 1).options.Count > 0, 100);
        FrameDriver.RunFrame();
        for (int i = 0; i < Dropdown(0).options.Count; i++)
        {
            Console.WriteLine(i + ": " + Dropdown(0).options[i].text);
        }
        for (string word = next(); word != null && word != "battle"; word = next())
        {
            if (word == "hide" || word == "show")
            {
                if (word == "hide") { testPanel.PanelHideAll(); }
                else { testPanel.PanelShowAll(); }
                Console.WriteLine(word + ": UnitPanel at y " + unitPanel.anchoredPosition.y + ", LoadScreen2 " + (loadScreen.activeSelf ? "on" : "off"));
                continue;
            }
            string option = next();
            if (!int.TryParse(word, out int slot) || !int.TryParse(option, out int n) || !Choose(slot, n))
            {
                Console.WriteLine("(" + word + " " + option + ": nothing takes it)");
            }
            FrameDriver.RunFrame();
        }
    }
}
