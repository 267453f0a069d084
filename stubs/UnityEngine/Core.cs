// Stand-in for Unity's UnityEngine core types (declarations only so far).
namespace UnityEngine
{
	public class SerializeField : System.Attribute { }
	public class HideInInspector : System.Attribute { }
	public class Object { }
	public class Component : Object { }
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }
	public class GameObject : Object { }
	public class Transform : Component { }
	public class RectTransform : Transform { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Material : Object { }
	public class Light : Behaviour { }
	public class Camera : Behaviour { }
	public class SpriteRenderer : Component { }
	public class Coroutine { }
	public struct Vector2 { }
	public struct Vector3 { }
	public struct Quaternion { }
	public struct Color { }
	public struct Rect { }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
}
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }
	public class Image : Graphic { }
	public class RawImage : Graphic { }
	public class Selectable : Behaviour { }
	public class Button : Selectable { }
	public class Toggle : Selectable { }
	public class Dropdown : Selectable { }
}
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { }
	public class EventSystem : Behaviour { }
}
namespace UnityEngine
{
	public static class Random { }
}
