/*
 * Runs a share flow: Open shows a share dialog and starts polling ExternalInterface each frame
 * until it reports either a sent share or a failure. A sent share swaps in the bonus dialog, whose
 * action spawns a coin for UI_InGame to collect; a failure closes at once. Every close shrinks the
 * panel to zero, deactivates it and calls m_OnFinish with false.
 */
using UnityEngine;
using Holoville.HOTween;
public class UI_ShareToFriend : MonoBehaviour {
    private const int PAY_AREA_INDEX = 0;


    private bool m_BeginWaitForSharing = false;
    private const int SHARE_BONUS = 500;
    private System.Action<bool> m_OnFinish;
    [SerializeField]
    private GameObject m_ShareDialog;
    [SerializeField]
    private GameObject m_BonusDialog;
    [SerializeField]
    private GameObject m_CoinImage;



    [SerializeField] private SNSButton[] m_snsBtns;

    public System.Action<bool> OnFinish
    {
        get
        {
            return m_OnFinish;
        }
        set
        {
            m_OnFinish = value;
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);

        // Close leaves the scale at zero, so it is restored before the panel is shown again.
        transform.localScale = Vector3.one;

        m_ShareDialog.SetActive(false);
        m_BonusDialog.SetActive(false);

        // Marks the start of a share with ExternalInterface before Update begins polling it.
        Singleton<ExternalInterface>.I.SetBeginToShare();
        OpenShareDialog();
        m_BeginWaitForSharing = true;

        string text = ConfigManager.I.OtherDataConfig.PicShareTemplate;
        foreach (var btn in m_snsBtns)
        {
            btn.m_ShareText = text;
            btn.m_ShareImageName = "Other/nekomeshiya";
        }
    }

    public void OpenShareDialog()
    {
        m_ShareDialog.SetActive(true);
        m_ShareDialog.transform.localScale = Vector3.one;
        // From tweens the scale from zero up to the value just set, giving a 0.3 second pop-in.
        HOTween.From(m_ShareDialog.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero));
    }

    public void OpenBonusDialog()
    {
        m_ShareDialog.SetActive(false);
        m_BonusDialog.SetActive(true);
        m_BonusDialog.transform.localScale = Vector3.one;
        HOTween.From(m_BonusDialog.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero));
    }

    void Update()
    {
        if (m_BeginWaitForSharing)
        {
            if (Singleton<ExternalInterface>.I.HasSendShare())
            {
                OpenBonusDialog();
                // Polling stops after either outcome, so each Open shows the bonus dialog or
                // closes at most once.
                m_BeginWaitForSharing = false;
            }
            else if (Singleton<ExternalInterface>.I.ShareFailed())
            {
                Close();
                m_BeginWaitForSharing = false;
            }
        }
    }

    public void CloseWithSendBonus()
    {

        UI_Coin.CoinData data = new
        UI_Coin.CoinData(5, 2);
        UI_Coin coin = Singleton<GameApplication>.I.InitiateWithParent<UI_Coin>(
            GameApplication.Path.PATH_PREFAB_UI + "UI_Coin"
            , Singleton<CanvasManager>.I.UIRootPanel
        );

        coin.Open(data, PAY_AREA_INDEX);
        // Placed so the coin starts where the dialog's coin image is.
        coin.transform.position = m_CoinImage.transform.position;
        UI_InGame.Instance.NotifyCollectCoins(new UI_Coin[] { coin }, null);

        Close();
    }

    public void Close()
    {
        HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(() => {
            gameObject.SetActive(false);
            // Hands the close on to the owner (UI_InGame hides the pop, or destroys it after the
            // last time it may appear).
            if (m_OnFinish != null)
            {
                m_OnFinish(false);
            }
        }));
    }
}
