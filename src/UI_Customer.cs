/*
 * Drives one customer sprite in a queue. It loads the normal or VIP sprite, fades it in and out,
 * rolls the dishes the customer asks for, and flashes a satisfied or unsatisfied effect when a
 * dish is handed over. Open sets the id and type, and the CustmType setter then picks the atlas
 * and VIP widgets. A click on a VIP moves it to VipOnServe, the only VIP state in which CanServing
 * returns true, while normal customers defer that check to their Queue.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using static Refer;
using static Asset;

public class UI_Customer : MonoBehaviour
{
    /// <summary>
    /// Number of dishes a VIP asks for in RandomCallDish.
    /// </summary>
    private const int MAX_VIP_DISH = 3;

    [SerializeField]
    private Image m_CustomerImg;
    [SerializeField]
    private Text m_VipHint;
    [SerializeField]
    private Text m_VipTouchText;
    [SerializeField]
    private GameObject m_ExClickColliderForVip;
    [SerializeField]
    private GameObject m_EF_Satisfy;
    [SerializeField]
    private GameObject m_EF_Unsatisfy;

    private Color m_ColorAppear = new Color(1f, 1f, 1f, 1f);
    private Color m_ColorDisappear = new Color(1f, 1f, 1f, 0f);
    /// <summary>
    /// This field is public, so writing it directly skips the setter and its sprite and widget
    /// updates.
    /// </summary>
    public CustomerType m_CustmType = CustomerType.Normal;
    private bool m_CanVipBeServe = false;
	public List<int> CallDishs = new List<int>();
    public int CallDishExtFlag = 0;         // 0:normal, 1:have call dish, 2:don't call dish
    /// <summary>
    /// Set once a sprite has arrived, so VipOnServe reuses the sprite loaded in the Vip state
    /// instead of loading it again. Open resets it.
    /// </summary>
    private bool m_HasLoadImage;

    #region Properties
    public int ID { get; set; }
    public CustomerType CustmType 
    { 
        get { return m_CustmType; }
        set
        {
            m_CustmType = value;
            if (CustmType == CustomerType.Normal){
                // The image stays hidden until the asynchronous sprite arrives and is assigned.
                this.m_CustomerImg.gameObject.SetActive(false);
				ResourceManager.I.LoadAtlasSpriteAsync(Customer.ATLAS_NAME, Customer.GetSpriteName(ID), (sprite)=>{
                    this.m_CustomerImg.sprite = sprite;
					this.m_CustomerImg.SetNativeSize();
                    this.m_CustomerImg.gameObject.SetActive(true);
                    m_HasLoadImage = true;
				});
                this.m_VipHint.gameObject.SetActive(false);
                this.m_VipTouchText.gameObject.SetActive(false);
                this.m_ExClickColliderForVip.SetActive(false);
            } else if (CustmType == CustomerType.Vip) {
                this.m_CustomerImg.gameObject.SetActive(false);
				ResourceManager.I.LoadAtlasSpriteAsync(Vip.ATLAS_NAME, Vip.GetSpriteName(ID),(sprite)=>{
					m_CustomerImg.sprite = sprite;
					m_CustomerImg.SetNativeSize();
                    this.m_CustomerImg.gameObject.SetActive(true);
                    m_HasLoadImage = true;
				});
                this.m_CustomerImg.SetNativeSize();
                this.m_VipHint.gameObject.SetActive(true);
                this.m_VipTouchText.gameObject.SetActive(true);
                this.m_ExClickColliderForVip.SetActive(true);
                // A VIP must first be clicked, which moves it to VipOnServe, before it can be
                // served.
                m_CanVipBeServe = false;
            } else if (CustmType == CustomerType.VipOnServe) {
                this.m_VipTouchText.gameObject.SetActive(false);
                m_CanVipBeServe = true;
                if (!m_HasLoadImage) {
                    ResourceManager.I.LoadAtlasSpriteAsync(Vip.ATLAS_NAME, Vip.GetSpriteName(ID), (sprite) => {
                        this.m_CustomerImg.sprite = sprite;
                        this.m_CustomerImg.SetNativeSize();
                        this.m_CustomerImg.gameObject.SetActive(true);
                        m_HasLoadImage = true;
                    });
                }
                // Resets the image rotation, undoing any flip from TurnBack.
                this.m_CustomerImg.transform.localRotation = Quaternion.Euler(0, 0, 0);
                this.m_VipHint.transform.rotation = Quaternion.Euler(0, 0, 0);
                this.m_VipTouchText.transform.rotation = Quaternion.Euler(0, 0, 0);
                this.m_ExClickColliderForVip.SetActive(true);
            }
        }
    }
    public int QueueIndex { get; set; }
    public int InQueueIndex { get; set; }
    public UI_CustomerQueue Queue { get; set; }
    public bool HasCallDish {
		get { 
			// Reading this property rolls dishes when the list is empty, so it can change state. A
			// -1 entry means no request; e.g. [-1] gives false and [7] gives true. For VipOnServe
			// the roll adds nothing, so the list stays empty and the result is false.
			if(CallDishs.Count <= 0){
				RandomCallDish();
			}
			return CallDishs.FindAll((int id) => {
				return id > 0;
			}).Count > 0;
		}
	}
    public bool IsDumped { get; private set; }
    public Action<UI_Customer> OnClickCustomer { get; set; }
    #endregion

    public void Open(int id, CustomerType type = CustomerType.Normal, Action onOpen = null)
    {
        // ID is set before the type because the setter builds the sprite name from it.
        // m_HasLoadImage is cleared first so that a VipOnServe type still loads its sprite.
        this.ID = id;
        m_HasLoadImage = false;
        this.CustmType = type;
        this.m_CustomerImg.SetNativeSize();
        Appear(onOpen);
        IsDumped = false;
    }

    public void Appear(Action onAppear = null)
    {
        // The tween runs from fully transparent to opaque; Color.Lerp clamps the factor.
        m_CustomerImg.color = m_ColorAppear;
        m_CustomerImg.gameObject.Begin(0.5f).SetOnUpdate((factor) => {
            m_CustomerImg.color = Color.Lerp(m_ColorDisappear, m_ColorAppear, factor);
        }).SetOnComplete(() => {
            if (onAppear != null) onAppear();
        }).Play();
    }

    public void Disappear(float delay, Action onComplete)
    {
        // The customer is marked dumped at the start of the fade, not at its end.
        IsDumped = true;
        m_CustomerImg.color = m_ColorAppear;
        m_CustomerImg.gameObject.Begin(0.5f).SetOnUpdate((factor) => {
            m_CustomerImg.color = Color.Lerp(m_ColorAppear, m_ColorDisappear, factor);
        }).SetOnComplete(() => {
            if (onComplete != null) onComplete();
        }).Play();
    }

    public void OnClick()
    {
        // The handler sees the customer while it is still Vip; the switch to VipOnServe happens
        // after the handler returns.
        if (null != OnClickCustomer)
            OnClickCustomer(this);

        if(CustmType == CustomerType.Vip){
            CustmType = CustomerType.VipOnServe;
        }
    }

    public bool CanServing()
    {
        switch(CustmType)
        {
        case CustomerType.Normal:
            // Normal customers need Queue to be set. Vip and VipOnServe return a flag that only
            // VipOnServe sets to true.
            return Queue.CanBeServing(this);
        default:
            return m_CanVipBeServe;
        }
    }
    
	public void RandomCallDish()
	{
        CallDishs.Clear();
		switch(CustmType)
		{
		case CustomerType.Normal:
            // Random.Range with ints excludes the upper bound, so the roll is 1 to 99, and a
            // percent of 30 gives a request chance of 30 in 99. A CallDishExtFlag of 1 or 2
            // overrides the roll.
            bool need = UnityEngine.Random.Range(1, 100) <= ConfigManager.I.OtherDataConfig.CustomerCallDishPercent;
            switch (CallDishExtFlag)
		    {
            case 1: need = true; break;
            case 2: need = false; break;
            case 0:
            default: break;
            }
            if (need)
            {
                CallDishs.Add(UI_InGame.Instance.RandomCookingDish());
            }
            else
            {
                // -1 records that this customer asks for nothing; HasCallDish counts only ids
                // above 0.
                CallDishs.Add(-1);
            }
			UI_InGame.Instance.Recorder.RecordUpdateInQueueCustomer(this);
			break;
		case CustomerType.Vip:
			// VIPs get MAX_VIP_DISH dishes and no recorder update. Any other type ends with an
			// empty list.
			for(int i = 0; i < MAX_VIP_DISH; ++i){
				CallDishs.Add(UI_InGame.Instance.RandomCookingDish());
			}
            break;
		}
	}
	
	public void ConsumeDish(UI_Dish dish)
	{
        bool isMatch = false;
		if(null != CallDishs && CallDishs.Count > 0){
			foreach(var item in CallDishs){
				if(item == dish.Food.id){
                    isMatch = true;
					break;
				}
			}
		}

        // Debug here binds to the project's empty Debug class, but the HasCallDish read still runs
        // and can roll dishes.
        Debug.Log("Consume => HasCallDish: " + HasCallDish);
        if(HasCallDish){
		    // Cancelling first restarts the one-second timer, so a second dish within that second
		    // keeps the effect up for another full second.
		    CancelInvoke("DismissEffectDelay");
			if(isMatch){
				m_EF_Satisfy.SetActive(true);
			} else {
				m_EF_Unsatisfy.SetActive(true);
			}
			Invoke("DismissEffectDelay", 1.0f);
		}
    }
	
	private void DismissEffectDelay()
	{
		m_EF_Satisfy.SetActive(false);
		m_EF_Unsatisfy.SetActive(false);
	}
	
	public void TurnBack()
	{
		// Rotate is relative, so two calls flip the image back. The hint and touch text get an
		// identity world rotation so they stay unflipped.
		m_CustomerImg.transform.Rotate(new Vector3(0, 180, 0));
		m_VipHint.transform.rotation = Quaternion.Euler(0, 0, 0);
        this.m_VipTouchText.transform.rotation = Quaternion.Euler(0, 0, 0);
	}

    public override string ToString()
    {
        return string.Format("[UI_Customer: ID={0}, CustmType={1}, QueueIndex={2}, InQueueIndex={3}]", ID, CustmType, QueueIndex, InQueueIndex);
    }
}
