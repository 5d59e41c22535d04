/*
 * Shows a shared dialog with Yes/No or OK buttons, text set through chained setters, and one
 * listener called with the pressed button's result before the dialog closes. Create resets the
 * type and listener, Open shows the buttons for that type, and OnButton maps the clicked object's
 * name to a result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A shared yes/no or OK dialog; every Create returns the same object from CanvasManager without
/// its button listener, and other settings from an earlier use remain unless they are set again.
/// </summary>
public class UI_CommonDialog : UI_Dialog
{
    [SerializeField] private Text m_Content;
    [SerializeField] private GameObject m_BtnYes;
    [SerializeField] private GameObject m_BtnNo;
    [SerializeField] private GameObject m_BtnOK;

    [SerializeField] private Text m_BtnYesText;
    [SerializeField] private Text m_BtnNoText;
    [SerializeField] private Text m_BtnOkText;

	[SerializeField] private GameObject m_ShadownMask;


	public enum Type
	{
		YesNo,
		OK,
	}

	public enum DialogResult
	{
		Yes,
		No,
		OK,
	};

	private Action<DialogResult> m_OnButton;

	protected Type m_Type = Type.YesNo;

	public static UI_CommonDialog Create(Type type = Type.YesNo)
	{
		var dialog = Singleton<CanvasManager>.I.CommonDialog;

		dialog.m_Type = type;
		dialog.m_OnButton = null;

		dialog.gameObject.SetActive(false);

		return dialog;
	}

	public override void Open(Action onComplete = null)
	{
		// The shadow mask stays hidden while the base open runs and appears only in its completion
		// callback, after onComplete.
		m_ShadownMask.SetActive(false);

		base.Open(delegate ()
		{
			if (onComplete != null)
			{
				onComplete();
			}
			m_ShadownMask.SetActive(true);
		});

		switch (m_Type)
		{
			case Type.YesNo:
				m_BtnYes.gameObject.SetActive(true);
				m_BtnNo.gameObject.SetActive(true);
				m_BtnOK.gameObject.SetActive(false);
				break;

			case Type.OK:
				m_BtnYes.gameObject.SetActive(false);
				m_BtnNo.gameObject.SetActive(false);
				m_BtnOK.gameObject.SetActive(true);
				break;
		}
	}

	public UI_CommonDialog SetContent(string text)
	{
		m_Content.text = text;
		return this;
	}

	public UI_CommonDialog SetButtonYesText(string text)
	{
		m_BtnYesText.text = text;
		return this;
	}

	public UI_CommonDialog SetButtonNoText(string text)
	{
		m_BtnNoText.text = text;
		return this;
	}

	public UI_CommonDialog SetButtonOKText(string text)
	{
		m_BtnOkText.text = text;
		return this;
	}

	public UI_CommonDialog SetButtonListener(Action<DialogResult> onButton)
	{
		m_OnButton = onButton;
		return this;
	}

	public void Show()
	{
		Open(null);
	}

	public void OnButton(GameObject gObj)
	{
		var result = DialogResult.No;

		// Results come from GameObject names; a button with any other name reports No.
		switch (gObj.name)
		{
			case "Button Yes":
				result = DialogResult.Yes;
			break;

			case "Button No":
				result = DialogResult.No;
			break;

			case "Button OK":
				result = DialogResult.OK;
			break;
		}

        // The mask is hidden and the listener runs before Close.
        m_ShadownMask.SetActive(false);

		if (m_OnButton != null)
		{
            m_OnButton(result);
		}

        Close();
	}

	/// <summary>
	/// Hides the base method so the call can be chained and still return this type.
	/// </summary>
	public new UI_CommonDialog SetTweenType(bool withTimeScale)
	{
		base.SetTweenType(withTimeScale);
		return this;
	}
}
