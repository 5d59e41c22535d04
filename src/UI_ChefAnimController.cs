/*
 * Turns each chef state into an animation by building a matching nested state object and calling
 * its Enter, after calling Exit on the previous one. The states choose clip names from the
 * player's chef level and dress id and play them through PlayAnim, which skips a clip that is
 * already current. Every frame the sprite that the Animator drives on a SpriteRenderer is copied
 * to a UI Image so it shows on the canvas.
 */
using System;
using UnityEngine;

public class UI_ChefAnimController : MonoBehaviour
{
    [SerializeField] private UI_Chef m_Chef;
    [SerializeField] private Animator m_Animator;
    [SerializeField] private SpriteRenderer m_Sprite;
    [SerializeField] private UnityEngine.UI.Image m_DispImage;

    /// <summary>
    /// The state requested before the current one; the Taping state checks it to tell a repeated
    /// tap from the first one.
    /// </summary>
    private UI_Chef.State m_PreChefState;
    private UI_Chef.State m_CurrChefState;
    private IState m_CurrState;
    private string m_CurrAnimation;

    private const string CHEF_ATLAS_NAME = "Chef";

    private const string NORMAL_SPRITE = "chef_00";
    private const string AWAKE_SPRITE = "chef_awake";

    public void ChangeState(UI_Chef.State chefState)
    {
        m_PreChefState = m_CurrChefState;
        m_CurrChefState = chefState;

        // The class is found by name, e.g. State.Cooking becomes
        // UI_ChefAnimController+ChefAnimState_Cooking; a state with no matching nested class makes
        // Type.GetType return null and the instance creation throw.
        var newState = (IState)Activator.CreateInstance( Type.GetType(("UI_ChefAnimController+ChefAnimState_" + chefState)) );

        newState.owner = this;

        if (m_CurrState != null)
        {
            m_CurrState.Exit();
        }

        m_CurrState = newState;
        m_CurrState.Enter();
    }
    
    public void PlayAnim(string anim)
    {
        // Repeating the same clip name does nothing, so re-entering a state does not replay its
        // animation.
        if (anim.Equals(m_CurrAnimation))
        {
            return;
        }

        m_CurrAnimation = anim;
        m_Animator.Play(anim);
    }

    public void StopAnim()
    {
        // Unlike PlayAnim, this skips the same-name check and always calls Animator.Play.
        m_CurrAnimation = "anim_chef_sleep";
        m_Animator.Play(m_CurrAnimation);
    }

    public void NotifyTapAnimFinish()
    {
        // Returns the animation to whatever state the chef holds after a tap, normally Cooking.
        ChangeState(m_Chef.ChefState);
    }

    // Update is called once per frame
    void Update ()
    {
        //to UI
        m_DispImage.sprite = m_Sprite.sprite;
        m_DispImage.SetNativeSize();
    }

    public class IState
    {
        public UI_ChefAnimController owner;

        public virtual void Enter(){}
        public virtual void Exit(){}
    }

    public class ChefAnimState_Idel : IState
    {
        public override void Enter()
        {
            base.Enter();
            
            owner.PlayAnim("anim_chef_sleep");
            
        }
    }

    public class ChefAnimState_Sleep : IState
    {
        public override void Enter()
        {
            base.Enter();
            owner.PlayAnim("anim_chef_sleep");
        }
    }

    public class ChefAnimState_Taping : IState
    {
        public override void Enter()
        {
            base.Enter();

            string animName = GetCookingAnim();

            int chefLevel = Singleton<GameApplication>.I.Player.chefLevel;
            // A tap that follows another Taping entry uses a level clip: levels 1–4 tap_01, 5–8
            // tap_02, 9 and above tap_03; a first tap, or a level below 1, keeps the cooking clip.
            // E.g. at level 3 without a dress, the first tap keeps anim_chef_nomal and the next
            // gives anim_chef_tap_01.
            if (1 <= chefLevel && chefLevel <= 4)
            {
                if (owner.m_PreChefState == UI_Chef.State.Taping)
                {
                    animName = "anim_chef_tap_01";
                }
            }
            else if (5 <= chefLevel && chefLevel <= 8)
            {
                if (owner.m_PreChefState == UI_Chef.State.Taping)
                {
                    animName = "anim_chef_tap_02";
                }
            }
            else if (9 <= chefLevel)
            {
                if (owner.m_PreChefState == UI_Chef.State.Taping)
                {
                    animName = "anim_chef_tap_03";
                }
            }

            owner.PlayAnim(animName);
        }
    }

    public class ChefAnimState_Awake : IState
    {
        public override void Enter()
        {
            base.Enter();
            owner.PlayAnim("anim_chef_awake");
        }
    }

    public class ChefAnimState_Cooking : IState
    {
        public override void Enter()
        {
            base.Enter();

            owner.PlayAnim(GetCookingAnim());
        }
    }

    /// <summary>
    /// Both inherit the idle entry, so the chef shows the sleep clip in these states too.
    /// </summary>
    public class ChefAnimState_CookingRest : ChefAnimState_Idel
    {

    }

    public class ChefAnimState_Idel_To_Sleep : ChefAnimState_Idel
    {

    }

    private static string GetCookingAnim()
    {
        // A dress overrides the level: dress 3 gives anim_chef_normal_dress_03 through the D2
        // format; without a dress, levels up to 4, up to 8 and above 8 map to three different
        // clips.
        if (Singleton<GameApplication>.I.Player.chefDressId > 0)
        {
            return string.Format("anim_chef_normal_dress_{0:D2}", Singleton<GameApplication>.I.Player.chefDressId);
        }
        else if (Singleton<GameApplication>.I.Player.chefLevel <= 4)
        {
            return "anim_chef_nomal";
        }
        else if (Singleton<GameApplication>.I.Player.chefLevel <= 8)
        {
            return "anim_chef_tap_01";
        }

        return "anim_chef_tap_02";
    }

  
}
