// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays clips of a tk2dSpriteAnimation on the
// tk2dSprite beside it. Update advances by Time.deltaTime at ClipFps, shows each frame's sprite,
// calls AnimationEventTriggered(animator, clip, frame) on entering a frame whose triggerEvent is set
// and AnimationCompleted(animator, clip) when a Once clip ends; loop clips wrap.
// Written for this project from the game's calls; not 2D Toolkit's code.
using System;
using UnityEngine;

/// <summary>
/// Playback state is the current clip, its time counted in frames, its fps and a serial number.
/// StartClip resets that state and shows the start frame, and UpdateAnimation turns elapsed time
/// into a frame index by the clip's wrap mode. Both hand each range of frames entered to
/// ProcessEvents, which stops once a callback has changed the serial by Play, Stop or completion.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation m_Library;

    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip m_CurrentClip;
    float m_ClipTime;       // in frames since the clip started
    float m_ClipFps;
    int m_PreviousFrame = -1;
    bool m_Playing;
    bool m_Paused;
    int m_Serial;           // bumped by Play/Stop so a callback that switches clips ends the old one's work
    tk2dBaseSprite m_Sprite;

    public tk2dSpriteAnimation Library
    {
        get { return m_Library; }
        set { m_Library = value; }
    }

    public tk2dSpriteAnimationClip CurrentClip { get { return m_CurrentClip; } }

    public float ClipFps
    {
        get { return m_ClipFps; }
        set { if (m_CurrentClip != null) m_ClipFps = value > 0 ? value : m_CurrentClip.fps; }
    }

    public bool Playing { get { return m_Playing; } }
    public bool Paused { get { return m_Paused; } }

    public tk2dBaseSprite Sprite
    {
        get
        {
            if (m_Sprite == null) m_Sprite = GetComponent<tk2dBaseSprite>();
            return m_Sprite;
        }
    }

    public tk2dSpriteAnimationClip GetClipByName(string name) { return m_Library == null ? null : m_Library.GetClipByName(name); }

    public bool IsPlaying(string name) { return m_Playing && m_CurrentClip != null && m_CurrentClip.name == name; }
    public bool IsPlaying(tk2dSpriteAnimationClip clip) { return m_Playing && m_CurrentClip != null && m_CurrentClip == clip; }

    public void Play() { if (m_CurrentClip != null) Play(m_CurrentClip); }
    public void Play(string name) { Play(Find(name)); }
    public void Play(tk2dSpriteAnimationClip clip) { StartClip(clip, 0f, 0f); }
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip != null) StartClip(clip, clipStartTime * (overrideFps > 0 ? overrideFps : clip.fps), overrideFps);
    }

    public void PlayFromFrame(int frame) { if (m_CurrentClip != null) PlayFromFrame(m_CurrentClip, frame); }
    public void PlayFromFrame(string name, int frame) { PlayFromFrame(Find(name), frame); }
    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame) { StartClip(clip, frame, 0f); }

    public void Stop()
    {
        m_Playing = false;
        m_Serial++;
    }

    public void Pause() { m_Paused = true; }
    public void Resume() { m_Paused = false; }

    tk2dSpriteAnimationClip Find(string name)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip == null) Debug.LogWarning("tk2dSpriteAnimator: no clip named '" + name + "' in " + (m_Library != null ? m_Library.name : "(no library)"));
        return clip;
    }

    void StartClip(tk2dSpriteAnimationClip clip, float startFrame, float overrideFps)
    {
        if (clip == null) return;
        if (clip.Empty)
        {
            Debug.LogWarning("tk2dSpriteAnimator: clip '" + clip.name + "' has no frames");
            return;
        }
        int serial = ++m_Serial;
        m_CurrentClip = clip;
        m_ClipFps = overrideFps > 0 ? overrideFps : (clip.fps > 0 ? clip.fps : 1f);
        m_ClipTime = Mathf.Max(0f, startFrame);
        m_PreviousFrame = -1;
        m_Playing = true;
        m_Paused = false;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
        {
            SetFrame(clip, 0);
            m_Playing = false;
            return;
        }
        int frame = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once ? Mathf.Min((int)m_ClipTime, clip.frames.Length - 1) : LoopFrame(clip, (int)m_ClipTime);
        SetFrame(clip, frame);
        ProcessEvents(clip, frame - 1, frame, serial);
    }

    void Update() { UpdateAnimation(Time.deltaTime); }

    public void UpdateAnimation(float deltaTime)
    {
        if (!m_Playing || m_Paused || m_CurrentClip == null || m_CurrentClip.Empty) return;
        tk2dSpriteAnimationClip clip = m_CurrentClip;
        int serial = m_Serial;
        int count = clip.frames.Length;
        int previous = m_PreviousFrame;
        m_ClipTime += deltaTime * m_ClipFps;

        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
        {
            int frame = (int)m_ClipTime;
            if (frame >= count)
            {
                SetFrame(clip, count - 1);
                if (ProcessEvents(clip, previous, count - 1, serial)) Complete(clip);
            }
            else if (frame != previous)
            {
                SetFrame(clip, frame);
                ProcessEvents(clip, previous, frame, serial);
            }
            return;
        }
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single) return;

        int current = LoopFrame(clip, (int)m_ClipTime);
        if (current == previous) return;
        SetFrame(clip, current);
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.PingPong) ProcessEvents(clip, current - 1, current, serial);
        else if (current < previous)
        {
            // Wrapped: the frames to the end, then from the loop start to the current one.
            if (ProcessEvents(clip, previous, count - 1, serial))
                ProcessEvents(clip, LoopStart(clip) - 1, current, serial);
        }
        else ProcessEvents(clip, previous, current, serial);
    }

    static int LoopStart(tk2dSpriteAnimationClip clip)
    {
        return clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.LoopSection ? Mathf.Clamp(clip.loopStart, 0, clip.frames.Length - 1) : 0;
    }

    // Loop, LoopSection, PingPong and the random modes all wrap; LoopSection from loopStart.
    static int LoopFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        int count = clip.frames.Length;
        // The random wrap modes fall through to this plain wrap, so their frames come in order
        // here, unlike 2D Toolkit, which picks them at random.
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.PingPong && count > 1)
        {
            int period = 2 * count - 2;
            int t = frame % period;
            return t < count ? t : period - t;
        }
        int start = LoopStart(clip);
        if (frame < count) return frame;
        return start + (frame - start) % (count - start);
    }

    void SetFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        m_PreviousFrame = frame;
        tk2dSpriteAnimationFrame f = clip.frames[frame];
        if (f != null && f.spriteCollection != null && Sprite != null) Sprite.SetSprite(f.spriteCollection, f.spriteId);
    }

    // Fires the events of frames (start, last]; false when a callback switched or stopped the clip.
    bool ProcessEvents(tk2dSpriteAnimationClip clip, int start, int last, int serial)
    {
        for (int i = start + 1; i <= last; i++)
        {
            if (serial != m_Serial || m_Destroyed) return false;
            tk2dSpriteAnimationFrame f = clip.frames[i];
            if (f != null && f.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, i);
        }
        return serial == m_Serial && !m_Destroyed;
    }

    void Complete(tk2dSpriteAnimationClip clip)
    {
        m_Playing = false;
        m_PreviousFrame = -1;
        m_Serial++;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }
}
