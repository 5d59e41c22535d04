using System;
using UnityEngine;

/// <summary>
/// Sits beside an Animator and passes the event at the end of a clip on to code: the clip's
/// animation event calls OnAnimFinish, which raises AnimFinish.
/// </summary>
public class UI_AnimEvent : MonoBehaviour
{
    /// <summary>
    /// Raised each time a clip reports its end; it stays set until replaced.
    /// </summary>
    public Action AnimFinish { get; set; }

    /// <summary>
    /// Called by the animation event at the end of a clip.
    /// </summary>
    public void OnAnimFinish()
    {
        if (AnimFinish != null)
        {
            AnimFinish();
        }
    }
}
