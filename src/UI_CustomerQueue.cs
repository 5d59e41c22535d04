/*
 * Keeps one line of customer UI objects, serves only the front one, and turns a consumed dish into
 * flying coin visuals. Push adds customers at staggered x offsets and, when the queue goes from
 * empty to one, shows the front customer's requested dish. ConsumeDish runs a coroutine that pays,
 * fades the dish and the customer, then repositions the rest and shows the next request. Payment
 * splits an amount into coin denominations and flies each coin from the customer to a random point
 * of the pay area. Open must be called before paying, since coins are parented to and placed
 * inside the pay area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CustomerQueue : MonoBehaviour
{
    [SerializeField] private RectTransform m_AnchorDish;
    [SerializeField] private Image m_BonusImage;

    private float m_YOffset = 15f;
    private float m_XOffset = 15f;
    /// <summary>
    /// Cycle of x directions for successive customers: centred, left, right, so with the 15 offset
    /// the positions go 0, -15, +15, 0 and so on.
    /// </summary>
    private int[] m_PosXOffsetSign = new[]{0, -1, 1};
    /// <summary>
    /// Next slot in m_PosXOffsetSign; it keeps advancing across pushes and is reset only by
    /// RepositionCustomers.
    /// </summary>
    private int m_SignIndex;
    
    private RectTransform m_PayArea;
    
    private List<UI_Customer> m_Customers = new List<UI_Customer>();

    public int m_Index;
    
    /// <summary>
    /// Icon of the dish the front customer asked for; PayForDish compares the served dish against
    /// it to decide the bonus.
    /// </summary>
    private UI_Dish m_CalledDish;
    /// <summary>
    /// Coins are made only for powers of ten from 10^1 upwards; above 10^4 each unit of the leading
    /// digit becomes a separate one-coin and no five-coin is used.
    /// </summary>
    private const int EXPONENT_MIN = 1;
    private const int EXPONENT_MAX = 4;

    private const int MANTISSA_ONE = 1;  
    private const int MANTISSA_FIVE = 5;

    public RectTransform PayArea
    {
        get { return m_PayArea ; }
        set{ m_PayArea = value ;}
    }
    
    public void Open(int queueIndex, RectTransform payArea)
    {
        m_Index = queueIndex;
        m_PayArea = payArea;
    }

    public void Push(UI_Customer ctm)
    {
        if (ctm == null)
            return;
        
        ctm.Queue = this;
        m_Customers.Add(ctm);
        // The first customer in an empty queue is at once the front one, so its requested dish is
        // shown now; later pushes wait for their turn.
        if (m_Customers.Count == 1)
            OnNewCustomerTurn();

        var rt = ctm.GetComponent<RectTransform>();
        // Becoming the first sibling draws the newcomer behind the customers already queued.
        rt.SetAsFirstSibling();
        var targetPos = new Vector3(m_PosXOffsetSign[m_SignIndex] * m_XOffset, 0, 0);
        m_SignIndex = (m_SignIndex+1) % m_PosXOffsetSign.Length;
        rt.localPosition = targetPos;

        UI_InGame.Instance.NotifyCustomerNumChanged();

        if (UI_InGame.Instance.NumCurrCustomer > Singleton<GameApplication>.I.Player.CustomMaxNum)
        {
            Debug.LogError("The num of customer is to large");
        }
    }
    
    public int GetCustomerCount()
    {
        return m_Customers.Count;
    }

    public void ConsumeDish(UI_Customer customer, UI_Dish dish, Action onComplete)
    {
        // Only the front customer can consume; calls for anyone else return without running
        // onComplete.
        if (customer != m_Customers[0])
            return;
        
        if (dish == null)
            return;

        StartCoroutine(ProcessConsumeDish(customer, dish, onComplete));
    }

    private IEnumerator ProcessConsumeDish(UI_Customer customer, UI_Dish dish, Action onComplete)
    {
        // Paying runs first because it compares the dish against m_CalledDish, which is destroyed
        // at the end of this coroutine.
        PayForDish(dish, customer);

        // Wait for pay arrive customer
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Two animations, the dish fade and the customer exit, must both finish before onComplete
        // runs; each callback decrements this shared counter.
        int count = 2;
        dish.Disapper(() =>
        {
            count --;
            if (count <= 0)
                onComplete?.Invoke();
        });
            
        // Removing the customer before its exit animation means RepositionCustomers and
        // OnNewCustomerTurn, run in that callback, already see the next customer at the front.
        m_Customers.RemoveAt(0);
        
        customer.ConsumeDish(dish);
        customer.Disappear(1, () =>
            {
                RepositionCustomers();
                Destroy(customer.gameObject);
                OnNewCustomerTurn();
                count --;
                if (count <= 0)
                    onComplete?.Invoke();
            });
        
        UI_InGame.Instance.Recorder.RecordRemoveCustomer(customer);
        UI_InGame.Instance.NotifyCustomerNumChanged();

        // The called-dish icon is removed now, while the next customer's request appears only
        // after the exit animation finishes.
        if (m_CalledDish != null)
        {
            Destroy(m_CalledDish.gameObject);
            m_AnchorDish.gameObject.SetActive(false);
        }
    }

    private void PayForDish(UI_Dish dish, UI_Customer customer)
    {
        int payMoney = dish.Food.value;
        bool isCalledDish = false;
        if (m_CalledDish != null && m_CalledDish.Food.id == dish.Food.id)
        {
            isCalledDish = true;
            // For a called dish the paid amount becomes this percentage of the value, rounded to a
            // multiple of ten: with value 120 and a setting of 150, 120 * 1.5 = 180, 180 / 10 =
            // 18, so 180 is paid.
            int bonusMoney =
                Mathf.RoundToInt(payMoney * (ConfigManager.I.OtherDataConfig.CustomerCallDishBonus / 100f));
            bonusMoney = Mathf.RoundToInt(bonusMoney / 10f) * 10;
            payMoney = bonusMoney;
        }
        
        PayMoney(payMoney, customer.transform.position, ()=>
        {
            if (Tutorial.IsPayDishTuto())
            {
                UI_InGame.Instance.CheckTuto(Tutorial.Step.PayDish);
            }
        });
        
        if (isCalledDish)
        {
            // The bonus image rises 100 units from its anchor over 0.8 seconds and hides itself
            // when done.
            m_BonusImage.gameObject.SetActive(true);
            m_BonusImage.transform.localPosition = Vector3.zero;
            var fromPos = Vector3.zero;
            var toPos = Vector3.up * 100;
            m_BonusImage.gameObject.Begin(0.8f)
                .SetOnUpdate((factor) =>
                {
                    m_BonusImage.transform.localPosition = Vector3.Lerp(fromPos, toPos, factor);
                })
                .SetOnComplete(() =>
                {
                    m_BonusImage.gameObject.SetActive(false);
                })
                .Play();
        }
    }
    
    public void PayMoney(int money, Vector3 fromPos, Action onFinish = null)
    {
        // Each coin is spawned at fromPos and tweened over 0.3 seconds to a random point in the
        // pay area, starting 0.1 seconds after the previous coin.
        var coinDatas = new List<UI_Coin.CoinData>();
        CreateCoins(money, coinDatas);

        // An amount that yields no coins, such as anything below 10, returns here and onFinish is
        // never invoked.
        if (coinDatas.Count <= 0)
            return;
        
        float flyInterval = 0.1f;
        Vector3 posOffset = Vector3.zero;
        // Counts coins still flying; onFinish runs when the last one lands and is recorded.
        int count = 0;
        Action<UI_Coin, Vector3, float> action = (coin, targetPos, flyDelay) =>
        {
            coin.gameObject.Begin(0.3f)
                .SetOnUpdate((factor) =>
                {
                    coin.transform.position = Vector3.Lerp(fromPos, targetPos, factor);
                })
                .SetDelay(flyDelay)
                .SetOnComplete(() =>
                {
                    UI_InGame.Instance.Recorder.RecordAddCoin(coin);
                    count --;
                    if (count <= 0 && onFinish != null)
                        onFinish();
                })
                .Play();
        };
        
        for (int i = 0; i < coinDatas.Count; i++)
        {
            var coin = Singleton<GameApplication>.I.InitiateWithParent<UI_Coin>(GameApplication.Path.PATH_PREFAB_UI + "UI_Coin", m_PayArea);
            coin.Open(coinDatas[i], m_Index);

            var randomX = UnityEngine.Random.Range(-1f * m_PayArea.rect.width / 2, m_PayArea.rect.width / 2);
            var randomY = UnityEngine.Random.Range(-1f * m_PayArea.rect.height / 2, m_PayArea.rect.height / 2);
            var targetPos = new Vector3(posOffset.x + randomX, posOffset.y + randomY, 0);
            // The random point is up to half the rect's width and height from the pay area's
            // origin, converted to world space because the tween moves transform.position.
            targetPos = m_PayArea.TransformPoint(targetPos);
            
            coin.transform.position = fromPos;
            count ++;
            
            action(coin, targetPos, flyInterval * i);
        }
    }

    private void CreateCoins(int money, List<UI_Coin.CoinData> result)
    {
        // Decimal digit count minus one gives the power of ten of the leading digit, so 1234 gives
        // 3; one-digit amounts stop the recursion, so the ones digit never becomes a coin.
        int exponent = money.ToString().Length - 1;

        if (exponent < EXPONENT_MIN)
            return;

        int mantissa = Mathf.FloorToInt(money/Mathf.Pow(10, exponent));
        // Example 1234: mantissa 1 gives one (1,3) coin and leaves 234, which gives two (1,2)
        // coins and leaves 34, which gives three (1,1) coins and leaves 4, which yields nothing.
        int remainningMoney = Mathf.FloorToInt(money- mantissa*Mathf.Pow(10, exponent));

        if (exponent > EXPONENT_MAX)
        {
            for (int i = 0; i < mantissa; i++)
            {
                var coin = new UI_Coin.CoinData(MANTISSA_ONE, exponent);
                result.Add(coin);
            }
        
            CreateCoins(remainningMoney, result);
            return;
        }

        // Digits 5 to 9 use one five-coin plus one-coins for the rest, so 70 gives (5,1) and two
        // (1,1).
        if (mantissa >= MANTISSA_FIVE)
        {
            var coin = new UI_Coin.CoinData(MANTISSA_FIVE, exponent);
            result.Add(coin);
            mantissa -= MANTISSA_FIVE;
        }

        if (mantissa >= 1)
        {
            for (int i = 0; i < mantissa; i++)
            {
                var coin = new UI_Coin.CoinData(MANTISSA_ONE, exponent);
                result.Add(coin);
            }
        }
        
        CreateCoins(remainningMoney, result);
    }

    private void RepositionCustomers()
    {
        // Layout restarts from the centred slot, so the remaining customers go 0, -15, +15 in
        // queue order.
        m_SignIndex = 0;
        for (int i = 0; i < m_Customers.Count; i++)
        {
            var customer = m_Customers[i];
            var targetPos = new Vector3(m_PosXOffsetSign[m_SignIndex] * m_XOffset, 0, 0);
            m_SignIndex = (m_SignIndex+1) % m_PosXOffsetSign.Length;
            customer.transform.localPosition = targetPos;
        }   
    }
    public bool CanBeServing(UI_Customer customer)
    {
        return m_Customers.Count > 0 && m_Customers[0] == customer;
    }

    public void OnNewCustomerTurn()
    {
        if (m_Customers.Count < 1)
            return;

        if (m_CalledDish != null)
        {
            Destroy(m_CalledDish.gameObject);
            m_CalledDish = null;
        }

        // Only the first entry of CallDishs is shown; if its food data is missing, the anchor
        // keeps its current visibility and no icon is created.
        if (m_Customers[0].HasCallDish)
        {
            var foodData = ConfigManager.I.FoodDataConfig.GetData(m_Customers[0].CallDishs[0]);
            if (foodData == null)
                return;
            
            m_AnchorDish.gameObject.SetActive(true);
            m_CalledDish = Singleton<GameApplication>.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", m_AnchorDish);
            m_CalledDish.transform.localScale = Vector3.one * 0.8f;
            m_CalledDish.Open(foodData);
        }
        else
        {
            m_AnchorDish.gameObject.SetActive(false);
        }
    }
}
