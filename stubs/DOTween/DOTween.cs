// Stand-in for DOTween (DG.Tweening), declarations only so far.
namespace DG.Tweening
{
	public class Tween { }
}
