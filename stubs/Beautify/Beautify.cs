// Stand-in for the Beautify camera effect (BeautifyEffect): a behaviour on the camera that can be disabled.
namespace BeautifyEffect
{
    public class Beautify : UnityEngine.MonoBehaviour
    {
    }
}
