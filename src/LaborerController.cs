/*
 * Holds a serialized laborer image reference; Open has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaborerController : MonoBehaviour
{
    [SerializeField]
    private Image m_LaborerImg;

    public void Open()
    {
    }
}
