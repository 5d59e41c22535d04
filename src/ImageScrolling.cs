/*
 * Each frame, sets the object's main texture offset to elapsed time multiplied by per-axis speeds,
 * using the renderer cached in Start.
 */
using UnityEngine;

public class ImageScrolling : MonoBehaviour {

    Renderer render;

    public float scrollSpeedX = 1;
    public float scrollSpeedY = 1;

    // Use this for initialization
    void Start () {

        render = GetComponent<Renderer>();
        
    }
    
    // Update is called once per frame
    void Update () {

        // The offset is recomputed from total time rather than accumulated, so changing a speed
        // mid-run jumps the texture position; for example, speed 0.5 at 4 s gives 2.
        float textureOffsetX = Time.time * scrollSpeedX;
        float textureOffsetY = Time.time * scrollSpeedY;

        render.material.SetTextureOffset("_MainTex", new Vector2(textureOffsetX, textureOffsetY));

    }
}
