/*
 * Plays background music, one-shot effects, jingles and a looping crowd noise through three
 * serialized audio sources, loading clips by file names from the sound config. Volumes are kept in
 * the game data and saved on each change. A pause flag makes every play call return early until
 * ResumeAllSound clears it. A jingle mutes the music, and a coroutine restores it once the jingle
 * ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class SoundManager : Singleton<SoundManager>
{
	
	public enum BGM
	{
		INGAME = 0,
		MANGA,
		FEVER,
		MENU,
		MAX
	}
	
	public enum SE
	{
		BUTTON_CLICK = 0,
		CANCEL,
		PAY,
		PAGE,
		BUY,
		GAYA,
		UNLOCK_ACHIEVEMENT,
		GET_OMIYAGE,
		NEW_NECOTA,
		BACKUP,
		REFRESH_NECOTA,
		CHIN_DON,
		COOK_FOOD,
		SERVE_FOOD,
		EAT_FOOD,
		PRESENT,
		CUSTOMER_PAY,
		MAX
	}
	
	
	[SerializeField] private AudioSource m_AudioSourceSE;
	[SerializeField] private AudioSource m_AudioSourceGayaSE;
	[SerializeField] private AudioSource m_AudioSourceBGM;
	
	/// <summary>
	/// MAX marks that no music has played yet, and PlaySound(BGM) uses it to tell the first start
	/// from a switch.
	/// </summary>
	private BGM m_CurrentBgm = BGM.MAX;
	private bool IsPause = false;
	
	public float BGMVolumn
	{
		set{
			m_AudioSourceBGM.volume = value;
			ConfigManager.I.GameData.bgmVolumn = value;
			ConfigManager.I.GameData.Save();
		}
		get{
			return ConfigManager.I.GameData.bgmVolumn;
		}
	}
	
	public float SEVolumn
	{
		set{
			
			ConfigManager.I.GameData.seVolumn = value;
			ConfigManager.I.GameData.Save();
			
			systemSetCustomerNoiseVolumn(value);
		}
		get{
			return ConfigManager.I.GameData.seVolumn;
		}
	}
	
	public void PlaySound(BGM bgm)
	{
	    if (IsPause)
	    {
	        return;
	    }
	    
		// Asking for the track already set only reapplies loop and volume, without restarting it.
		if(bgm == m_CurrentBgm)
		{
			    m_AudioSourceBGM.loop = true;
			    m_AudioSourceBGM.volume = BGMVolumn;
			return;
		}
		var isColdStart = true;
		if(m_CurrentBgm != BGM.MAX)
		{
			isColdStart = false;
		}
		Action playNext = () =>
		{
            m_AudioSourceBGM.clip = GetAudioClip(bgm);
            m_AudioSourceBGM.Play();
            m_AudioSourceBGM.loop = true;
            m_AudioSourceBGM.volume = BGMVolumn;
            m_CurrentBgm = bgm;
		};
		// When music has already played, the new track starts at once. On the first call, the
		// source volume is first tweened toward 0 over 0.5 seconds, and then the track starts.
		if(!isColdStart)
		{
			playNext();
		}
		else
		{
		    TweenFuncEx.Begin(this.gameObject,0.5f)
		        .SetOnUpdate(factor =>
		        {
		            m_AudioSourceBGM.volume = Mathf.Lerp(m_AudioSourceBGM.volume, 0f, factor);
		        })
		        .SetOnComplete(() =>
		        {
		            playNext();
		        }).Play();
		}
	}

    public void PlaySound(SE se)
    {
        if (IsPause)
        {
            return;
        }
        
        // The source volume follows the SE setting on each call. The one-shot scale is 1, except
        // for NEW_NECOTA, which uses a configured value.
        m_AudioSourceSE.volume = SEVolumn;
        
        float volumn = 1f;
        
        if (se == SE.NEW_NECOTA)
        {
            volumn = ConfigManager.I.OtherDataConfig.VolumnCatNew;
        }
        
        m_AudioSourceSE.PlayOneShot(GetAudioClip(se),volumn);
    }

    public void PlayJingle(SE se,Action onComplete = null)
    {
        if (IsPause)
        {
            return;
        }
        
        m_AudioSourceBGM.volume = 0f;

        m_AudioSourceSE.volume = SEVolumn;
        m_AudioSourceSE.clip = GetAudioClip(se);
        m_AudioSourceSE.Play();
        // StopAllCoroutines cancels any earlier jingle's wait, so only the latest onComplete runs
        // and the music volume is restored once.
        StopAllCoroutines();
        StartCoroutine(waitPlayJingle(onComplete));
    }
    
    public void StopJingle()
    {
        m_AudioSourceSE.Stop();
        m_AudioSourceSE.clip = null;
    }
    
    public bool IsPlayingJingle()
    {
        return m_AudioSourceSE.isPlaying;
    }
    
    IEnumerator waitPlayJingle(Action onComplete = null)
    {
        // The source is polled every 0.1 s. While PauseAllSound holds the sound the wait goes on.
        while (m_AudioSourceSE.isPlaying || IsPause)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (onComplete != null)
        {
            onComplete();
        }

        // Music volume comes back only after the callback runs, read from the saved setting.
        m_AudioSourceBGM.volume = BGMVolumn;
    }
    
    public void PlayCustomerNoise()
    {
        systemSetCustomerNoiseVolumn(SEVolumn);
        
        if(!m_AudioSourceGayaSE.isPlaying)
        {
            m_AudioSourceGayaSE.clip = GetAudioClip(SE.GAYA);
            m_AudioSourceGayaSE.loop = true;
            m_AudioSourceGayaSE.Play();
        }
    }
	
    public void StopCustomerNoise()
    {
        m_AudioSourceGayaSE.Stop();
        m_AudioSourceGayaSE.clip = null;
    }
    
    
    private void systemSetCustomerNoiseVolumn(float sysSEVolumn)
    {
        int currNum = UI_InGame.Instance.NumCurrCustomer;
        float volumnM = ConfigManager.I.OtherDataConfig.VolumnGayaM;
        float volumnL = ConfigManager.I.OtherDataConfig.VolumnGayaL;
        
        float volumn = 0f;
        
        // Example: with 6 customers, VolumnGayaM of 0.6 and an SE volume of 0.4, the noise plays
        // at 0.4. With 4 customers or fewer it is 0.
        if (currNum >= 5 && currNum <= 7)
        {
            volumn = volumnM;
        }else if (currNum >= 8)
        {
            volumn = volumnL;
        }
        
        volumn = sysSEVolumn < volumn ? sysSEVolumn : volumn;
        
        m_AudioSourceGayaSE.volume = volumn;
    }
	
	public AudioClip GetAudioClip(BGM bgm)
	{
		// The enum member's name is the lookup key within the BGM group of the sound config, and
		// the result is appended to the music folder path.
		string fileName = ConfigManager.I.SoundDataConfig.GetAudioName("BGM",bgm.ToString());
		string path = GameApplication.Path.PATH_SOUND_BGM + fileName;
		return Singleton<ResourceManager>.I.Load<AudioClip>(path);
	}
	
	public AudioClip GetAudioClip(SE se)
	{
		string fileName = ConfigManager.I.SoundDataConfig.GetAudioName("SE",se.ToString());
		string path = GameApplication.Path.PATH_SOUND_SE + fileName;
		AudioClip clip = Singleton<ResourceManager>.I.Load<AudioClip>(path);
		if(clip == null)
		{
		    // A missing effect clip is logged, and null is returned to the caller.
		    Debug.LogError("Can not load clip: " + path);
		}
		return clip;
	}
	
	public void PauseAllSound()
	{
	    IsPause = true;
	    
	    m_AudioSourceBGM.Pause();
	    m_AudioSourceSE.Pause();
	    m_AudioSourceGayaSE.Pause();
	}
	
	public void ResumeAllSound()
	{
	    IsPause = false;
	    
	    // Each source goes on from where the pause left it; a source that was not playing stays
	    // silent.
	    m_AudioSourceBGM.UnPause();
        m_AudioSourceSE.UnPause();
        m_AudioSourceGayaSE.UnPause();
	}
	
}
