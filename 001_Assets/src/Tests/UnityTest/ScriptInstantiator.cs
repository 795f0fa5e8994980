/*
 * Creates MonoBehaviour objects for tests and remembers them, so that one CleanUp call destroys
 * them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Reflection;

public class ScriptInstantiator
{
    public ScriptInstantiator()
    {
        this.GameObjects = new List<GameObject>();
    }

    private List<GameObject> GameObjects { get; set; }

    /// <summary>
    /// First loads the prefab Resources/Prefabs/&lt;type name&gt;; if there is none, it makes an
    /// empty GameObject. It then reuses an existing T component or adds one, and calls a public
    /// Start by reflection so setup runs immediately.
    /// </summary>
    public T InstantiateScript<T>() where T : MonoBehaviour
    {
        GameObject go;
        var res = Resources.Load("Prefabs/" + typeof(T).Name);
        if (res == null)
        {
            go = new GameObject();
        }
        else
        {
            go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + typeof(T).Name)) as GameObject;
        }

        go.name = typeof(T).Name + "(Test)";
        var monoScript = go.GetComponent<T>();
        if (monoScript == null)
            monoScript = go.AddComponent<T>();

        var method = typeof (T).GetMethod("Start");
        if (method != null)
        {
            method.Invoke(monoScript, null);
        }

        GameObjects.Add(go);

        return monoScript;
    }

    /// <summary>
    /// DestroyImmediate removes each object at once. The list is then emptied, so a second call
    /// does nothing.
    /// </summary>
    public void CleanUp()
    {
        foreach (var go in GameObjects)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }

        GameObjects.Clear();
    }
}
