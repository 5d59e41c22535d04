using UnityEngine;

/// <summary>
/// One shared component of type T, reached through <see cref="I"/>. The object is found or made on
/// first use, so it does not matter whether its Awake has run yet.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    /// <summary>
    /// The live instance. When none is cached (or the cached one was destroyed), one found in the
    /// scene is used; else one is made from the prefab GameApplication.Path.PATH_PREFAB_SYS + T's
    /// name when that prefab exists; else a new GameObject with T added. A made object is named
    /// after T, so SendMessage can reach it by that name (the phone plugin answers
    /// "ExternalInterface" that way).
    /// </summary>
    public static T I
    {
        get
        {
            // Unity's == also reports a destroyed object as null.
            if (m_Instance == null)
            {
                m_Instance = Object.FindObjectOfType<T>();
            }
            if (m_Instance == null)
            {
                m_Instance = Create();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Caches this object as the instance when none is live yet. A subclass that overrides Awake
    /// without calling this is still found by <see cref="I"/>.
    /// </summary>
    protected virtual void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
    }

    private static T Create()
    {
        string name = typeof(T).Name;
        GameObject prefab = Resources.Load(GameApplication.Path.PATH_PREFAB_SYS + name) as GameObject;
        GameObject gObj = null;
        if (prefab != null)
        {
            gObj = Instantiate(prefab) as GameObject;
        }
        if (gObj == null)
        {
            gObj = new GameObject(name);
        }
        gObj.name = name;

        T instance = gObj.GetComponent<T>();
        if (instance == null)
        {
            instance = gObj.AddComponent<T>();
        }
        return instance;
    }
}
