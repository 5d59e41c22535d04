/*
 * Represents one clickable coin whose value is mantissa × 10^exponent and whose sprite is chosen
 * from that value, and splits an amount of money into such coins. Clicking plays a sound and asks
 * UI_InGame to collect the pool the coin came from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Coin : MonoBehaviour
{
    const int EXPONENT_MIN = 1;
    const int EXPONENT_MAX = 4;

    const int MANTISSA_ONE = 1;
    const int MANTISSA_FIVE = 5;

    [Serializable]
    public class CoinData
    {
        public int mantissa;
        public int exponent;

        public CoinData(int m, int e)
        {
            mantissa = m;
            exponent = e;
        }

        public int GetValue()
        {
            return Mathf.FloorToInt(mantissa * Mathf.Pow(10, exponent));
        }
    }

    [SerializeField] private UnityEngine.UI.Image m_Image;

    private CoinData m_Data;
    public CoinData Data { get { return m_Data; } }
    private int m_CoinPoolIndex;
    public int CoinPoolIndex { get { return m_CoinPoolIndex; } }

    private bool m_IsCollected = false;
    public void Open( CoinData data, int poolIndex )
    {
        if (data == null) return;

        m_Data = data;
        m_CoinPoolIndex = poolIndex;

        // The sprite name uses the full value, e.g. mantissa 5 and exponent 2 load coin_500.
        m_Image.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Coin", "coin_" + data.GetValue(), false);
        m_Image.SetNativeSize();
    }

    public void OnClick()
    {
        Singleton<SoundManager>.I.PlaySound(SoundManager.SE.PAY);
		UI_InGame.Instance.NotifyCollectCoinsFromPool(CoinPoolIndex);
    }

    public void Disappear()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    static public void CreateCoins(int money, List<CoinData> result)
    {
        // digit is the power of ten of the leading digit; amounts below 10, including 0, give no
        // coins, so the ones digit of an amount is dropped.
        var digit = money.ToString().Length - 1;

        if(digit < EXPONENT_MIN)
        {
            return;
        }

        var mantissa = Mathf.FloorToInt(money / Mathf.Pow(10, digit));
        var remainder = Mathf.FloorToInt(money - mantissa * Mathf.Pow(10, digit));

        // At 100000 and above only 1 × 10^digit coins are used, one for each unit of the leading
        // digit.
        if(digit > EXPONENT_MAX)
        {
            for(int i = 0; i < mantissa; i++)
            {
                CoinData data = new CoinData(MANTISSA_ONE, digit);
                result.Add(data);
            }

            CreateCoins(remainder, result);

            return;
        }

        // Below that, a leading digit of 5–9 yields one five-coin plus the rest as ones. E.g. 1270
        // gives 1000, 100, 100, 50, 10, 10, and the 0 left for the ones digit ends the recursion.
        if(mantissa >= MANTISSA_FIVE)
        {
            CoinData data = new CoinData(MANTISSA_FIVE, digit);
            result.Add(data);
            mantissa -= MANTISSA_FIVE;
        }

        if (mantissa >= MANTISSA_ONE)
        {
            for (int i = 0; i < mantissa; i++ )
            {
                CoinData data = new CoinData(MANTISSA_ONE, digit);
                result.Add(data);
            }
        }

        CreateCoins(remainder, result);

        return;
    }
}
