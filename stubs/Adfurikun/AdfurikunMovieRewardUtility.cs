// Stands in for the Adfurikun reward video SDK (AdfurikunMovieRewardUtility), the component the
// host puts on the scene object "AdfurikunMovieRewardUtility". A plain ad network that always has a
// video ready: a played video reports START on the next frame, then, once it has run for
// MovieSeconds (unscaled time), CLOSE and FINISH, through the registered object's
// MovieRewardCallback(ArrayList [int status, string appId, string reward]).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    public enum ADF_MovieStatus
    {
        PREPARE_SUCCESS,
        START,
        FINISH,
        CLOSE,
        CLOSE_INCOMPLETE,
    }

    /// <summary>Stand-in only: how long a video plays, in seconds of unscaled time.</summary>
    public const float MovieSeconds = 15f;

    /// <summary>
    /// Stand-in only: the reward the callback reports (set per app in the ad network's settings,
    /// which the game does not pass).
    /// </summary>
    public const string RewardNum = "1";

    private const string CALLBACK = "MovieRewardCallback";

    private readonly HashSet<string> m_Initialized = new HashSet<string>();
    private readonly Dictionary<string, GameObject> m_SrcObjects = new Dictionary<string, GameObject>();
    private readonly HashSet<string> m_Playing = new HashSet<string>();

    public void initializeMovieReward(string appId)
    {
        m_Initialized.Add(appId);
    }

    /// <summary>The object whose MovieRewardCallback receives the app's video reports.</summary>
    public void setMovieRewardSrcObject(GameObject srcObject, string appId)
    {
        m_SrcObjects[appId] = srcObject;
    }

    /// <summary>A video is always loaded, except while one of the app's videos is playing.</summary>
    public bool isPreparedMovieReward(string appId)
    {
        return !m_Playing.Contains(appId);
    }

    public void playMovieReward(string appId)
    {
        if (!isPreparedMovieReward(appId))
        {
            return;
        }
        m_Playing.Add(appId);
        StartCoroutine(PlayMovie(appId));
    }

    private IEnumerator PlayMovie(string appId)
    {
        yield return null;
        Report(appId, ADF_MovieStatus.START);
        float played = 0f;
        while (played < MovieSeconds)
        {
            yield return null;
            played += Time.unscaledDeltaTime;
        }
        m_Playing.Remove(appId);
        // Watched to the end: closed complete, then finished (the game reads the close when the
        // finish arrives).
        Report(appId, ADF_MovieStatus.CLOSE);
        Report(appId, ADF_MovieStatus.FINISH);
    }

    private void Report(string appId, ADF_MovieStatus status)
    {
        GameObject target;
        // Unity's == reports a destroyed object as null.
        if (!m_SrcObjects.TryGetValue(appId, out target) || target == null)
        {
            return;
        }
        ArrayList vars = new ArrayList();
        vars.Add((int)status);
        vars.Add(appId);
        vars.Add(RewardNum);
        target.SendMessage(CALLBACK, vars);
    }

    /// <summary>Stand-in only: a line per video playing, for the screen listing.</summary>
    public List<string> Describe()
    {
        List<string> lines = new List<string>();
        foreach (string appId in m_Playing)
        {
            lines.Add("ad video: " + appId);
        }
        return lines;
    }
}
