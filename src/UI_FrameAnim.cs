/*
 * Cycles an Image through numbered atlas sprites at m_FrameRate frames per second. Awake counts
 * the frames in the inclusive m_IndexRange, and Play resets to the first frame and starts. Update
 * builds up elapsed time and advances one frame each time FrameTime passes, and Stop freezes the
 * current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FrameAnim : MonoBehaviour {
    public string m_AtlasName;
    public string m_SpritePrefix;
    public Vector2 m_IndexRange;
    public Image m_Image;
    public int m_FrameRate;
    public bool m_IsPlayWhenAwake;

    private float FrameTime { get { return 1 / (float)m_FrameRate; } }

    private float m_Delta = 0.0f;
    private bool m_IsStart = false;
    private int m_TotalImageCount;
    private int m_CurrentIndex = 0;

    void Awake() {
        // The range is inclusive, so x = 1 and y = 8 give 8 frames.
        m_TotalImageCount = Mathf.FloorToInt(m_IndexRange.y - m_IndexRange.x + 1);

        if (m_IsPlayWhenAwake) {
            Play();
        }
    }

    public void Play() {
        m_IsStart = true;
        m_Delta = 0;
        m_CurrentIndex = 0;

        // Names are the prefix plus a two-digit number. For example, prefix "a" with a range
        // starting at 3 gives "a03".
        string spriteName = m_SpritePrefix + string.Format("{0:D2}", (int)(m_IndexRange.x + m_CurrentIndex));
        m_Image.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(m_AtlasName, spriteName, false);
        m_Image.SetNativeSize();
    }

    public void Stop() {
        m_IsStart = false;
    }

    void Update() {
        if (m_IsStart) {
            m_Delta += Time.deltaTime;
            // At most one frame advances per Update, and any leftover time carries over to the
            // next one.
            if (m_Delta > FrameTime) {
                m_Delta -= FrameTime;
                PlayNext();
            }
        }
    }

    private void PlayNext() {
        // The modulo wraps back to the first frame after the last one.
        m_CurrentIndex = (m_CurrentIndex + 1) % m_TotalImageCount;
        string spriteName = m_SpritePrefix + string.Format("{0:D2}", (int)(m_IndexRange.x + m_CurrentIndex));
        m_Image.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(m_AtlasName, spriteName, false);
        m_Image.SetNativeSize();
    }

}
