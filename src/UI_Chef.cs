/*
 * Drives the chef on the in-game screen through a small state machine: idle, a short countdown to
 * sleep, sleep, waking, and cooking. Setting ChefState always forwards the new state to
 * UI_ChefAnimController, which picks the animation. While cooking, FixedUpdate adds progress in
 * fixed steps and each tap adds one point. RefreshCooking updates the slider, reports progress to
 * the recorder and finishes the dish once progress reaches the food's point value. On finish the
 * chef either starts the next dish through UI_InGame or returns to idle, from which FixedUpdate
 * starts the sleep countdown, and the laborers list gets matching act, sleep, awake and flirt
 * calls.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class UI_Chef : MonoBehaviour
{
    private const float FLIP_HINT_TIME = 0.3f;

    /// <summary>
    /// Each member name must match a nested ChefAnimState_ class in UI_ChefAnimController, which
    /// builds the animation state from this name by reflection.
    /// </summary>
    public enum State
    {
        Idel = 0,
        Idel_To_Sleep = 1,
        Taping,
        Cooking,
        CookingRest,
        Awake,
        Sleep,
    }

    [SerializeField] private UI_ChefAnimController m_AnimController;

    [SerializeField] private RectTransform m_AnchorDish;
    [SerializeField] private UnityEngine.UI.Slider m_CookingSlider;
    [SerializeField] private Transform m_TapHintObject;

    private UI_Dish m_CookingDish;
    private Animator m_Animator;

    /// <summary>
    /// Time gathered toward the next FLIP_HINT_TIME cooking step; it is not reset when a new dish
    /// starts, so a partial interval carries over to the next dish.
    /// </summary>
    private float m_Delta = 0f;
    private float m_BaseSpeed = 0f;
    private float m_CurCookingValue = 0f;

    private float m_AwakeTime = 1f;
    private float IDEL_TO_SLEEP_TIME = 0.5f;

    private State m_State = State.Idel;
    public State ChefState
    {
        get { return m_State; }
        set
        {
            m_State = value;
            m_AnimController.ChangeState(m_State);
        }
    }

    private Action<UI_Dish> m_OnCookingComplete;

    private bool m_IsAvailable = false;

    private List<UI_Laborer> m_Labores = new List<UI_Laborer>();

    private Vector3 FLIP_HINT_TO = new Vector3(0, 100, 0);

    /// <summary>
    /// Must run before FixedUpdate does any work, since m_IsAvailable starts false; the Idel state
    /// set here begins the sleep countdown on the next fixed step.
    /// </summary>
    public void Open(int id, List<UI_Laborer> labores)
    {
        m_Labores = labores;
        ChefState = State.Idel;
        m_IsAvailable = true;
    }

    public bool IsCooking()
    {
        return ChefState == State.Cooking;
    }

    /// <summary>
    /// True in Idel and Idel_To_Sleep; a sleeping chef must be tapped awake and then wait out
    /// m_AwakeTime before a dish can start.
    /// </summary>
    public bool CanCook()
    {
        return ChefState != State.Cooking && ChefState != State.CookingRest && ChefState != State.Awake && ChefState != State.Sleep;
    }

    public void CookingDish(FoodDataConfig.Data food, float speed, Action<UI_Dish> onComplete, float cookingValue = 0f)
    {

        CancelInvoke("ChefSleep");

        // Starting a new dish discards any dish object still on the anchor, so only one dish is
        // shown at a time.
        if (m_CookingDish)
        {
            Destroy(m_CookingDish.gameObject);
        }

        Action action = delegate ()
        {
            ChefState = State.Cooking;
            Singleton<SoundManager>.I.PlaySound(SoundManager.SE.COOK_FOOD);

            m_BaseSpeed = speed;
            m_CurCookingValue = cookingValue;

            // Example: cookingValue 6 with food.point 20 starts the slider at 0.3.
            m_CookingSlider.value = m_CurCookingValue / (float)food.point;

            m_AnchorDish.gameObject.SetActive(true);
            m_CookingSlider.gameObject.SetActive(true);
            var dish = Singleton<GameApplication>.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", m_AnchorDish);
            dish.SeatIndex = -1;
            dish.Open(food);
            dish.transform.SetAsLastSibling();
            m_CookingDish = dish;

            m_OnCookingComplete = onComplete;

            // Reports the dish and its starting progress to the recorder, as RefreshCooking does
            // on every later change.
            UI_InGame.Instance.Recorder.RecordCookingDish(dish, cookingValue);

            foreach (var laborer in m_Labores)
            {
                laborer.LaborerAction();
            }
        };

        action();

		//if in tutorial
		if (Tutorial.IsCookingTuto())
		{
            // The tutorial check runs 0.1 seconds later through DelayCall rather than inside this
            // call.
            Singleton<DelayCall>.I.Add("InGame", () =>
            {
                UI_InGame.Instance.CheckTuto(Tutorial.Step.Cooking);
            }, 0.1f);
		}
    }

    public void ResumeCookingDish(FoodDataConfig.Data food, float speed, Action<UI_Dish> onComplete, float cookingValue)
    {
        // A fresh dish is created when none is shown or a different food was cooking; for the same
        // food only the progress is replaced and rechecked, which can finish the dish at once.
        if (m_CookingDish == null || food.id != m_CookingDish.Food.id)
        {
            CookingDish(food, speed, onComplete, cookingValue);
        }
        else
        {
            m_CurCookingValue = cookingValue;
            RefreshCooking();
        }
    }

    /// <summary>
    /// Clears the dish and slider without calling m_OnCookingComplete, then puts the chef straight
    /// to sleep.
    /// </summary>
    public void ResumeFinishCookingDish()
    {
        m_AnchorDish.gameObject.SetActive(false);
        m_CookingSlider.gameObject.SetActive(false);

        if (m_CookingDish)
        {
            Destroy(m_CookingDish.gameObject);
        }

        m_CookingDish = null;

        ChefSleepDirectlly();
    }

    private void ChefSleep()
    {
        // The call is delayed, so the state may have changed since it was scheduled; if cooking or
        // waking began meanwhile, the chef stays awake.
        if (ChefState != State.Idel_To_Sleep)
        {
            return;
        }

        ChefSleepDirectlly();

		//if in tutorial
		if (Tutorial.IsChefSleepTuto())
		{
			UI_InGame.Instance.CheckTuto(Tutorial.Step.ChefSleep);
		}
    }

    private void ChefSleepDirectlly()
    {
        CancelInvoke("Flirt");
        CancelInvoke("ChangeToNormal");
        ChefState = State.Sleep;

        foreach (var laborer in m_Labores)
        {
            laborer.LaborerSleep();
        }
    }

    public void ChefAwake()
    {
        ChefState = State.Awake;
        // After m_AwakeTime (1 second) the chef returns to Idel, from which FixedUpdate starts a
        // new sleep countdown unless a dish begins first.
        Invoke("ProcessAwakeDelay", m_AwakeTime);

        foreach (var laborer in m_Labores)
        {
            laborer.LaborerAwake();
        }
    }

    private void ProcessAwakeDelay()
    {
        ChefState = State.Idel;
    }

    private void PrepareForNexCooking()
    {
        ChefState = State.Idel;
    }

    public void OnClick()
    {
        // A tap wakes a sleeping chef, is ignored during the sleep countdown, and otherwise goes
        // to Flirt, which acts only while cooking.
        if (ChefState == State.Sleep)
        {
            ChefAwake();
            return;
        }
        if (ChefState == State.Idel_To_Sleep)
        {
            return;
        }
        Flirt();
    }

    private void Flirt()
    {
        if (ChefState != State.Cooking)
        {
            return;
        }

        // Only the animation switches to Taping; m_State stays Cooking, and
        // UI_ChefAnimController.NotifyTapAnimFinish later restores the animation from it.
        m_AnimController.ChangeState(State.Taping);
        if (IsCooking())
        {
            // Each tap adds one point, so a 20-point dish needs at most 20 taps.
            m_CurCookingValue += 1;
            RefreshCooking();
        }

        if (m_TapHintObject != null)
        {
            //Create one.
            GameObject hintObj = Instantiate(m_TapHintObject.gameObject) as GameObject;
            //Set the same position.
            var obj_t = hintObj.GetComponent<Transform>();
            // The clone takes the hint's parent, position and scale, then fades and moves toward
            // FLIP_HINT_TO over FLIP_HINT_TIME, and the tween's completion callback destroys it.
            obj_t.SetParent(m_TapHintObject.parent);
            obj_t.localPosition = m_TapHintObject.localPosition;
            obj_t.localScale = m_TapHintObject.localScale;
            hintObj.SetActive(true);

            //Animation.
            var img = obj_t.GetComponent<UnityEngine.UI.Image>();
            //Fade it.
            img.CrossFadeAlpha(0f, FLIP_HINT_TIME, false);
            //Move it.
            HOTween.To(obj_t, FLIP_HINT_TIME, new TweenParms()
                .Prop("localPosition", FLIP_HINT_TO)
                .OnComplete(delegate
                {
                //Destroy It.
                hintObj.SetActive(false);
                    Destroy(hintObj);
                }));
        }

        foreach (var laborer in m_Labores)
        {
            laborer.Flirt();
        }
    }

    private void FixedUpdate()
    {
        if (!m_IsAvailable) return;

        if (ChefState == State.Cooking)
        {
            m_Delta += Time.fixedDeltaTime;
            // Progress advances in whole steps of FLIP_HINT_TIME; with base speed 2 and SpeedAdd
            // 1, each step adds 0.3 × 3 = 0.9, and leftover time stays in m_Delta.
            if (m_Delta > FLIP_HINT_TIME)
            {
                m_CurCookingValue += FLIP_HINT_TIME * (m_BaseSpeed + UI_InGame.Instance.SpeedAdd);
                RefreshCooking();
                m_Delta -= FLIP_HINT_TIME;
            }
        }
        else if (ChefState == State.Idel)
        {
            // Switching to Idel_To_Sleep right away keeps this branch from scheduling ChefSleep
            // again on every fixed step.
            ChefState = State.Idel_To_Sleep;
            Singleton<DelayCall>.I.Add("Chef IDEL to Sleep", ChefSleep, IDEL_TO_SLEEP_TIME);
        }
    }

    private void RefreshCooking()
    {
        if (m_CookingDish == null) return;

        m_CookingSlider.value = m_CurCookingValue / (float)m_CookingDish.Food.point;

        UI_InGame.Instance.Recorder.RecordCookingDish(m_CookingDish, m_CurCookingValue);

        // Progress at or past the food's point value ends the dish.
        if (m_CurCookingValue >= (float)m_CookingDish.Food.point)
        {
            OnCookingFinish();
            return;
        }
    }

    private void OnCookingFinish()
    {
        m_AnchorDish.gameObject.SetActive(false);
        m_CookingSlider.gameObject.SetActive(false);

        if (m_OnCookingComplete != null)
        {
            // The callback receives the dish before the recorder removes it and before the
            // reference is cleared.
            m_OnCookingComplete(m_CookingDish);
        }

        UI_InGame.Instance.Recorder.RecordeRemoveDish(m_CookingDish);

        m_CookingDish = null;

        // If another dish can be cooked, UI_InGame starts it; otherwise Idel leads into the sleep
        // countdown.
        if (UI_InGame.Instance.CanCook())
        {
            UI_InGame.Instance.StartCookingDish();
        }
        else
        {
            ChefState = State.Idel;
        }
    }

    public void ChangeDress()
    {
        // Reassigning the same state reruns the animation controller's state entry, so a changed
        // dress id yields a new cooking animation name.
        ChefState = ChefState;
    }
}
