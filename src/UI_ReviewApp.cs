/*
 * Asks for an app review in two steps: Pop1's Yes opens Pop2, and any other answer ends with
 * false. Pop2's Yes opens the configured store link when one is set and saves hasReviewGame.
 * Whatever Pop2 returns, m_OnFinish gets the saved hasReviewGame flag, so a player who reviewed
 * earlier reports true even after declining.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_ReviewApp : MonoBehaviour
{
	[SerializeField] private UI_CommonImageDialog m_Pop1;
	[SerializeField] private UI_CommonImageDialog m_Pop2;

	private Action<bool> m_OnFinish;

	public Action<bool> OnFinish
	{
		get
		{
			return m_OnFinish;
		}
		set
		{
			m_OnFinish = value;
		}
	}

	public void Open(Action<bool> onFinish = null)
	{

		gameObject.SetActive(true);

		// Both pops start hidden; only Pop1 is shown at the end of Open.
		m_Pop1.gameObject.SetActive(false);
		m_Pop2.gameObject.SetActive(false);
		m_OnFinish = onFinish;

		m_Pop1.SetButtonListener(
			(UI_CommonDialog.DialogResult ret) =>
			{
				switch (ret)
				{
					case UI_CommonDialog.DialogResult.Yes:
						{
							m_Pop2.Show();
							break;
						}
					default:
						{
							if (m_OnFinish != null)
							{
								m_OnFinish(false);
							}
							break;
						}
				}
			}
		);

		m_Pop2.SetButtonListener(
			(UI_CommonDialog.DialogResult ret) =>
			{
				switch (ret)
				{
					case UI_CommonDialog.DialogResult.Yes:
						{
							string googleLink = ConfigManager.I.OtherDataConfig.ReviewGoogleLink;

							if (!string.IsNullOrEmpty(googleLink))
							{
								Application.OpenURL(googleLink);
							}
							Singleton<GameApplication>.I.Player.hasReviewGame = true;
							Singleton<GameApplication>.I.DumpGameData();
							break;
						}
				}
				if (m_OnFinish != null)
				{
					m_OnFinish(Singleton<GameApplication>.I.Player.hasReviewGame);
				}
			}
		);

		m_Pop1.Show();
	}
}
