/*
 * Holds the serving seats for finished dishes, limited to a count set by Open. Placing a dish
 * reparents it to a seat anchor and slides it into place. Only when that slide ends does the seat
 * become servable and the dish enter its serving state, and DeliverDish later empties the seat and
 * hands the dish out.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class UI_DishBar : MonoBehaviour
{
    [System.Serializable]
    public class DishSeat
    {
        public RectTransform m_AnchorDish;

        private UI_Dish m_Dish;
        
        private bool m_CanEating;

        public UI_Dish Dish
        {
            get { return m_Dish; }
        }
        
        public bool IsEmpty()
        {
            return m_Dish == null;
        }

        public bool CanServing()
        {
            return m_CanEating && !IsEmpty();
        }

        public void PlaceDish(UI_Dish dish, int seatIndex, System.Action placeFinish = null)
        {
            m_Dish = dish;
            var dishT = dish.transform as RectTransform;
            var dishPos = dishT.position;
            // Reparenting without keeping world position, then restoring it, lets the tween start
            // from where the dish was on screen.
            dishT.SetParent(m_AnchorDish, false);
            dishT.position = dishPos;
            
            HOTween.To(dishT, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero)
                .OnComplete(new TweenDelegate.TweenCallback(() =>
                {
                    // Until this runs the seat is occupied but not servable, so a dish still
                    // sliding cannot be delivered.
                    m_CanEating = true;
                    dish.OnServeDish(seatIndex);
                    placeFinish?.Invoke();
                })));   
        }

        public UI_Dish DeliverForEating()
        {
            if (!CanServing())
                return null;
            
            m_CanEating = false;
            var d = m_Dish;
            m_Dish = null;
            return d;
        }

        public void Clear()
        {
            if (m_Dish != null)
                Destroy(m_Dish.gameObject);
            
            m_Dish = null;
            m_CanEating = false;
        }
    }
    
    [SerializeField] private List<DishSeat> m_DishSeats;

    /// <summary>
    /// Stays zero until Open is called, so CanPlaceDish is false before then.
    /// </summary>
    private int m_MaxServingNum;

    public int CurrDishCount
    {
        get { return m_DishSeats.FindAll(seat=>!seat.IsEmpty()).Count; }
    }

    public List<DishSeat> DishSeats
    {
        get { return m_DishSeats; }
    }

    public void Open(int servingNum)
    {
        m_MaxServingNum = servingNum;
    }

    public bool CanPlaceDish()
    {
        return CurrDishCount < m_MaxServingNum;
    }

    public bool PlaceDish(UI_Dish dish, System.Action placeFinish = null)
    {
        if (dish == null)
            return false;
        
        if (!CanPlaceDish())
            return false;
        
        // Only the first m_MaxServingNum seats are searched, and the first empty one takes the
        // dish.
        for (int i = 0; i <= m_MaxServingNum - 1; i++)
        {
            if (m_DishSeats[i].IsEmpty())
            {
                m_DishSeats[i].PlaceDish(dish, i, placeFinish);
                break;
            }
        }

        return true;
    }

    public bool PlaceDishAtSeat(UI_Dish dish, int seatIndex, System.Action placeFinish = null)
    {
        if (dish == null)
            return false;
        
        if (!CanPlaceDish())
            return false;

        // The bounds check uses the full seat list, while capacity is still checked against the
        // serving count.
        if (m_DishSeats.Count <= seatIndex || seatIndex < 0)
            return false;

        var seat = m_DishSeats[seatIndex];
        if (!seat.IsEmpty())
        {
            Debug.LogError("Can not place dish to not empty seat");
            return false;
        }
        
        seat.PlaceDish(dish, seatIndex, placeFinish);
        return true;
    }
    
    public UI_Dish DeliverDish(UI_Dish dish)
    {
        var dishSeat =  m_DishSeats.Find(ds => ds.Dish == dish);
        
        // Returns null when the seat holding the dish is not servable yet, leaving the seat
        // unchanged.
        return  dishSeat.DeliverForEating();
    }

    public void Clear()
    {
        foreach (var seat in DishSeats)
        {
            if (seat == null)
                continue;

            seat.Clear();
        }
    }
}
