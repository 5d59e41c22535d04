// Stands in for HOTween's EaseType (Holoville.HOTween.EaseType): the eases the game uses.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        /// <summary>Slows down towards the end (t * (2 - t)); a tween's ease when none is set.</summary>
        EaseOutQuad,
        /// <summary>Pulls back a little below the start, then speeds to the end.</summary>
        EaseInBack,
    }
}
