using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ロードシン.
/// </summary>
public class UI_Loading : IScene 
{
	[SerializeField]
	Text m_text;
	/// <summary>
	/// 加载需要的时间 (loading表示时间.更改后改这里)
	/// </summary>
	[SerializeField]
	float m_LoadingTime;
	/// <summary>
	/// ドットの変更限度範囲
	/// </summary>
	[SerializeField]
	int m_MaxDotNum;
	/// <summary>
	/// ドットの変更時間
	/// </summary>
	[SerializeField]
	float m_DotChangeTime;
	/// <summary>
	/// カウント用の変数
	/// </summary>
	float m_Delta;
	/// <summary>
	/// ドットの数
	/// </summary>
	int m_NowDotNum;

	/// <summary>
	/// ロードシンのオープン
	/// </summary>
	public override void Open()
	{
		// The scene switches after m_LoadingTime seconds, whatever the dot animation is doing.
		Invoke("DelayGoToInGame", m_LoadingTime); //加载时间
		m_NowDotNum = 1;
		makeLoadingText();
	}

    /// <summary>
    /// Delays go to in game.
    /// </summary>
    public void DelayGoToInGame()
    {
        // チュートリアル
        bool startTutorial = true;
        int firstIntoGame;
        // A missing or unparsable "first_into_game" value counts as 0, so a fresh install starts
        // the tutorial plot.
        if (!int.TryParse(SaveData.LoadString(SaveData.CommonKeys.FirstIntoGame), out firstIntoGame))
        {
            firstIntoGame = 0;
        }
        startTutorial = firstIntoGame == 0; // False -> チュートリアル飛ばす True -> チュートリアル始める
        if (startTutorial)
        {
            Singleton<SceneManager>.I.ChangeScene(SceneManager.Scene.Plot);
        }
        else
        {
            Singleton<SceneManager>.I.ChangeScene(SceneManager.Scene.InGame);
        }

    }

	/// <summary>
	/// ローディング中　フォント表示の更新
	/// </summary>
	void FixedUpdate ()
	{
		// Counts fixed steps, so the dot rate follows fixedDeltaTime rather than the frame rate.
		m_Delta += Time.fixedDeltaTime;
        if (m_Delta > m_DotChangeTime)
        {
            // Dots cycle from 1 to m_MaxDotNum and back to 1; for example, with a maximum of 3 the
            // text shows 1, 2, 3, 1 dots.
            if (++m_NowDotNum > m_MaxDotNum)
            {
                m_NowDotNum = 1;
            }
            makeLoadingText();
            m_Delta = 0;
        }


	}

	/// <summary>
	/// 変更文の作成
	/// </summary>
	void makeLoadingText()
	{
		string text = " よみこみちゅう";
		string addValue = ".";
		for(int i=0;i<m_NowDotNum;i++)
		{
			text += addValue;
		}
		m_text.text = text;
	}
}
