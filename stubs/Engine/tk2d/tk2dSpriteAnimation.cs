// Stand-in for 2D Toolkit's animation data: tk2dSpriteAnimation (a library of clips, the object an
// animation bundle holds), tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame. Art is not shipped:
// a library with no clips is a blank one, which answers any clip name with a blank clip of that name
// (tk2dRuntime.BlankClips: 6 frames at 12 fps, the event the game waits for in the middle frame).
// Written for this project from the game's calls; not 2D Toolkit's code.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
    // Same order as 2D Toolkit's, which the game casts its own wrap modes and config ints to.
    public enum WrapMode
    {
        Loop = 0,
        LoopSection = 1,
        Once = 2,
        PingPong = 3,
        RandomFrame = 4,
        RandomLoop = 5,
        Single = 6,
    }

    public string name = "Default";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Loop;

    public bool Empty { get { return string.IsNullOrEmpty(name) || frames == null || frames.Length == 0; } }

    internal static tk2dSpriteAnimationClip CreateBlank(string name, tk2dSpriteCollectionData collection)
    {
        var clip = new tk2dSpriteAnimationClip
        {
            name = name,
            fps = tk2dRuntime.BlankClips.Fps,
            wrapMode = tk2dRuntime.BlankClips.IsLoop(name) ? WrapMode.Loop : WrapMode.Once,
            frames = new tk2dSpriteAnimationFrame[tk2dRuntime.BlankClips.FrameCount],
        };
        for (int i = 0; i < clip.frames.Length; i++)
            clip.frames[i] = new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = 0 };
        string evt = tk2dRuntime.BlankClips.EventFor(name);
        if (evt != null)
        {
            tk2dSpriteAnimationFrame f = clip.frames[tk2dRuntime.BlankClips.EventFrame];
            f.triggerEvent = true;
            f.eventInfo = evt;
        }
        return clip;
    }
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimationClip[] m_Clips;
    [SerializeField] bool m_Blank;
    [SerializeField] tk2dSpriteCollectionData m_BlankCollection;

    public tk2dSpriteAnimationClip[] clips
    {
        get
        {
            if (m_Clips == null || m_Clips.Length == 0) MakeBlank();
            return m_Clips;
        }
        set { m_Clips = value; }
    }

    public bool IsBlank { get { return m_Blank; } }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        tk2dSpriteAnimationClip[] all = clips;
        for (int i = 0; i < all.Length; i++)
            if (all[i] != null && all[i].name == name) return all[i];
        if (!m_Blank || string.IsNullOrEmpty(name)) return null;
        var clip = tk2dSpriteAnimationClip.CreateBlank(name, m_BlankCollection);
        var list = new List<tk2dSpriteAnimationClip>(m_Clips);
        list.Add(clip);
        m_Clips = list.ToArray();
        return clip;
    }



    void MakeBlank()
    {
        m_Blank = true;
        GameObject owner = gameObject ?? new GameObject(name);
        m_BlankCollection = tk2dSpriteCollectionData.CreateBlank(owner, owner.name);
        m_Clips = new[] { tk2dSpriteAnimationClip.CreateBlank("idle", m_BlankCollection) };
    }

    // What the asset-bundle stand-in answers for an animation bundle: a blank library.
    public static tk2dSpriteAnimation CreateBlank(string name)
    {
        var go = new GameObject(name);
        var lib = go.AddComponent<tk2dSpriteAnimation>();
        lib.MakeBlank();
        return lib;
    }
}
