/*
 * A Button whose raycast filter accepts every point it is asked about.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ChefButton : UnityEngine.UI.Button, ICanvasRaycastFilter {
    [SerializeField]
    float limit_height = 240;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        return true;
    }
}
