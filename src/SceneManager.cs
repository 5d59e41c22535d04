/*
 * Switches between full-screen UI scenes built from prefabs named "UI_" plus the scene name.
 * ChangeScene instantiates the new scene hidden, fades out and destroys the old one, then shows
 * the new one, fades in and opens it. m_IsChanging rejects further changes until that fade-in
 * finishes.
 */
using System;
using UnityEngine;

public class SceneManager : Singleton<SceneManager>
{
    public enum Scene
    {
        Loading,
        InGame,
        Plot,
    }

    const string LOG_TAG = "[SceneManager]";

    IScene m_CurrScene;
    bool m_IsChanging;

    public IScene CurrScene { get { return m_CurrScene; } }

    public void ChangeScene(Scene scene)
    {
        Debug.LogWarning("ChangeScene: " + scene + "|" + m_IsChanging);
        // The log above runs even for calls that are rejected here while a change is under way.
        if (m_IsChanging) return;

        string scenePrefab = GetScenePrefabPath(scene);

        Transform parent = null;
        // Loading and Plot go under the system root panel, InGame under the UI root panel.
        switch (scene)
        {
            case Scene.Loading:
            case Scene.Plot:
                parent = Singleton<CanvasManager>.I.SysRootPanel;
                break;
            case Scene.InGame:
                parent = Singleton<CanvasManager>.I.UIRootPanel;
                break;
        }

        // If instantiation fails, nothing changes and the busy flag stays clear, so a later call
        // can retry.
        var sceneImp = Singleton<GameApplication>.I.InitiateWithParent<IScene>(scenePrefab, parent);
        if (sceneImp == null)
        {
            Debug.LogError(LOG_TAG + " Change Scene Failed");
            return;
        }
        m_IsChanging = true;

        sceneImp.gameObject.SetActive(false);

        IScene oldScene = m_CurrScene;
        // CurrScene returns the new scene from here on, even while it is still hidden during the
        // fade-out.
        m_CurrScene = sceneImp;

        Action fadeIn = () =>
        {
            sceneImp.gameObject.SetActive(true);
            Singleton<CanvasManager>.I.FadeIn(() =>
            {
                m_CurrScene.Open();
                m_IsChanging = false;
            });
        };

        if (oldScene != null)
        {
            Singleton<CanvasManager>.I.FadeOut(() =>
            {
                oldScene.Close();
                oldScene.gameObject.SetActive(false);
                GameObject.Destroy(oldScene.gameObject);
                oldScene = null;

                fadeIn();
            });
        }
        else
        {
            fadeIn();
        }
    }

    string GetScenePrefabPath(Scene scene)
    {
        return GameApplication.Path.PATH_PREFAB_UI + "UI_" + scene;
    }
}
