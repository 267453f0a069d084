// Stand-in for UnityEngine.UI: Graphic (color), Image (sprite), RawImage (uvRect), Selectable (interactable),
// Button, Toggle (isOn) and Dropdown (options, value; a pointer click opens its list).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        // Nothing clicks a toggle here: it stays off.
        public bool isOn { get; }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; }
        }

        int current;

        public List<OptionData> options { get; } = new List<OptionData>();

        /// <summary>Kept within the options, as Unity does; ignored while there are none.</summary>
        public int value
        {
            get { return current; }
            set { if (options.Count > 0) current = System.Math.Clamp(value, 0, options.Count - 1); }
        }

        // The stand-in draws no caption, so there is nothing to refresh.
        public void RefreshShownValue()
        {
        }

        /// <summary>Opens the list: "Dropdown List" with its "Viewport" and "Content", as Unity builds it.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || transform.children.Exists(t => t.gameObject.name == "Dropdown List")) return;
            var list = new GameObject("Dropdown List");
            list.AddComponent<RectTransform>().parent = transform;
            var viewport = new GameObject("Viewport");
            viewport.AddComponent<RectTransform>().parent = list.transform;
            var content = new GameObject("Content");
            content.AddComponent<RectTransform>().parent = viewport.transform;
        }
    }
}
