/*
 * Hides and restores a set of UI panels by shifting each one's anchored position 400 units up and
 * then back down, while switching a scene object found by name off and back on. PanelShowAll
 * reuses the object cached by PanelHideAll, so the two calls are meant to alternate; repeated
 * calls of one kind keep moving the panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    public class TestPanelControl : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> panel;
        GameObject loadScreen2 = null;
        public void PanelHideAll()
        {
            // GameObject.Find only returns active objects, so a second hide in a row finds nothing
            // and clears the cached reference.
            loadScreen2 = GameObject.Find("LoadScreen2");
            if (loadScreen2)
            {
                loadScreen2.SetActive(false);
            }
            foreach (var p in panel)
            {
                Vector2 position = p.transform.GetComponent<RectTransform>().anchoredPosition;
                position += new Vector2(0, 400);
                p.transform.GetComponent<RectTransform>().anchoredPosition = position;
            }
        }
        public void PanelShowAll()
        {
            foreach (var p in panel)
            {
                Vector2 position = p.transform.GetComponent<RectTransform>().anchoredPosition;
                position += new Vector2(0, -400);
                p.transform.GetComponent<RectTransform>().anchoredPosition = position;
            }
            if (loadScreen2)
            {
                loadScreen2.SetActive(true);
            }
        }
    }
}
