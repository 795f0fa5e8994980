/*
 * Holds scenes by SceneID with one active id, and loads a Unity level asynchronously through a
 * coroutine on the app instance. OnResLoaded turns a resource path into a level name and starts
 * the load. Progress goes to the active scene, and OnLevelWasLoaded runs its Init.
 * DestroyActivedScene cancels whichever stage is pending, a resource request or a level load,
 * before deinitialising the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;

internal class SceneMgr
{
    private Dictionary<SceneID, IScene> _sceneDic = new Dictionary<SceneID, IScene>();
    private SceneID activedID;
    private AsyncOperation _loadOperation = null;
    private IEnumerator _loadRoutine = null;
    private string _reqPath = string.Empty;

    public IScene ActivedScene
    {
        get
        {
            // Returns null when the active id is not registered, as after teardown sets UNKNOWN,
            // which Init does not register.
            if (_sceneDic.ContainsKey(activedID))
            {
                return _sceneDic[activedID];
            }
            return null;
        }
    }

    public void Init()
    {
        _sceneDic.Add(SceneID.NORMAL, new BaseScene());
    }

    public void DeInit()
    {
        DestroyActivedScene();
        _sceneDic.Clear();
    }

    public void Load(SceneID sceneID, string sceneName)
    {
    }

    public void OnLevelWasLoaded()
    {
        if (ActivedScene != null)
        {
            ActivedScene.Init();
        }
    }

    IEnumerator LoadLevelAsync(string sceneName)
    {
        _loadOperation = Application.LoadLevelAsync(sceneName);

        // Progress is reported once before the load and as 1 after it completes.
        if (ActivedScene != null)
            ActivedScene.UpdateProgress(_loadOperation.progress);

        yield return _loadOperation;

        _loadOperation = null;
        ActivedScene.UpdateProgress(1f);
    }

    void OnResLoaded(string scenePath)
    {
        // Cleared so a later teardown does not cancel a request that has already finished.
        _reqPath = string.Empty;
        _loadRoutine = LoadLevelAsync(GetSceneName(scenePath));
        App.Instance.StartCoroutine(_loadRoutine);
    }

    void DestroyActivedScene()
    {
        if (!string.IsNullOrEmpty(_reqPath))
        {
            UFResource.CancelReqResource(_reqPath);
            _reqPath = string.Empty;
        }

        // A non-null operation marks a level load still in progress.
        if (_loadOperation != null)
        {
            App.Instance.StopCoroutine(_loadRoutine);
            _loadOperation = null;
        }

        if (ActivedScene != null)
        {
            ActivedScene.DeInit();

            activedID = SceneID.UNKNOWN;
        }
    }

    private string GetSceneName(string scenePath)
    {
        // Example: "scenes/Battle.unity3d" gives "Battle"; everything after the first dot of the
        // last segment is dropped.
        string[] path = scenePath.Split('/');
        string name = path[path.Length - 1];
        string[] nameArray = name.Split('.');
        return nameArray[0];
    }
}
