/*
 * Runs one VIP customer through a None, Visit, Served, Finish and back to None cycle in the
 * in-game UI. VipVisit, or ResumeVipFromRecord after a reload, opens the customer and its order.
 * In Visit, Update walks the customer between two points and FixedUpdate counts the wait down,
 * sending the VIP away at zero. Clicking the customer opens VipDialog, and closing it starts
 * Served, where ConsumeDish strikes dishes off the VipCallDish order and pays coins until the
 * order is empty or fever time runs out. VipDialog then shows the result, a bonus and perhaps a
 * present, and each status change is written to the recorder.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class UI_InGameVipController : MonoBehaviour
{
    /// <summary>
    /// Index into m_VipPosition returned by GetVipAnchor; it is also the point the walk in
    /// UpdateCustomerPos leaves from when m_MoveFlag is 0.
    /// </summary>
    public const int PAY_AREA_INDEX = 0;
    /// <summary>
    /// Seconds per leg of the walk; Update divides the time walked so far by it to get a 0 to 1
    /// lerp factor.
    /// </summary>
    private const float m_MoveTime = 5;

    /// <summary>
    /// Food ids of served dishes that matched the order; EatDishMoney sums their values for the
    /// bonus. It is emptied on VipVisit and CleanAndExit, and replaced by the recorded list when a
    /// Served VIP is resumed.
    /// </summary>
    [HideInInspector] public List<int> m_EatedDish = new List<int>();

    [SerializeField] private GameObject m_AnchorVip;
    /// <summary>
    /// Needs at least two entries: index 0 and 1 are the two ends of the walk.
    /// </summary>
    [SerializeField] private Transform[] m_VipPosition;
    [SerializeField] private VipDialog m_VipDialog;
    [SerializeField] private VipCallDish m_VipCallDish;
    [SerializeField] private Text m_TextTimeCountDown;
    [SerializeField] private GameObject m_VipBg;
    [SerializeField] private UI_Customer m_VipCustomer;
    [SerializeField] private RectTransform m_AnchorVipPosition;

    /// <summary>
    /// Set by Setup; PayForDish spawns coins under it, so Setup must run before any dish is paid.
    /// </summary>
    private RectTransform m_PayArea;

    /// <summary>
    /// Seconds left in the current phase. The VipStatus setter seeds it with the full wait or fever
    /// time, FixedUpdate recomputes it each step from m_StartTime, and Update only walks while it
    /// is above zero.
    /// </summary>
    private float m_VipExitTime = 0;
    /// <summary>
    /// Wall-clock start of the current phase; because it uses DateTime.Now, time spent away from
    /// the game also counts, which ResumeVipFromRecord relies on when it compares a recorded start
    /// with now.
    /// </summary>
    public DateTime m_StartTime;
    private Status m_Status;
    public Status VipStatus
    {
        get { return m_Status; }
        set
        {
            // Visit and Served restart the clock and load their full time; Finish and None keep
            // the old values. The status is stored before the recorder call, so the record holds
            // the new state.
            switch (value)
            {
                case Status.Visit:
                    m_StartTime = DateTime.Now;
                    m_VipExitTime = ConfigManager.I.OtherDataConfig.VipWaitTime;
                    break;
                case Status.Served:
                    m_StartTime = DateTime.Now;
                    m_VipExitTime = ConfigManager.I.OtherDataConfig.VipFeverTime;
                    break;
                case Status.Finish:
                    break;
                case Status.None:
                    break;
                default:
                    break;
            }
            m_Status = value;
            UI_InGame.Instance.Recorder.RecordVipInfo(this, true);
        }
    }

    public UI_Customer VipCustomer {
        get { return m_VipCustomer; }
    }

    private bool IsVipOnServed
    {
        get { return VipStatus == Status.Served; }
    }

    private bool IsExistVip
    {
        // Finish counts as absent like None, so both timers stop while the result dialog is open
        // and VipVisit is no longer blocked.
        get { return VipStatus == Status.Visit || VipStatus == Status.Served; }
    }

    private Action m_OnServeVip { get; set; }
    private Action m_OnFinishVipMode { get; set; }

    private int m_MoveFlag;
    private float m_MoveDeltaTime;

    private int EatDishMoney
    {
        get
        {
            // Ids with no food config add nothing, and an empty list gives 0. Example: two eaten
            // dishes worth 120 and 80 give 200.
            int money = 0;
            m_EatedDish.ForEach(dish =>
            {
                var foodConfig = ConfigManager.I.FoodDataConfig.GetData(dish);
                if (foodConfig != null)
                    money += foodConfig.value;
            });
            return money;
        }
    }

    public void Setup(RectTransform payArea, Action onStart=null, Action onFinish = null)
    {
        // onStart runs each time Served begins, whether from the visit dialog or a resume;
        // onFinish runs after the result dialog closes.
        m_PayArea = payArea;
        m_OnServeVip = onStart;
        m_OnFinishVipMode = onFinish;
    }

    // ゲーム開始時
    public void VipVisit(int custmId)
    {
        // A call while a VIP is in Visit or Served is ignored, so the current VIP is never
        // replaced.
        if(IsExistVip)
            return;
        m_EatedDish.Clear();
        m_VipCustomer.Open(custmId, Refer.CustomerType.Vip);
        // The random order must exist before VipCallDish.Setup, which reads CallDishs to build the
        // order icons.
        m_VipCustomer.RandomCallDish();
        m_AnchorVip.SetActive(true);
        // The countdown label stays hidden during Visit; only Served shows it.
        m_TextTimeCountDown.gameObject.SetActive(false);
        m_VipDialog.Setup(m_VipCustomer.ID);
        m_VipCallDish.Setup(m_VipCustomer);
        // The handler is taken off first, so it is held once however many visits come;
        // StartServeVip filters by customer and by Visit state.
        m_VipCustomer.OnClickCustomer -= StartServeVip;
        m_VipCustomer.OnClickCustomer += StartServeVip;
        // Set last: this records the visit and starts the wait clock that FixedUpdate checks.
        VipStatus = Status.Visit;
    }

    private void StartServeVip(UI_Customer custm)
    {
        // The click counts only for this controller's own customer while it is still in Visit.
        if(custm != m_VipCustomer)
            return;
        if(VipStatus != Status.Visit)
            return;
        // VIPの登場ダイアログを表示する
        m_VipDialog.ShowVipVisit(() =>
        {
            // VIP登場ダイアログが閉じると制限時間カウントダウンが開始されて、VIPモードになる
            VipStatus = Status.Served;
            // Putting the customer back at its anchor ends the walk, since Update only moves it
            // outside Served.
            m_VipCustomer.transform.localPosition = Vector3.zero;
            m_TextTimeCountDown.gameObject.SetActive(true);
            SetCountDownTime(m_VipExitTime);
            m_VipCallDish.m_GameObject.SetActive(true);
            m_VipBg.gameObject.SetActive(true);
            if(m_OnServeVip != null)
                m_OnServeVip();
        });
    }

    private void ResumeServerVip(UI_Customer custm, DateTime startTime)
    {
        // Repeats what closing the visit dialog does, without showing the dialog.
        VipStatus = Status.Served;
        m_VipCustomer.transform.localPosition = Vector3.zero;
        m_TextTimeCountDown.gameObject.SetActive(true);
        SetCountDownTime(m_VipExitTime);
        m_VipCallDish.m_GameObject.SetActive(true);
        m_VipBg.gameObject.SetActive(true);
        if (m_OnServeVip != null)
            m_OnServeVip();
        // Assigned after the status change because the setter has just reset m_StartTime to now;
        // the recorded start keeps the remaining fever time counted from the original start.
        m_StartTime = startTime;
    }

    private void FinishVipMode()
    {
        // Finish is set first so FixedUpdate stops timing before the dialog opens.
        VipStatus = Status.Finish;
        // vipの下の部分に表示されてるお願いメニューの中に、残ってる料理がなければtrueで渡す
        m_VipDialog.ShowVipFinish(m_VipCallDish.m_CallDishs.FindAll(d=>d != null).Count <= 0, EatDishMoney, () =>
        {
            // CleanAndExit runs before onFinish, so the callback sees the status already back at
            // None.
            CleanAndExit();
            if(m_OnFinishVipMode != null)
                m_OnFinishVipMode();
        });
    }

    public void ResumeVipFromRecord(int vipCustomerId, List<int> callDishs)
    {
        // Rebuilds the VIP from the recorder's vipInfo, whose vipState is the stored Status
        // number.
        if(IsExistVip)
            return;
        var info = UI_InGame.Instance.Recorder.RecordInfo.vipInfo;
        switch ((Status)info.vipState)
        {
            case Status.None:
                return;
            case Status.Visit:
                DateTime time;
                try
                {
                    // If the saved start time cannot be parsed, now is used instead, which gives
                    // the VIP a full wait again.
                    time = Convert.ToDateTime(info.startTime);
                }
                catch (Exception e)
                {
                    time = DateTime.Now;
                    Debug.LogException(e);
                }
                var period = DateTime.Now - time;
                // A wait that ran out while away shows no VIP. Otherwise VipVisit restarts the
                // clock and the recorded start is put back: with a 60 s wait and 20 s gone,
                // FixedUpdate then finds 40 s left.
                if (period.TotalSeconds >= ConfigManager.I.OtherDataConfig.VipWaitTime)  // expire time.
                    return; 
                VipVisit(vipCustomerId);
                m_StartTime = time;
                break;
            case Status.Served:
                // The saved order is reused as is, so slots already eaten (stored as -1) come back
                // as hidden slots in VipCallDish.Setup.
                m_VipCustomer.Open(vipCustomerId, Refer.CustomerType.VipOnServe);
                m_VipCustomer.CallDishs = callDishs;
                m_EatedDish = info.eatedDishIds;
                m_VipDialog.Setup(m_VipCustomer.ID);
                m_VipCallDish.Setup(m_VipCustomer);
                m_AnchorVip.SetActive(true);
                try
                {
                    time = Convert.ToDateTime(info.startTime);
                }
                catch (Exception e)
                {
                    time = DateTime.Now;
                    Debug.LogException(e);
                }
                period = DateTime.Now - time;
                // Fever time that ran out while away goes straight to the result dialog, judged on
                // what was eaten before.
                if (period.TotalSeconds >= ConfigManager.I.OtherDataConfig.VipFeverTime)  // expire time.
                {
                    FinishVipMode();
                    break;
                }
                VipStatus = Status.Visit;
                ResumeServerVip(m_VipCustomer, time);
                break;
            // A recorded Finish restores nothing.
            case Status.Finish:
                break;
        }
    }

    public void OnButton(GameObject gObj)
    {
        // Both known button names go to the dialog; any other name is ignored.
        switch (gObj.name)
        {
            case "Button Close Dialog":
                m_VipDialog.OnButton(gObj);
                break;
            case "Anchor Present":
                m_VipDialog.OnButton(gObj);
                break;
        }
    }

    public Transform GetVipAnchor()
    {
        return m_VipPosition[PAY_AREA_INDEX].transform;
    }

    public void ConsumeDish(UI_Customer customer, UI_Dish dish, Action onConsume)
    {
        // Every dish given to the VIP is paid for and removed, but only one that matches an open
        // order slot is kept in m_EatedDish and counts toward the bonus.
        bool isMatch = m_VipCallDish.EatDish(dish);
        if (isMatch)
        {
            m_EatedDish.Add(dish.Food.id);
        }
        PayForDish(dish, customer);
        dish.Disapper(onConsume);
        // No non-null slot left, including an order that was empty from the start, ends the VIP
        // mode at once.
        if(m_VipCallDish.m_CallDishs.FindAll(d => d != null).Count <= 0)
            FinishVipMode();

        // Runs after FinishVipMode, so when the order is done the record holds the Finish state.
        UI_InGame.Instance.Recorder.RecordVipInfo(this, true);
    }

    private void Update()
    {
        // The walk only runs in Visit while wait time remains.
        if(IsExistVip && m_VipCustomer != null && !IsVipOnServed && m_VipExitTime > 0)
        {
            m_MoveDeltaTime += Time.deltaTime;
            var moveFactor = m_MoveDeltaTime / m_MoveTime;
            UpdateCustomerPos(moveFactor);

            if (moveFactor >= 1)
            {
                // Subtracting instead of zeroing carries the overshoot into the next leg: at 5.02
                // s the factor is 1.004, clamped to 1 for this frame, and 0.02 s start the next
                // leg while m_MoveFlag flips between 0 and 1.
                m_MoveDeltaTime -= m_MoveTime;
                m_VipCustomer.TurnBack();
                m_MoveFlag = (m_MoveFlag + 1) % 2;
            }
        }
    }

    private void UpdateCustomerPos(float factor)
    {
        // The clamp keeps the customer from passing the end point on the frame a leg finishes.
        factor = Mathf.Min(factor, 1);
        if(m_MoveFlag == 0)
            m_VipCustomer.transform.position = Vector3.Lerp(m_VipPosition[0].position, m_VipPosition[1].position, factor);
        else
            m_VipCustomer.transform.position = Vector3.Lerp(m_VipPosition[1].position, m_VipPosition[0].position, factor);
    }

    private void FixedUpdate()
    {
        if(IsExistVip)
        {
            // Remaining time is recomputed from the wall clock each step, not counted down by
            // frame time.
            var passed = DateTime.Now - m_StartTime;
            if(IsVipOnServed)
            {
                // Example: 60 s fever time with 12.3 s passed leaves 47.7, which the label shows
                // as 48.
                m_VipExitTime = ConfigManager.I.OtherDataConfig.VipFeverTime - (float)passed.TotalSeconds;
                if (m_VipExitTime <= 0)
                    FinishVipMode();
                // Passes false, so these per-step updates are not dumped at once.
                SetCountDownTime(m_VipExitTime, false);
            }
            else if(m_VipCustomer != null)
            {
                m_VipExitTime = ConfigManager.I.OtherDataConfig.VipWaitTime - (float)passed.TotalSeconds;
                // A VIP never clicked in time leaves through VipExit with no result dialog and no
                // onFinish callback.
                if(m_VipExitTime <= 0)
                    VipExit();
            }
        }
    }

    /// <summary>
    /// 最後まで食べない場合強制的に退場
    /// </summary>
    private void VipExit()
    {
        CleanAndExit();
    }

    private void CleanAndExit()
    {
        // Remaining order icons are destroyed and the eaten list emptied; setting None last also
        // records the exit.
        m_AnchorVip.SetActive(false);
        m_VipCallDish.Clear();
        m_VipCallDish.m_GameObject.SetActive(false);
        m_VipBg.gameObject.SetActive(false);
        m_EatedDish.Clear();
        VipStatus = Status.None;
    }

    private void SetCountDownTime(float time, bool dumpDataImmediatelly=true)
    {
        // Seconds are rounded up, so the label reads 1 until the time reaches zero.
        m_TextTimeCountDown.text = LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_COUNTDOWN, Mathf.Ceil(time));
        UI_InGame.Instance.Recorder.RecordVipInfo(this, dumpDataImmediatelly);
    }

    public bool IsVipVisiting()
    {
        return IsExistVip;
    }

    private void PayForDish(UI_Dish dish, UI_Customer customer)
    {
        // CreateCoins splits the dish value into coin data; a dish worth 0 gives none.
        var coinNum = dish.Food.value;
        var coinDatas = new List<UI_Coin.CoinData>();
        UI_Coin.CreateCoins(coinNum, coinDatas);
        if (coinDatas.Count <= 0)
        {
            // 料理の値段が0の場合
            return;
        }

        var delay = 0.1f;
        var start = Vector3.zero;
        for (int i = 0; i < coinDatas.Count; i++)
        {
            var ui_coin = GameApplication.I.InitiateWithParent<UI_Coin>(GameApplication.Path.PATH_PREFAB_UI + "UI_Coin", m_PayArea);
            ui_coin.Open(coinDatas[i], 0);

            // Each coin gets a random spot around the pay area's local origin, within half its
            // width and height.
            var xrandom = UnityEngine.Random.Range(-1 * m_PayArea.rect.width / 2, m_PayArea.rect.width / 2);
            var yrandom = UnityEngine.Random.Range(-1 * m_PayArea.rect.height / 2, m_PayArea.rect.height / 2);
            var tempEnd = new Vector3(start.x + xrandom, start.y + yrandom, 0);
            tempEnd = m_PayArea.TransformPoint(tempEnd);
            ui_coin.transform.position = tempEnd;
            var end = customer.transform.position;
            // HOTween.From sends each coin from the customer's position to its spot, each one 0.1
            // s after the one before, and records it when it lands.
            HOTween.From(ui_coin.transform, 0.3f, new TweenParms().Prop("position", end).Delay(delay * i).OnComplete(
                () =>
                {
                    UI_InGame.Instance.Recorder.RecordAddCoin(ui_coin);
                }));
        }
    }

    /// <summary>
    /// 店変えたらvipの表示位置を調整する
    /// </summary>
    /// <param name="shopId"></param>
    public void AdjustVipPositionByShop(int shopId)
    {
        if (shopId > 5)
        {
            m_AnchorVipPosition.localPosition = Vector3.zero;
        }
        else
        {
            m_AnchorVipPosition.localPosition = Vector3.zero;
        }
    }

    #region inner class
    /// <summary>
    /// One dialog serves both the visit and the result screens; each Show method sets m_OnClose,
    /// which Close runs.
    /// </summary>
    [Serializable]
    public class VipDialog
    {
        public GameObject m_GameObject;
        public Text m_DialogTitle;
        public Text m_ButtonText;
        public Image m_VipImage;
        public GameObject m_AnchorUnsatisfy;
        public GameObject m_AnchorSatisfy;
        public Text m_TextBonus;
        public GameObject m_AnchorBonuesCoins;
        public GameObject m_AnchorPresent;
        public GameObject m_AnchorSatisEffect;
        public Image m_PresnetImage;
        public Text m_PresentTitle;

        public GameObject m_Mask;


        private Action m_OnClose;

        private int m_VipId;
        private VipDataConfig.Data m_VipData;

        /// <summary>
        /// Together with m_IsSatisfy this decides whether the close button shows the present step
        /// first.
        /// </summary>
        private bool m_IsVipFinishDialog;
        private bool m_IsSatisfy;

        /// <summary>
        /// Bonus coins held until Close hands them to the coin collection.
        /// </summary>
        private List<UI_Coin> m_CachedCoins = new List<UI_Coin>();

        public void Setup(int id)
        {
            m_VipId = id;
            m_VipData = ConfigManager.I.VipDataConfig.GetData(m_VipId);
            m_IsVipFinishDialog = false;
            m_AnchorPresent.SetActive(false);
            m_AnchorSatisfy.SetActive(false);
            m_AnchorUnsatisfy.SetActive(false);
            // The sprite name pads the id to two digits, so id 3 gives "vip_03".
            m_VipImage.sprite = ResourceManager.I.GetAtlasSprite(Asset.Vip.ATLAS_NAME, string.Format("vip_{0:D2}", id));
        }

        /// <summary>
        /// ゲーム開始 vip来店限定
        /// </summary>
        /// <param name="onClose"></param>
        public void ShowVipVisit(Action onClose)
        {
            Show();
            m_AnchorSatisfy.SetActive(false);
            m_AnchorUnsatisfy.SetActive(false);
            m_DialogTitle.text = string.Format(LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_COMING), m_VipData.name);
            m_ButtonText.text = LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_BUTTON_COMING);
            m_OnClose = onClose;
        }

        // VIPの料理を全部出したら表示する
        public void ShowVipFinish(bool isSatisfy, int payMoney, Action onClose)
        {
            // The satisfied or unsatisfied anchors and texts come from isSatisfy.
            Show();
            m_IsSatisfy = isSatisfy;
            m_IsVipFinishDialog = true;
            m_DialogTitle.text = LocalizationManager.I.Get(isSatisfy ? LocalizationManager.Message.INGAME_VIP_SATISFY : LocalizationManager.Message.INGAME_VIP_UNSATISFY);
            m_ButtonText.text = LocalizationManager.I.Get(isSatisfy ? LocalizationManager.Message.INGAME_VIP_BUTTON_SATISFY : LocalizationManager.Message.INGAME_VIP_BUTTON_UNSATISFY);
            m_AnchorSatisfy.SetActive(isSatisfy);
            m_AnchorUnsatisfy.SetActive(!isSatisfy);
            m_AnchorSatisEffect.SetActive(isSatisfy);
            if (isSatisfy)
            {
                float percent = 0;
                SoundManager.I.PlaySound(SoundManager.SE.GET_OMIYAGE);
                // The percent is picked by matching the lank string to a VipType name; an unknown
                // rank leaves it at 0, giving no bonus coins.
                if(Refer.VipType.nomal.ToString().Equals(m_VipData.lank))
                {
                    percent = ConfigManager.I.OtherDataConfig.NormalVipBonusPercent;
                }
                else if (Refer.VipType.rare.ToString().Equals(m_VipData.lank))
                {
                    percent = ConfigManager.I.OtherDataConfig.RareVipBonusPercent;
                }
                else if (Refer.VipType.super_rare.ToString().Equals(m_VipData.lank))
                {
                    percent = ConfigManager.I.OtherDataConfig.SuperRareVipBonusPercent;
                }

                // Example: 230 paid at percent 0.2 gives 46, which rounds to 50.
                int bonus = Mathf.RoundToInt(payMoney * percent);
                bonus = Mathf.RoundToInt(bonus / 10f) * 10;   // 最後の１桁四捨五入
                m_TextBonus.text = "+" + bonus;
                var bonusCoinDatas = new List<UI_Coin.CoinData>();
                UI_Coin.CreateCoins(bonus, bonusCoinDatas);
                var start = Vector3.zero;
                for (int i = 0; i < bonusCoinDatas.Count; i++)
                {
                    var ui_coin = GameApplication.I.InitiateWithParent<UI_Coin>(GameApplication.Path.PATH_PREFAB_UI + "UI_Coin", m_AnchorBonuesCoins.transform);
                    ui_coin.Open(bonusCoinDatas[i], -1);
                    // Coins land in a fixed local box with a random tilt of up to 90 degrees
                    // either way.
                    var xrandom = UnityEngine.Random.Range(-50f, 100f);
                    var yrandom = UnityEngine.Random.Range(0f, -80f);
                    var tempEnd = new Vector3(start.x + xrandom, start.y + yrandom, 0);
                    ui_coin.transform.localPosition = tempEnd;
                    ui_coin.transform.localRotation = Quaternion.Euler(0f, 0f,UnityEngine.Random.Range(-90, 90));
                    m_CachedCoins.Add(ui_coin);
                }
            }
            m_OnClose = onClose;
        }

        public void OnButton(GameObject gObj)
        {
            switch (gObj.name)
            {
                case "Button Close Dialog":
                    // On a satisfied result the close button goes to CheckPresent instead of
                    // closing.
                    if (m_IsVipFinishDialog && m_IsSatisfy)
                    {
                        CheckPresent();
                    }
                    else
                    {
                        Close();
                    }
                    break;
                // おみやげ表示してるダイアログをクリックしたら終了
                case "Anchor Present":
                    Close();
                    break;
            }
        }

        private void CheckPresent()
        {
            // Each present is given once per player: one already in acceptVipGoods just closes the
            // dialog.
            var id = m_VipData.omiyage_id;
            if(GameApplication.I.Player.acceptVipGoods.Contains(id))
            {
                Close();
                return;
            }

            m_DialogTitle.text = string.Format(LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_SHOW_PRESENT), m_VipData.name);
            m_ButtonText.text = LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_BUTTON_THANKS);
            m_PresentTitle.text = ConfigManager.I.GiftDataConfig.GetData(id).name;
            m_PresnetImage.sprite = ResourceManager.I.GetAtlasSprite("Good", string.Format("good_{0:D2}", id));
            m_PresnetImage.SetNativeSize();
            m_AnchorPresent.SetActive(true);
            m_AnchorSatisEffect.SetActive(false);
            // The present is added and game data saved right away; m_OnClose waits until "Anchor
            // Present" is clicked.
            GameApplication.I.Player.acceptVipGoods.Add(id);
            UI_InGame.Instance.NotifyGift(id);
            GameApplication.I.DumpGameData();
            SoundManager.I.PlaySound(SoundManager.SE.GET_OMIYAGE);
        }

        private void Close()
        {
            // The mask is off while the dialog shrinks. The scale is reset to one afterwards
            // because Show tweens from zero toward the current scale.
            m_Mask.SetActive(false);
            HOTween.To(m_GameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(
                () =>
                {
                    m_GameObject.SetActive(false);
                    m_Mask.SetActive(true);
                    m_GameObject.transform.localScale = Vector3.one;
                }));
            // The close callback runs at once, not after the shrink tween.
            if (m_OnClose != null)
                m_OnClose();

            if (m_CachedCoins.Count > 0)
            {
                foreach (var coin in m_CachedCoins)
                {
                    // Moving the coins under the UI root keeps them visible when the dialog object
                    // is deactivated; the cache is emptied only once collection completes.
                    coin.transform.SetParent(CanvasManager.I.UIRootPanel);
                }
                UI_InGame.Instance.NotifyCollectCoins(m_CachedCoins.ToArray(),()=>m_CachedCoins.Clear());
                
            }
        }

        private void Show()
        {
            // The mask is off until the grow tween ends.
            m_GameObject.SetActive(true);
            m_Mask.SetActive(false);
            HOTween.From(m_GameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(
                ()=>
                {
                    m_Mask.SetActive(true);
                    m_GameObject.transform.localScale = Vector3.one ;
                }));
        }
    }

    /// <summary>
    /// Each entry of m_CallDishs matches the same index in the customer's CallDishs; a null means a
    /// hidden or already eaten slot.
    /// </summary>
    [Serializable]
    public class VipCallDish
    {
        public GameObject m_GameObject;
        public List<Transform> m_CallDishsPos = new List<Transform>();

        [HideInInspector]
        public List<UI_Dish> m_CallDishs = new List<UI_Dish>();

        private UI_Customer m_Customer;

        public void Setup(UI_Customer custm)
        {
            // m_CallDishsPos must have at least as many entries as the order has dishes.
            m_CallDishs.Clear();
            m_Customer = custm;
            for (int i=0; i < custm.CallDishs.Count; i++)
            {
                var tran = m_CallDishsPos[i];
                // A hidden slot keeps its place in m_CallDishs, so both lists line up slot for slot.
                if (custm.CallDishs[i] < 0)
                {
                    tran.gameObject.SetActive(false);
                    m_CallDishs.Add(null);
                    continue;
                }
                var foodConfig = ConfigManager.I.FoodDataConfig.GetData(m_Customer.CallDishs[i]);
                if (foodConfig == null)
                {
                    tran.gameObject.SetActive(false);
                    m_CallDishs.Add(null);
                    continue;
                }

                tran.gameObject.SetActive(true);
                var dish = GameApplication.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", tran);
                dish.transform.localScale = Vector3.one * 0.6f;
                dish.Open(foodConfig);
                m_CallDishs.Add(dish);
            }
        }

        public bool EatDish(UI_Dish dish)
        {
            // The first open slot with the same food id is taken, so two of the same dish in the
            // order need two serves.
            if (m_CallDishs.Count <= 0)
                return false;
                var index = m_CallDishs.FindIndex((d) => { return d != null && d.Food.id == dish.Food.id; });
            if (index < 0)
                return false;

            var del = m_CallDishs[index];
            m_CallDishs[index] = null;
            // Writes the index found in m_CallDishs back into the customer's order; Setup keeps the
            // two lists lined up slot for slot.
            m_Customer.CallDishs[index] = -1;
            del.Disapper();
            return true;
        }

        public void Clear()
        {
            // Only the icons are destroyed; the list itself is emptied by the next Setup.
            for (int i = 0; i < m_CallDishs.Count; i++)
            {
                var item = m_CallDishs[i];
                if(item != null)
                    Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Stored as a number in the record and cast back in ResumeVipFromRecord, so the order of these
    /// values must not change.
    /// </summary>
    public enum Status
    {
        None,
        Visit,
        Served,
        Finish,
    }
        
    #endregion
}
