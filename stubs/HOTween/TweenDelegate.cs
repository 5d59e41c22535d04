// Stands in for HOTween's TweenDelegate (Holoville.HOTween.Core.TweenDelegate): the callback type
// of TweenParms.OnComplete.
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
