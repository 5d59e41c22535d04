/*
 * Loads assets from Resources either synchronously or through coroutines, with an optional cache
 * keyed by path that is shared by every loader here. The async chain goes from LoadAsync to
 * LoadCoroutine. It checks the cache, polls a ResourceRequest until it is done, converts the
 * asset, optionally caches it and then calls the callback. LoadGameAsync and LoadAtlasSpriteAsync
 * wrap this chain to clone a prefab or to pull out a sprite. GetAtlasSprite reads the same cache
 * synchronously. PreLoadPaths fills the cache by loading paths one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : Singleton<ResourceManager> {

    private const string LOG_TAG = "[ResourceManager] =>";

    // A dictionary of cached resource
    private Dictionary<string, System.Object> m_CachedResource = new Dictionary<string, System.Object>();

    /// <summary>
    /// Load resource with specific path
    /// </summary>
    /// <param name="path">relative path with Resources folder</param>
    /// <returns>loaded instance, return null if path is invalid</returns>
    public GameObject Load(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError(LOG_TAG + "Load() with empty path");
            return null;
        }
        UnityEngine.Object loadRes = Resources.Load(path);
        // Returns a new clone, not the loaded asset. If the asset is not a GameObject, the as-cast
        // gives null even though a clone was made.
        return loadRes == null ? null : Instantiate(loadRes) as GameObject;
    }

	public void LoadGameAsync(string path, Action<GameObject> onLoad)
	{
		// Loads as a plain Object and clones it. The callback gets null when the asset is missing
		// or the clone is not a GameObject.
		LoadAsync<UnityEngine.Object>(path, delegate(UnityEngine.Object obj) {
				
				GameObject targetObj = null;
				if (obj != null)
				{
					targetObj = Instantiate(obj) as GameObject;
				}

				if (onLoad != null)
				{
				onLoad(targetObj);
				}

				return;
				});
	}
		
		  
	/// <summary>
	/// Load resource with specific path
	/// <param name="path">relative path with Resources folder</param>
	/// <returns>loaded instance, return null if path is invalid</returns>
    public T Load<T>(string path)
    {	
		// Unity objects do not implement IConvertible, so Convert.ChangeType returns the loaded
		// object only when its runtime type is exactly T. A missing asset yields null for
		// reference types.
		return (T)System.Convert.ChangeType(Resources.Load(path, typeof(T)), typeof(T));
    }

    /// <summary>
    /// Load resource with specific path
    /// </summary>
    /// <param name="path">relative path with Resources folder</param>
    /// <returns>loaded instance, return null if path is invalid</returns>
    public T LoadCoroutine<T>(string path) {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError(LOG_TAG + "Load() with empty path");
            return default(T);
        }

        // Starts an async load but does not yield; it reads the request's asset straight away. The
        // cast throws if that asset is not a T.
        ResourceRequest rs = Resources.LoadAsync(path);
        return (T)(System.Object)rs.asset;
    }

    /// <summary>
    /// Load specific resource async in Resources folder
    /// </summary>
    /// <typeparam name="T">must be resource type</typeparam>
    /// <param name="path">relative path with Resources folder</param>
    /// <param name="onComplete">on load complete</param>
    public void LoadAsync<T>(string path, Action<T> onComplete, bool cache = false) where T : UnityEngine.Object
    {
        // The coroutine runs on this component, so the load stops if the component's GameObject is
        // disabled or destroyed.
        StartCoroutine(LoadCoroutine<T>(path, onComplete, cache));
    }

    /// <summary>
    /// Logs a failed cast and returns default(T) instead of throwing.
    /// </summary>
    private T SafeCast<T>(System.Object srcObj) {
        T convertObj = default(T);
        try
        {
            convertObj = (T)srcObj;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        return convertObj;
    }

    public IEnumerator LoadCoroutine<T>(string path, Action<T> onComplete, bool cache = false) where T : UnityEngine.Object
    {
        T resObj = null;
        // A cache hit calls onComplete before any yield, which means the callback runs
        // synchronously inside the StartCoroutine call.
        if (m_CachedResource.ContainsKey(path))
        {
            resObj = SafeCast<T>(m_CachedResource[path]);
            // A cached entry of another type, such as the Sprite that GetAtlasSprite stores, is
            // logged and then ignored, and the code falls through to a fresh load.
            if (resObj == null)
            {
                Debug.LogError("Load resource failed from cached pool (" + path + ")");
            }
        }
        if (resObj != null)
        {
            if (onComplete != null)
            {
                onComplete(resObj);
            }
            yield break;
        }
        ResourceRequest request = Resources.LoadAsync(path, typeof(T));
        // Polls once per frame, at the end of the frame, until the request is done.
        while(!request.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (request.asset == null)
        {
            Debug.LogWarning("Can not find asset at path: " + path);
            if (onComplete != null)
            {
                onComplete(null);
            }
            yield break;
        }     

        resObj = request.asset as T;
        if (resObj == null)
        {
            // try to convert
            resObj = (T)Convert.ChangeType(request.asset, typeof(T));
        }

        if (cache && resObj != null)
        {
            // Overwrites an existing entry, so the last load of a path wins.
            if (m_CachedResource.ContainsKey(path))
            {
                m_CachedResource[path] = resObj;
            }
            else
            {
                m_CachedResource.Add(path, resObj);
            }
        }
     
        if (onComplete != null)
        {
            onComplete(resObj);
        }
        yield break;
    }

    #region Helper methods

    public Sprite GetAtlasSprite(string atlasName, string spriteName, bool cache = false)
    {
        // find in cached pool instead
        string fullPath = Asset.GetSpriteFullPath(atlasName, spriteName);

        Sprite sprite = null;
        if (m_CachedResource.ContainsKey(fullPath))
        {
            // Reads a cached entry only as a SpriteRenderer. Any other cached type is skipped, and
            // the sprite is loaded again.
            SpriteRenderer sr = m_CachedResource[fullPath] as SpriteRenderer;
            if (sr != null)
            {
                sprite = sr.sprite;
            }
        }
        if(sprite == null)
        {
            // Synchronous load through Load<T>, asking Resources for a SpriteRenderer at the
            // sprite's full path.
            SpriteRenderer srObj = Load<SpriteRenderer>(fullPath);
            if(srObj == null)
            {
                Debug.LogWarning("Can not find sprite (" + spriteName + ") in atlas " + atlasName);
                return null;
            }
            sprite = srObj.sprite;
        }
        

        // Stores the Sprite itself under the path, and only when the path is not cached yet, so an
        // existing entry is never replaced.
        if(cache && !m_CachedResource.ContainsKey(fullPath))
        {
            m_CachedResource.Add(fullPath, sprite);
        }

        return sprite;
    }

    public void LoadAtlasSpriteAsync(string atlasName, string spriteName, Action<Sprite> onComplete, bool cache = false)
    {
        // T is inferred as GameObject. The callback reads the SpriteRenderer on the loaded prefab,
        // so a prefab without one throws.
        LoadAsync(Asset.GetSpriteFullPath(atlasName, spriteName), delegate(GameObject srObj)
        {
            if (onComplete != null)
            {
                onComplete(srObj == null ? null : srObj.GetComponent<SpriteRenderer>().sprite);
            }
        }, cache);
    }

    public void PreLoadPaths(List<string> paths)
    {
        StartCoroutine(PreLoadPathsCoroutine(paths));
    }

    private IEnumerator PreLoadPathsCoroutine(List<string> paths)
    {
        // A null or empty list finishes at once without loading anything.
        if(paths == null || paths.Count <= 0)
        {
            yield break;
        }
        for(int i = 0; i < paths.Count; i++)
        {
            string path = paths[i];
            if(string.IsNullOrEmpty(path))
            {
                continue;
            }
            // Yielding on the nested coroutine makes each load finish before the next one starts.
            // Every result is cached, and no callback is used.
            yield return StartCoroutine(LoadCoroutine<UnityEngine.Object>(path, null, true));
        }
    }

    #endregion
}
