// Stand-in for TextMeshPro (TMPro): a UI text graphic with its text and color.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}
