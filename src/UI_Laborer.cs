/*
 * Shows a laborer whose animator plays states named from its id, and sizes its click area to match
 * the image. Open sets the id and the owning chef and wakes the laborer; clicks are passed on to
 * the chef.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Laborer : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;
    [SerializeField]
    private RectTransform m_ImageTrans;
    [SerializeField]
    private Animator m_ActionAnimator;
    [SerializeField]
    private UI_AnimEvent m_AnimEvent;
    [SerializeField]
    private RectTransform m_ClickMask;

    private UI_Chef m_Chef;

    private bool m_IsSleep = false;

    private int m_Id = 1;

    /// <summary>
    /// The id is padded to two digits, so id 2 gives "laborer_02_action"; the animator needs states
    /// with these names.
    /// </summary>
    private string Anm_Action { get { return string.Format("laborer_{0:D2}_action", m_Id); } }
    private string Anm_Tap_Action { get { return string.Format("laborer_{0:D2}_tap_action", m_Id); } }
    private string Anm_Awake { get { return string.Format("laborer_{0:D2}_awake", m_Id); } }
    private string Anm_Sleep { get { return string.Format("laborer_{0:D2}_sleep", m_Id); } }

    private Action OnClick { get; set; }

    public void Open(UI_Chef chef, int id)
    {
        m_Id = id;
        m_Chef = chef;
        m_ActionAnimator.enabled = true;
        LaborerAwake();
    }

    public void Update()
    {
        Vector2 size = Vector2.zero;
        size.x = m_ImageTrans.sizeDelta.x;
        size.y = m_ImageTrans.sizeDelta.y;
        // While awake, ids 2 and 4 get a click area 120 and 100 units shorter than the image;
        // asleep, it keeps the full size.
        if (!m_IsSleep)
        {
            if(m_Id==2)
            {
                size.y -= 120;
            }

            if (m_Id == 4)
            {
                size.y -= 100;
            }
        }
        
        m_ClickMask.sizeDelta = size;
    }

    public void Flirt()
    {
        m_ActionAnimator.Play(Anm_Tap_Action);
    }

    public void LaborerAwake()
    {
        m_ActionAnimator.Play(Anm_Awake);
        m_IsSleep = false;
    }

    public void LaborerSleep()
    {
        m_ActionAnimator.Play(Anm_Sleep);
        m_IsSleep = true;
    }

	public void LaborerAction()
	{
		m_ActionAnimator.Play(Anm_Action);
	}
    
    public void OnClickLaborer()
    {
        // Does nothing until Open has set a chef.
        if(m_Chef != null)
            m_Chef.OnClick();
    }
}
