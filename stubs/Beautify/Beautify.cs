// Stand-in for the Beautify camera effect (BeautifyEffect), declarations only so far.
namespace BeautifyEffect
{
	public class Beautify : UnityEngine.Behaviour { }
}
