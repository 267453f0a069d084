// Stand-in for TextMeshPro (TMPro), declarations only so far.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic { }
}
