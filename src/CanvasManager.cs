/*
 * Owns the scene's canvases, cameras and root panels. It sizes the UI root panel around an ad
 * strip once in Awake and fades a full-screen front panel in or out. Other code reaches the panels
 * and the shared dialogs through the read-only properties. FadeOut and FadeIn both drive the same
 * CanvasGroup alpha through a tween of m_FadeDuration seconds.
 */
using UnityEngine;

/// <summary>
/// canvas manager.
/// </summary>
[ExecuteInEditMode]
public class CanvasManager : Singleton<CanvasManager>
{
    #region Fields
    [SerializeField]
    private CanvasGroup m_FrontPanel;
    [SerializeField]
    private RectTransform m_UIRootPanel;
    [SerializeField]
    private RectTransform m_AdRootPanel;
    [SerializeField]
    private RectTransform m_SysRootPanel;
    [SerializeField]
    private RectTransform m_TutoPanel;
    [SerializeField]
    private UI_CommonDialog m_CommonDialog;
    [SerializeField]
    private UI_CommonImageDialog m_CommonImageDialog;
    [SerializeField]
    private float m_FadeDuration = 0.3f;
    #endregion

    #region Public Properties
    public Camera CanvasCamera;
    public Camera EffectCamera;
    public Canvas MainCanvas;
    public Canvas BGCanvas;
    public Canvas SysCanvas;

    public RectTransform UIRootPanel { get { return m_UIRootPanel; } }
    public RectTransform AdRootPanel { get { return m_AdRootPanel; } }
    public RectTransform SysRootPanel { get { return m_SysRootPanel; } }
    public RectTransform TutoPanel { get { return m_TutoPanel; } }

    public UI_CommonDialog CommonDialog { get { return m_CommonDialog; } }
    public UI_CommonImageDialog CommonImageDialog { get { return m_CommonImageDialog; } }
    #endregion

    #region MonoBehaviour functions
    protected override void Awake()
    {
        base.Awake();

        // Because of ExecuteInEditMode, Awake also runs in the editor, so this layout is applied
        // there as well as at runtime.
        AdjustScreenAdapter();
    }
    #endregion

    #region Interface Functions
    /// <summary>
    /// Fades out.渐渐消失。
    /// </summary>
    public void FadeOut(System.Action onComplete) {
        // The panel is activated and its alpha forced to 0 before tweening, so it always ramps
        // from transparent to opaque. The callback runs before alpha is pinned to 1, so it sees
        // the last tween value rather than exactly 1.
        m_FrontPanel.gameObject.SetActive(true);
        m_FrontPanel.alpha = 0;
        m_FrontPanel.gameObject.Begin(m_FadeDuration).SetOnUpdate((factor) => {
            m_FrontPanel.alpha = Mathf.Lerp(0, 1, factor);
        }).SetOnComplete(() => {
            if (null != onComplete) onComplete();
            m_FrontPanel.alpha = 1;
        }).Play();
    }

    public void FadeIn(System.Action onComplete) {
        // Mirror of FadeOut: alpha starts at 1 and falls to 0, and the panel is left active at
        // alpha 0 afterwards.
        m_FrontPanel.gameObject.SetActive(true);
        m_FrontPanel.alpha = 1;
        m_FrontPanel.gameObject.Begin(m_FadeDuration).SetOnUpdate((factor) => {
            m_FrontPanel.alpha = Mathf.Lerp(1, 0, factor);
        }).SetOnComplete(() => {
            if (null != onComplete) onComplete();
            m_FrontPanel.alpha = 0;
        }).Play();
    }
    #endregion

    #region Private Functions
    private void AdjustScreenAdapter() {
        m_UIRootPanel.anchorMax = Vector2.one;
        // Needs the GameApplication singleton to be reachable during this Awake. On screens taller
        // than 960 pixels, the bottom 8.8% of the canvas is left to the ad panel; e.g. on a
        // 1920-pixel-tall screen, about 169 pixels stay below the UI root.
        if (!Singleton<GameApplication>.I.IsShortScreenDevice()) {
            float percent = 88 / 1000f;
            m_UIRootPanel.anchorMin = new Vector2(0, percent);
            m_AdRootPanel.gameObject.SetActive(true);
        } else {
            m_AdRootPanel.gameObject.SetActive(false);
            m_UIRootPanel.anchorMin = Vector2.zero;
        }
        // Zero offsets make the panel's rect match its anchor box exactly.
        m_UIRootPanel.offsetMax = new Vector2(0,0);
        m_UIRootPanel.offsetMin = new Vector2(0,0);
    }
    #endregion
}
