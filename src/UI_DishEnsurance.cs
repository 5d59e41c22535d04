/*
 * Checks a served dish once, in LateUpdate, and destroys it unless its parent's name contains
 * Anchor Seat. Before the dish reaches Serving it keeps checking every frame, and after the check
 * it disables itself.
 */
using System;
using UnityEngine;

public class UI_DishEnsurance : MonoBehaviour
{
    private UI_Dish m_Dish;
    private Transform m_Trans;

    private bool m_HasChecked;
    private void Start()
    {
        m_Trans = transform;
        m_Dish = GetComponent<UI_Dish>();
    }

    private void LateUpdate()
    {
        if (m_HasChecked)
        {
            enabled = false;
            return;
        }

        if (m_Dish != null && m_Dish.DishState == UI_Dish.State.Serving)
        {
            if (!m_Trans.parent.name.Contains("Anchor Seat"))
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

            m_HasChecked = true;
        }
    }
}
