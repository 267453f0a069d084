// Stand-in for UnityEngine.EventSystems: EventSystem.current (set when its behaviour is enabled), a raycast
// over the active UI graphics by their stored rectangles, and ExecuteEvents for the handlers the game uses.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; internal set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; internal set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// Every active, enabled UI graphic whose rectangle (position +- sizeDelta / 2) holds the pointer,
        /// the most recently created first. There is no layout or canvas here, only the stored values.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            for (int i = FrameDriver.objects.Count - 1; i >= 0; i--)
            {
                GameObject g = FrameDriver.objects[i];
                var graphic = g.GetComponent<UI.Graphic>();
                if (!g.activeInHierarchy || graphic == null || !graphic.enabled || !(g.transform is RectTransform rt)) continue;
                Vector3 p = rt.position;
                if (System.Math.Abs(eventData.position.x - p.x) <= rt.sizeDelta.x / 2 && System.Math.Abs(eventData.position.y - p.y) <= rt.sizeDelta.y / 2)
                {
                    raycastResults.Add(new RaycastResult { gameObject = g });
                }
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>Calls functor on each active, enabled component of target that implements T.</summary>
        public static void Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    // As in Unity, a handler's error is logged and the event goes on.
                    try
                    {
                        functor(handler, eventData);
                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine(e);
                    }
                }
            }
        }
    }
}
