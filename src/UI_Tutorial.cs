/*
 * Drives a step-by-step tutorial overlay: Open picks a nested handler class by the current
 * Tutorial.Step name, and that handler lays out a darkening mask with a highlighted circle, a
 * pointing finger and paged text. Button clicks go through OnButton to the handler, which counts
 * pages in innerStep and reads each page's text from the tutorial config. Some handlers hide the
 * whole panel and pass a continuation to a caller-supplied trigger, resuming when it is called.
 * When the pages run out, Finish sets Tutorial.CurrentStep to the handler's NextStep, resumes the
 * game and runs the finish callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tutorial : MonoBehaviour
{
  /// <summary>
  /// Base handler that subclasses override for layout, click handling and NextStep. SetOwner must
  /// run before any other member, since every member reads m_Owner.
  /// </summary>
  private class TutoImpl
  {
    protected UI_Tutorial m_Owner;
    /// <summary>
    /// Pages shown so far within this step; the config entry for the current page is keyed by
    /// CurrentStep plus this offset.
    /// </summary>
    protected int innerStep;
    public void SetOwner(UI_Tutorial owner)
    {
      m_Owner = owner;
    }
    public virtual void SetupTutoUI()
    {
    }
    public virtual void OnClickMask()
    {
    }
    public virtual Tutorial.Step NextStep()
    {
      return Tutorial.Step.NotTutorial;
    }
    /// <summary>
    /// Pages are the enum values from CurrentStep up to, but not including, NextStep. For example,
    /// if CurrentStep's underlying value were 5 and NextStep returned 8, pages 5, 6 and 7 would
    /// show, and the third advance (5 + 3 &gt;= 8) would finish.
    /// </summary>
    protected virtual bool IsFinish()
    {
      return (Tutorial.CurrentStep + innerStep) >= NextStep();
    }
    /// <summary>
    /// A click while text is still typing only completes it, so a second click is needed to
    /// advance. Finish runs once the last page is passed; otherwise the next page's text is loaded.
    /// </summary>
    public virtual void OnClickArrow()
    {
      if (m_Owner.m_TutoText.IsFlying)
      {
        m_Owner.m_TutoText.FlushTextComplete();
        return;
      }
      innerStep++;
      if (IsFinish())
      {
        m_Owner.Finish();
      }
      else
      {
        RefreshTutoText();
      }
    }
    /// <summary>
    /// Missing config data shows an empty page, and both upper and lower case &lt;br&gt; tags
    /// become line breaks.
    /// </summary>
    protected void RefreshTutoText()
    {
      if (m_Owner.m_TutoText.IsFlying)
      {
        m_Owner.m_TutoText.FlushTextComplete();
        return;
      }
      TutorialConfig.Data data = ConfigManager.I.TutoConfig.GetData((int)(Tutorial.CurrentStep + innerStep));
      string text = ((data == null) ? string.Empty : data.text);
      text = text.Replace("<br>", "\n").Replace("<BR>", "\n");
      m_Owner.m_TutoText.SetText(text);
    }
  }

  /// <summary>
  /// Text-only steps: the mask covers the screen with a zero-radius hole, so there is no highlight
  /// and IsClickLightCircle is false. A click anywhere on the mask acts like the arrow.
  /// </summary>
  private class TutoTextImpl : TutoImpl
  {
    public override void SetupTutoUI()
    {
      m_Owner.m_Mask.gameObject.SetActive(true);
      m_Owner.m_Finger.gameObject.SetActive(false);
      m_Owner.m_AnchorTutoTextObj.SetActive(true);
      RefreshTutoText();
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0f);
    }
    public override void OnClickMask()
    {
      OnClickArrow();
    }
  }

  /// <summary>
  /// Steps that highlight a spot. The spot comes from the KEY_CIRCLE_POS parameter as a viewport
  /// coordinate (0 to 1 per axis) and defaults to zero, the bottom-left corner.
  /// </summary>
  private class TutoLightImpl : TutoTextImpl
  {
    public override void SetupTutoUI()
    {
      m_Owner.m_Mask.gameObject.SetActive(true);
      m_Owner.m_Finger.gameObject.SetActive(true);
      m_Owner.m_AnchorTutoTextObj.SetActive(true);
      Vector3 startPos = Vector3.zero;
      if (m_Owner.m_Params.Contains(KEY_CIRCLE_POS))
      {
        startPos = (Vector3)m_Owner.m_Params[KEY_CIRCLE_POS];
      }
      // Converts the viewport point to world space through the canvas camera, then into the local
      // space of the finger anchor's parent, so subclasses can offset the finger in local units
      // from the highlighted spot.
      Vector3 baseFingerPos = m_Owner.m_AnchorFingerObj.transform.parent.InverseTransformPoint(Singleton<CanvasManager>.I.CanvasCamera.ViewportToWorldPoint(startPos));
      SetupLightUI(startPos, baseFingerPos);
      RefreshTutoText();
    }
    /// <summary>
    /// Hook for subclasses to set the circle's shader values and place the finger and text; the
    /// base leaves the material as it was.
    /// </summary>
    protected virtual void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
    }
  }

  private class GameIntro_TutoImpl : TutoTextImpl
  {
    /// <summary>
    /// Makes the KEY_CLICK_TRIGGER action fire only once, before the base advance, even when the
    /// first click was used up completing typing text and innerStep stayed 0.
    /// </summary>
    private bool m_HasSpawn;
    public override void SetupTutoUI()
    {
      base.SetupTutoUI();
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override void OnClickArrow()
    {
      if (innerStep == 0 && !m_HasSpawn)
      {
        m_HasSpawn = true;
        if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
        {
          Action action = (Action)m_Owner.m_Params[KEY_CLICK_TRIGGER];
          if (action != null)
          {
            action();
          }
        }
      }
      base.OnClickArrow();
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.Cooking;
    }
  }

  private class Cooking_TutoImpl : TutoTextImpl
  {
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.ChefIntro;
    }
  }

  private class ChefIntro_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.15f);
      // The circle scale is multiplied by the screen aspect ratio, and IsClickLightCircle divides
      // the vertical hit range by this same value.
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, 0.6f * m_Owner.BASE_SCALE);
      // The finger sits 150 local units left of the spot, rotated 270 degrees about z.
      baseFingerPos.x -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.BenchInto;
    }
  }

  private class BenchInto_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
      // The finger sits 150 units left of and 150 units above the spot, rotated 235 degrees, with
      // the text box moved to the upper position.
      baseFingerPos.x -= 150f;
      baseFingerPos.y += 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 235f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_UP;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.MadeDish;
    }
  }

  private class MadeDish_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
      baseFingerPos.x -= 150f;
      baseFingerPos.y += 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 235f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_UP;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.PayDish;
    }
  }

  private class PayDish_TutoImpl : TutoTextImpl
  {
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.CallDish;
    }
  }

  private class CallDish_TutoImpl : TutoTextImpl
  {
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.Feed;
    }
  }

  private class Feed_TutoImpl : TutoTextImpl
  {
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.GoldIntro;
    }
  }

  private class GoldIntro_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      // The scale is five times the aspect ratio, so the vertical hit range is radius / (5 *
      // BASE_SCALE). On a 1080 by 1920 screen that is 0.2 / 8.89, about 0.0225 of the viewport
      // height.
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, 5f * m_Owner.BASE_SCALE);
      baseFingerPos.y -= 70f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.LevelIntro;
    }
  }

  private class LevelIntro_TutoImpl : GoldIntro_TutoImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      // The base places everything, then the radius and scale are overwritten. Vector3 is a
      // struct, so the base call did not change this baseFingerPos, and the finger ends 100 units
      // below the spot, not 170.
      base.SetupLightUI(basePos, baseFingerPos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, 3f * m_Owner.BASE_SCALE);
      baseFingerPos.y -= 100f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.ChefSleep;
    }
  }

  private class ChefSleep_TutoImpl : TutoTextImpl
  {
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.AwakeChef;
    }
  }

  /// <summary>
  /// Reuses ChefIntro's finger and text layout but replaces its circle size and scale, and hides
  /// the arrow until the highlighted spot is clicked.
  /// </summary>
  private class AwakeChef_TutoImpl : ChefIntro_TutoImpl
  {
    private bool m_HasWake;
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      base.SetupLightUI(basePos, baseFingerPos);
      m_Owner.m_Arrow.SetActive(false);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
    }
    /// <summary>
    /// Before waking, only a mask click inside the circle counts. m_HasWake is set before
    /// OnClickArrow because the override below ignores clicks until then. The trigger runs after
    /// the page advance, which may already have called Finish if no pages remain.
    /// </summary>
    public override void OnClickMask()
    {
      if (m_HasWake)
      {
        OnClickArrow();
        return;
      }
      if (!m_Owner.IsClickLightCircle())
      {
        return;
      }
      m_Owner.m_Arrow.SetActive(true);
      m_HasWake = true;
      OnClickArrow();
      if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
      {
        Action action = (Action)m_Owner.m_Params[KEY_CLICK_TRIGGER];
        if (action != null)
        {
          action();
        }
      }
    }
    /// <summary>
    /// Arrow and text clicks are ignored until the chef is woken.
    /// </summary>
    public override void OnClickArrow()
    {
      if (!m_HasWake)
      {
        return;
      }
      base.OnClickArrow();
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.MenuIntro;
    }
  }

  /// <summary>
  /// Three highlighted phases (innerStep 0, 1 and 2) each need a click inside the circle. The panel
  /// then hides, and KEY_CLICK_TRIGGER, here an Action&lt;int, Action&gt;, receives the phase
  /// number and a continuation. The continuation reshows the panel, moves the highlight and
  /// advances one page. Pages 3 and 4 are plain text.
  /// </summary>
  private class MenuIntro_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_Arrow.SetActive(false);
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    private void SetupStep1UI()
    {
      // The shop icon's world position is converted to viewport space for the shader, and back
      // into finger-anchor local space for the finger.
      Vector3 viewportPos = Singleton<CanvasManager>.I.CanvasCamera.WorldToViewportPoint(Singleton<GameApplication>.I.Menu.m_ShopIcon.transform.position);
      Vector3 baseFingerPos = m_Owner.m_AnchorFingerObj.transform.parent.InverseTransformPoint(Singleton<CanvasManager>.I.CanvasCamera.ViewportToWorldPoint(viewportPos));
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, viewportPos);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_DOWN;
      // Completes the text before ProcessNext runs; otherwise the base OnClickArrow would spend
      // the advance on flushing typing text, and innerStep would not move.
      m_Owner.m_TutoText.FlushTextComplete();
    }
    private void SetupStep2UI()
    {
      Vector3 viewportPos = Singleton<CanvasManager>.I.CanvasCamera.WorldToViewportPoint(Singleton<GameApplication>.I.Menu.MenuShop.Shops[1].transform.position);
      Vector3 baseFingerPos = m_Owner.m_AnchorFingerObj.transform.parent.InverseTransformPoint(Singleton<CanvasManager>.I.CanvasCamera.ViewportToWorldPoint(viewportPos));
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, viewportPos);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_UP;
      m_Owner.m_TutoText.FlushTextComplete();
    }
    private void SetupStep3UI()
    {
      // Hiding the finger and setting the radius to zero leaves a plain darkened screen for the
      // remaining text pages, which cases 3 and 4 advance on any mask click.
      m_Owner.m_AnchorFingerObj.SetActive(false);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0f);
      m_Owner.m_TutoText.FlushTextComplete();
    }
    public override void OnClickMask()
    {
      switch (innerStep)
      {
        case 0:
          // A click outside the circle does nothing. If no trigger is registered, the panel stays
          // up and the phase does not advance.
          if (!m_Owner.IsClickLightCircle())
          {
            break;
          }
          if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
          {
            Action<int, Action> trigger = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
            // The whole panel stays inactive from here until the trigger calls the continuation.
            m_Owner.gameObject.SetActive(false);
            if (trigger != null)
            {
              trigger(innerStep, delegate
              {
                m_Owner.gameObject.SetActive(true);
                SetupStep1UI();
                ProcessNext();
              });
            }
          }
          break;
        case 1:
          if (!m_Owner.IsClickLightCircle())
          {
            break;
          }
          if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
          {
            Action<int, Action> trigger = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
            m_Owner.gameObject.SetActive(false);
            if (trigger != null)
            {
              trigger(innerStep, delegate
              {
                m_Owner.gameObject.SetActive(true);
                SetupStep2UI();
                ProcessNext();
              });
            }
          }
          break;
        case 2:
          if (!m_Owner.IsClickLightCircle())
          {
            break;
          }
          if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
          {
            Action<int, Action> trigger = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
            m_Owner.gameObject.SetActive(false);
            if (trigger != null)
            {
              trigger(innerStep, delegate
              {
                m_Owner.gameObject.SetActive(true);
                SetupStep3UI();
                ProcessNext();
              });
            }
          }
          break;
        case 3:
          OnClickArrow();
          break;
        case 4:
          OnClickArrow();
          break;
      }
      // Shows the arrow after every mask click, hit or miss; arrow clicks stay ignored until
      // innerStep reaches 3.
      m_Owner.m_Arrow.SetActive(true);
    }
    /// <summary>
    /// Arrow and text clicks are ignored during the three triggered phases, which advance only
    /// through their continuations.
    /// </summary>
    public override void OnClickArrow()
    {
      if (innerStep <= 2)
      {
        return;
      }
      ProcessNext();
    }
    /// <summary>
    /// Reaches the base advance directly, bypassing the gate in OnClickArrow, so the continuations
    /// can move a triggered phase forward.
    /// </summary>
    private void ProcessNext()
    {
      base.OnClickArrow();
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.After_MenuIntro;
    }
  }

  private class After_MenuIntro_TutoImpl : TutoTextImpl
  {
    public override void SetupTutoUI()
    {
      base.SetupTutoUI();
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.MenuIntro2;
    }
  }

  /// <summary>
  /// Same pattern as MenuIntro with two triggered phases: the first moves the highlight to the goal
  /// icon and the second clears it. Any later mask click goes through OnClickArrow.
  /// </summary>
  private class MenuIntro2_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_Arrow.SetActive(false);
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    private void SetupStep1UI()
    {
      Vector3 viewportPos = Singleton<CanvasManager>.I.CanvasCamera.WorldToViewportPoint(Singleton<GameApplication>.I.Menu.m_GoalIcon.transform.position);
      Vector3 baseFingerPos = m_Owner.m_AnchorFingerObj.transform.parent.InverseTransformPoint(Singleton<CanvasManager>.I.CanvasCamera.ViewportToWorldPoint(viewportPos));
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, viewportPos);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_UP;
      m_Owner.m_TutoText.FlushTextComplete();
    }
    private void SetupStep2UI()
    {
      m_Owner.m_AnchorFingerObj.SetActive(false);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0f);
      m_Owner.m_TutoText.FlushTextComplete();
    }
    public override void OnClickMask()
    {
      switch (innerStep)
      {
        case 0:
          if (!m_Owner.IsClickLightCircle())
          {
            break;
          }
          if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
          {
            Action<int, Action> trigger = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
            m_Owner.gameObject.SetActive(false);
            if (trigger != null)
            {
              trigger(innerStep, delegate
              {
                m_Owner.gameObject.SetActive(true);
                SetupStep1UI();
                ProcessNext();
              });
            }
          }
          break;
        case 1:
          if (!m_Owner.IsClickLightCircle())
          {
            break;
          }
          if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
          {
            Action<int, Action> trigger = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
            m_Owner.gameObject.SetActive(false);
            if (trigger != null)
            {
              trigger(innerStep, delegate
              {
                m_Owner.gameObject.SetActive(true);
                SetupStep2UI();
                ProcessNext();
              });
            }
          }
          break;
        default:
          OnClickArrow();
          break;
      }
      m_Owner.m_Arrow.SetActive(true);
    }
    public override void OnClickArrow()
    {
      // Pages 0 and 1 advance only through the trigger continuations in OnClickMask.
      if (innerStep <= 1)
      {
        return;
      }
      ProcessNext();
    }
    private void ProcessNext()
    {
      base.OnClickArrow();
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.ChinDon;
    }
  }

  /// <summary>
  /// One triggered phase: a click inside the circle at innerStep 0 hides the panel and calls the
  /// trigger. Its continuation clears the highlight, moves the text up and advances. From page 1
  /// on, both mask and arrow advance.
  /// </summary>
  private class ChinDon_TutoImpl : TutoLightImpl
  {
    protected override void SetupLightUI(Vector3 basePos, Vector3 baseFingerPos)
    {
      m_Owner.m_Arrow.SetActive(false);
      m_Owner.m_MaskMat.SetVector(PROP_LIGHT_CIRCLE_POS, basePos);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0.2f);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SCALE, m_Owner.BASE_SCALE);
      baseFingerPos.y -= 150f;
      m_Owner.m_AnchorFingerObj.transform.localPosition = baseFingerPos;
      m_Owner.m_AnchorFingerObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override void OnClickArrow()
    {
      if (innerStep < 1)
      {
        return;
      }
      ProcessNext();
    }
    private void ProcessNext()
    {
      base.OnClickArrow();
    }
    private void SetupStep1UI()
    {
      m_Owner.m_AnchorFingerObj.SetActive(false);
      m_Owner.m_MaskMat.SetFloat(PROP_LIGHT_CIRCLE_SIZE, 0f);
      m_Owner.m_TutoText.FlushTextComplete();
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_UP;
    }
    public override void OnClickMask()
    {
      // Once past page 0, any mask click advances like the arrow; on page 0 only a click inside
      // the circle does anything.
      if (innerStep != 0)
      {
        OnClickArrow();
      }
      else if (m_Owner.IsClickLightCircle())
      {
        if (m_Owner.m_Params.Contains(KEY_CLICK_TRIGGER))
        {
          Action<int, Action> action = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
          m_Owner.gameObject.SetActive(false);
          if (action != null)
          {
            action(innerStep, delegate
            {
              m_Owner.gameObject.SetActive(true);
              SetupStep1UI();
              ProcessNext();
            });
          }
        }
      }
      m_Owner.m_Arrow.SetActive(true);
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.After_MenuIntro2;
    }
  }

  private class After_MenuIntro2_TutoImpl : TutoTextImpl
  {
    private bool m_HasPayed;
    public override void SetupTutoUI()
    {
      base.SetupTutoUI();
      m_Owner.m_AnchorTutoTextObj.transform.localPosition = m_Owner.ANCHOR_TEXT_MID;
    }
    public override Tutorial.Step NextStep()
    {
      return Tutorial.Step.Complete;
    }
    /// <summary>
    /// On the click that leaves page 1, the panel hides and the trigger gets a continuation that
    /// reshows it and advances through the base method, bypassing this check. m_HasPayed sends any
    /// repeat click on page 1 straight to the base advance.
    /// </summary>
    public override void OnClickArrow()
    {
      if (innerStep == 1 && !m_HasPayed)
      {
        Action<int, Action> action = (Action<int, Action>)m_Owner.m_Params[KEY_CLICK_TRIGGER];
        m_Owner.gameObject.SetActive(false);
        if (action != null)
        {
          action(innerStep, delegate
          {
            m_Owner.gameObject.SetActive(true);
            base.OnClickArrow();
          });
        }
        m_HasPayed = true;
      }
      else
      {
        base.OnClickArrow();
      }
    }
  }

  /// <summary>
  /// Shader property names on the mask material: the circle's radius, its centre in viewport
  /// coordinates, and the vertical scale also used by IsClickLightCircle.
  /// </summary>
  private const string PROP_LIGHT_CIRCLE_SIZE = "_Radius";
  private const string PROP_LIGHT_CIRCLE_POS = "_Position";
  private const string PROP_LIGHT_CIRCLE_SCALE = "_Scale";
  /// <summary>
  /// Keys the caller may put in the Hashtable passed to Open: the highlight position (a Vector3
  /// viewport point), the callback run after Finish (an Action), and the click trigger. The trigger
  /// is an Action for GameIntro and AwakeChef, and an Action&lt;int, Action&gt; for MenuIntro,
  /// MenuIntro2, ChinDon and After_MenuIntro2.
  /// </summary>
  public const string KEY_CIRCLE_POS = "key_position";
  public const string KEY_FINISH_CALLBACK = "key_callback";
  public const string KEY_CLICK_TRIGGER = "key_trigger";
  /// <summary>
  /// Full-screen mask image. Its material draws the dark overlay with the circular hole and is read
  /// back by IsClickLightCircle.
  /// </summary>
  [SerializeField]
  private Image m_Mask;
  [SerializeField]
  private GameObject m_AnchorFingerObj;
  [SerializeField]
  private Image m_Finger;
  [SerializeField]
  private GameObject m_AnchorTutoTextObj;
  [SerializeField]
  private UI_FlyingText m_TutoText;
  [SerializeField]
  private GameObject m_Arrow;
  /// <summary>
  /// Replaced by the caller's own table in Open when one is given, so handler lookups and Finish
  /// read the caller's entries.
  /// </summary>
  private Hashtable m_Params = new Hashtable();
  /// <summary>
  /// Local positions for the text box: 355 units above the centre, the centre, and 355 units below.
  /// </summary>
  private Vector3 ANCHOR_TEXT_UP = new Vector3(0f, 355f, 0f);
  private Vector3 ANCHOR_TEXT_MID = new Vector3(0f, 0f, 0f);
  private Vector3 ANCHOR_TEXT_DOWN = new Vector3(0f, -355f, 0f);
  private Material m_MaskMat;
  private TutoImpl m_TutoImpl;
  /// <summary>
  /// Screen height divided by width, for example 1920 / 1080, about 1.78 on a portrait screen;
  /// multiplied into the circle scale.
  /// </summary>
  private float BASE_SCALE
  {
    get
    {
      return (float)Screen.height / (float)Screen.width;
    }
  }

  public void Open(Hashtable args = null)
  {
    Singleton<GameApplication>.I.InTuto = true;
    base.gameObject.SetActive(true);
    // Clear empties the previous table before any passed table replaces it, so with no args the
    // table is left empty.
    m_Params.Clear();
    if (args != null)
    {
      m_Params = args;
    }
    // Fetched on every Open; all handlers write their shader values to this material.
    m_MaskMat = m_Mask.material;
    Debug.LogWarning("Show Tuto: " + Tutorial.CurrentStep.ToString());
    // Builds the name UI_Tutorial+<step>_TutoImpl, the reflection form for a nested type. Every
    // step Open runs for needs a nested class named exactly after its enum member, with a
    // parameterless constructor.
    Type type = Type.GetType(string.Format("UI_Tutorial+{0}_TutoImpl", Tutorial.CurrentStep.ToString()));
    m_TutoImpl = Activator.CreateInstance(type) as TutoImpl;
    m_TutoImpl.SetOwner(this);
    m_TutoImpl.SetupTutoUI();
    // The game stays paused while the tutorial is shown; Finish resumes it.
    UI_InGame.Instance.PauseGame();
  }

  /// <summary>
  /// Clicks are dispatched by GameObject name, so the scene objects must keep these exact names;
  /// other names are ignored.
  /// </summary>
  public void OnButton(GameObject obj)
  {
    switch (obj.name)
    {
      case "Arrow Next":
      case "Tuto Text":
        m_TutoImpl.OnClickArrow();
        break;
      case "Image Mask":
        m_TutoImpl.OnClickMask();
        break;
    }
  }

  /// <summary>
  /// The step is advanced before the panel is hidden and the callback runs, so the callback sees
  /// the new CurrentStep.
  /// </summary>
  public void Finish()
  {
    Singleton<GameApplication>.I.InTuto = false;
    Tutorial.CurrentStep = m_TutoImpl.NextStep();
    base.gameObject.SetActive(false);
    UI_InGame.Instance.ContinueGame();
    if (m_Params.ContainsKey(KEY_FINISH_CALLBACK))
    {
      Action action = (Action)m_Params[KEY_FINISH_CALLBACK];
      if (action != null)
      {
        action();
      }
    }
  }

  /// <summary>
  /// A box test rather than a distance test: the click passes when its viewport x is within radius
  /// of the centre and its y is within radius / scale. Example: ChinDon on a 1080 by 1920 screen
  /// has radius 0.2 and scale about 1.78, giving a y limit of about 0.1125. A click at (0.6, 0.55)
  /// against a centre of (0.5, 0.5) passes, since 0.1 &lt; 0.2 and 0.05 &lt; 0.1125.
  /// </summary>
  private bool IsClickLightCircle()
  {
    float radius = m_MaskMat.GetFloat(PROP_LIGHT_CIRCLE_SIZE);
    float scale = m_MaskMat.GetFloat(PROP_LIGHT_CIRCLE_SCALE);
    Vector3 circlePos = m_MaskMat.GetVector(PROP_LIGHT_CIRCLE_POS);
    // A zero radius means there is no highlight, so clicks never count.
    if (radius <= 0f)
    {
      return false;
    }
    Vector3 clickPos = Singleton<CanvasManager>.I.CanvasCamera.ScreenToViewportPoint(Input.mousePosition);
    if (Mathf.Abs(clickPos.x - circlePos.x) < radius && Mathf.Abs(clickPos.y - circlePos.y) < radius / scale)
    {
      return true;
    }
    return false;
  }
}
