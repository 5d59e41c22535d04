// Part of the i-mobile SDK stand-in: the hidden object ("IMobileSdkAds") that keeps the ads the
// game shows and delivers native ads on a later frame. Its state lives with the scene, so an
// emptied scene (a new start of the game) has no ads left.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class IMobileAdsDriver : MonoBehaviour
{
    private class AdView
    {
        public string SpotId;
        public IMobileSdkAdsUnityPlugin.AdType Type;
        public IMobileSdkAdsUnityPlugin.AdAlignPosition Align;
        public IMobileSdkAdsUnityPlugin.AdValignPosition Valign;
        public bool Visible;
    }

    private class NativeRequest
    {
        public string SpotId;
        public Action<IMobileNativeAdObject[]> OnLoaded;
        public IMobileNativeAdObject[] Ads;
        public int Frame;
    }

    private static IMobileAdsDriver s_Driver;

    private readonly SortedDictionary<int, AdView> m_Views = new SortedDictionary<int, AdView>();
    private readonly SortedDictionary<int, NativeRequest> m_Natives = new SortedDictionary<int, NativeRequest>();
    private readonly List<int> m_PendingNatives = new List<int>();
    private int m_NextId = 1;

    /// <summary>The live driver, or null (Unity's == reports a destroyed one as null).</summary>
    internal static IMobileAdsDriver Find()
    {
        return s_Driver == null ? null : s_Driver;
    }

    internal static IMobileAdsDriver Get()
    {
        if (s_Driver == null)
        {
            GameObject gObj = new GameObject("IMobileSdkAds");
            s_Driver = gObj.AddComponent<IMobileAdsDriver>();
        }
        return s_Driver;
    }

    internal int Show(string spotId, IMobileSdkAdsUnityPlugin.AdType type, IMobileSdkAdsUnityPlugin.AdAlignPosition align,
        IMobileSdkAdsUnityPlugin.AdValignPosition valign)
    {
        AdView view = new AdView();
        view.SpotId = spotId;
        view.Type = type;
        view.Align = align;
        view.Valign = valign;
        view.Visible = true;
        int id = m_NextId++;
        m_Views[id] = view;
        return id;
    }

    internal void SetVisibility(int adViewId, bool visible)
    {
        AdView view;
        if (m_Views.TryGetValue(adViewId, out view))
        {
            view.Visible = visible;
        }
    }

    internal int RequestNative(string spotId, Action<IMobileNativeAdObject[]> onLoaded)
    {
        NativeRequest request = new NativeRequest();
        request.SpotId = spotId;
        request.OnLoaded = onLoaded;
        request.Frame = Time.frameCount;
        int id = m_NextId++;
        m_Natives[id] = request;
        m_PendingNatives.Add(id);
        return id;
    }

    internal void DestroyNative(int nativeAdViewId)
    {
        m_Natives.Remove(nativeAdViewId);
        m_PendingNatives.Remove(nativeAdViewId);
    }

    void Update()
    {
        if (m_PendingNatives.Count == 0)
        {
            return;
        }
        // Only requests made on an earlier frame; those made while these run wait too.
        int frame = Time.frameCount;
        List<int> due = new List<int>();
        foreach (int id in m_PendingNatives)
        {
            if (m_Natives[id].Frame < frame)
            {
                due.Add(id);
            }
        }
        foreach (int id in due)
        {
            NativeRequest request;
            // Destroyed by an earlier callback of this frame: not delivered.
            if (!m_Natives.TryGetValue(id, out request))
            {
                continue;
            }
            m_PendingNatives.Remove(id);
            request.Ads = new IMobileNativeAdObject[] { new IMobileNativeAdObject(request.SpotId, id) };
            if (request.OnLoaded == null)
            {
                continue;
            }
            try
            {
                request.OnLoaded(request.Ads);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("i-mobile native ad callback: " + e);
            }
        }
    }

    internal List<string> Describe()
    {
        List<string> lines = new List<string>();
        foreach (AdView view in m_Views.Values)
        {
            if (view.Visible)
            {
                lines.Add("ad banner: " + view.SpotId + " (" + view.Type + ", " + view.Align + " " + view.Valign + ")");
            }
        }
        foreach (NativeRequest request in m_Natives.Values)
        {
            if (request.Ads != null)
            {
                lines.Add("ad native: " + request.SpotId);
            }
        }
        return lines;
    }
}
