/*
 * Minimal IScene holding a loaded flag that Init sets and DeInit clears, plus a progress value.
 */
using UnityEngine;

internal class BaseScene : IScene
{
    private float _progress;
    private bool _loaded;
    private string _name = string.Empty;

    public BaseScene() { }

    public string Name
    {
        get { return _name; }
    }

    public float Progress
    {
        get { return _progress; }
    }

    public bool Loaded
    {
        get { return _loaded; }
    }

    public virtual void Init()
    {
        _loaded = true;
    }

    public virtual void DeInit()
    {
        _loaded = false;
    }

    /// <summary>
    /// Stores the value as given, with no clamping here.
    /// </summary>
    public virtual void UpdateProgress(float progress)
    {
        _progress = progress;
    }
}
