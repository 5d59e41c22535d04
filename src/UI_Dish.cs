/*
 * Drives one dish through cooking, serving and tasting. After OnServeDish it can be dragged with
 * the pointer, and on drop a UI raycast finds a customer to hand it to through the OnDeliverDish
 * callback; otherwise it snaps back to where it was served. Disapper fades and destroys it once
 * eaten.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_Dish : MonoBehaviour
{
    [SerializeField] private Image m_FoodImg;
    private State m_State;
    private Vector3 m_OriginPosition;

    private FoodDataConfig.Data m_Food;

    private Action<UI_Dish, UI_Customer> m_OnDeliver;

    public State DishState
    {
        get { return m_State; }
    }

    public int SeatIndex { get; set; }

    public FoodDataConfig.Data Food
    {
        get { return m_Food; }
    }

    public Action<UI_Dish, UI_Customer> OnDeliverDish
    {
        set
        {
            m_OnDeliver = value;
        }
        get
        {
            return m_OnDeliver;
        }
    }
    
    public void Open(FoodDataConfig.Data food)
    {
        m_State = State.Cooking;
        m_Food = food;
        // The sprite name is the food id padded to four digits, so id 7 looks up food_0007 in the
        // Food atlas.
        m_FoodImg.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Food", $"food_{m_Food.id:D4}");
        m_FoodImg.SetNativeSize();
    }

    public void OnDrag()
    {
        if (m_State != State.Serving)
            return;
        
        var pos = Singleton<CanvasManager>.I.CanvasCamera.ScreenToWorldPoint(Input.mousePosition);
        // Keeps the depth of the served position so only x and y follow the pointer.
        pos.z = m_OriginPosition.z;
        transform.position = pos;
    }

    public void OnDrop()
    {
        if (m_State != State.Serving)
            return;
        
        var eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        var canvas = Singleton<CanvasManager>.I.MainCanvas.gameObject;
        var graphicRaycaster = canvas.GetComponent<GraphicRaycaster>();
        var resultArray = new System.Collections.Generic.List<RaycastResult>();
        graphicRaycaster.Raycast(eventData, resultArray);

        if (resultArray.Count <= 0)
        {
            transform.position = m_OriginPosition;
            return;
        }

        // Only the first hit that is not the dish or a child of it decides the outcome; the dish
        // either goes to that customer or snaps back to its seat, as it does when no such hit is
        // found.
        int i = 0;
        for (; i < resultArray.Count; i++)
        {
            var go = resultArray[i].gameObject;
            if (go == gameObject)
                continue;
            
            if (go.transform.IsChildOf(transform))
                continue;
            
            // GetComponentsInParent includes the hit object itself and its ancestors; the nearest
            // customer that is not dumped is used.
            var allCustomer = resultArray[i].gameObject.transform.GetComponentsInParent<UI_Customer>();
            UI_Customer customer = null;
            foreach (var ctm in allCustomer)
            {
                if (!ctm.IsDumped)
                {
                    customer = ctm;
                    break;
                }
            }

            var serveAble = customer != null && customer.CanServing();
            
            if (!serveAble)
            {
                transform.position = m_OriginPosition;
            }
            else
            {
                Debug.LogWarning($"DeliverFood => (ID:{customer.ID} | Queue: {customer.QueueIndex} | In Queue Index: {customer.InQueueIndex})");
                DeliverFood(customer);
            }
            break;
        }   
        // Reached only when every hit was the dish itself or one of its children.
        if (i == resultArray.Count)
        {
            transform.position = m_OriginPosition;
        }
    }

    public void Disapper(Action onDisappear = null)
    {
        var colorShow = new Color(1, 1, 1, 1);
        var colorHide = new Color(1, 1, 1, 0);
        m_FoodImg.color = colorShow;
        (m_FoodImg.gameObject).Begin(0.3f).SetOnUpdate((factor) =>
        {
            m_FoodImg.color = Color.Lerp(colorShow, colorHide, factor);
        }).SetOnComplete(() =>
        {
            // The whole dish object is destroyed before the callback runs.
            Destroy(this.gameObject);
            onDisappear?.Invoke();
        }).Play();
    }

    private void DeliverFood(UI_Customer customer)
    {
        // The callback runs while the state is still Serving; Tasting is set only afterwards,
        // which also stops further drags and drops.
        OnDeliverDish?.Invoke(this, customer);
        Singleton<SoundManager>.I.PlaySound(SoundManager.SE.EAT_FOOD);
        UI_InGame.Instance.Recorder.RecordeRemoveDish(this);
        m_State = State.Tasting;
    }

    public void OnServeDish(int seatIndex)
    {
        m_State = State.Serving;
        // The position at this moment is where a failed drop returns the dish.
        m_OriginPosition = transform.position;
        SeatIndex = seatIndex;
        Singleton<SoundManager>.I.PlaySound(SoundManager.SE.SERVE_FOOD);
        // The added component checks once that the served dish sits under a seat anchor and
        // destroys it otherwise.
        gameObject.AddComponent<UI_DishEnsurance>();

        UI_InGame.Instance.Recorder.RecordServeDish(this);
    }

    public enum State
    {
        /// <summary>
        /// Cooking is set by Open, Serving by OnServeDish and Tasting by DeliverFood; MAX is not
        /// assigned here.
        /// </summary>
        Cooking,
        Serving,
        Tasting,
        MAX
    }
}
