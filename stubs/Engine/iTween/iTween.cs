// Stand-in for iTween: each call adds an iTween component to the target that, after "delay",
// interpolates over "time" (or at "speed") with the "easetype" curve in Update, then sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget" (default: the target) and removes
// itself. ValueTo sends "onupdate" with the current value each frame. A new tween of the same kind
// on the same object replaces the running one, as in iTween.
// Written for this project from the game's calls; not iTween's code.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        /// <summary>
        /// iTween also has quart, quint, circ, spring, bounce, elastic and punch eases, which this
        /// stub lacks, so from easeInSine on the numeric values differ from iTween's.
        /// </summary>
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        linear,
        easeInBack, easeOutBack, easeInOutBack,
    }

    enum Kind { Move, Scale, Rotate, Shake, Value, Audio }

    Kind m_Kind;
    Hashtable m_Args;
    EaseType m_Ease = EaseType.easeOutExpo;
    float m_Time = 1f;
    float m_Delay;
    float m_Elapsed;
    bool m_Local;
    bool m_Running;
    bool m_Done;
    Vector3 m_From, m_To;
    float m_FromValue, m_ToValue;
    bool m_VectorValue;
    AudioSource m_Audio;


    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, Kind.Audio, args); }

    // Stops and removes every iTween on the object.
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null || args == null) return;
        var clean = new Hashtable();
        foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Args = clean;
        tween.m_Time = Number(clean["time"], 1f);
        tween.m_Delay = Number(clean["delay"], 0f);
        tween.m_Local = clean["islocal"] is bool b && b;
        if (clean["easetype"] is EaseType ease) tween.m_Ease = ease;
        else if (clean["easetype"] is string easeName && Enum.TryParse(easeName, true, out EaseType parsed)) tween.m_Ease = parsed;
    }

    static float Number(object value, float fallback)
    {
        if (value == null) return fallback;
        try { return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); }
        catch (Exception) { return fallback; }
    }

    void Update()
    {
        if (m_Done || m_Args == null) return;
        if (!m_Running)
        {
            // Delay and elapsed time always follow Time.deltaTime, and iTween's "ignoretimescale"
            // and "looptype" arguments are ignored here, so every tween plays once at the game's
            // time scale.
            m_Delay -= Time.deltaTime;
            if (m_Delay > 0f) return;
            TweenStart();
            if (m_Done) return;
        }
        m_Elapsed += Time.deltaTime;
        float percentage = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Apply(percentage);
        if (percentage >= 1f) Complete();
    }

    void TweenStart()
    {
        m_Running = true;
        if (m_Kind != Kind.Value) ConflictCheck();
        if (m_Done) return;
        Transform t = transform;
        switch (m_Kind)
        {
            case Kind.Move:
                m_From = m_Local ? t.localPosition : t.position;
                // Only "position" gives the goal, and iTween's separate "x", "y" and "z" arguments
                // and "path" are ignored, so without "position" the object stays where it is; the
                // same holds for "scale" and "rotation" below.
                m_To = Vector(m_Args["position"], m_From);
                break;
            case Kind.Scale:
                m_From = t.localScale;
                m_To = Vector(m_Args["scale"], m_From);
                break;
            case Kind.Rotate:
                m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
                // Each Euler angle is eased straight from start to goal, so 350 to 10 degrees
                // turns back through 340 degrees, where iTween turns the short way.
                m_To = Vector(m_Args["rotation"], m_From);
                break;
            case Kind.Shake:
                m_From = t.localEulerAngles;
                m_To = Vector(m_Args["amount"], Vector3.zero);
                break;
            case Kind.Value:
                // A Vector2 "from" is eased as a Vector3 and reaches onupdate as one, and a Color
                // or Rect is read as the number 0, where iTween keeps each of these types.
                m_VectorValue = m_Args["from"] is Vector3 || m_Args["from"] is Vector2;
                if (m_VectorValue) { m_From = Vector(m_Args["from"], Vector3.zero); m_To = Vector(m_Args["to"], m_From); }
                else { m_FromValue = Number(m_Args["from"], 0f); m_ToValue = Number(m_Args["to"], m_FromValue); }
                break;
            case Kind.Audio:
                m_Audio = m_Args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
                if (m_Audio == null)
                {
                    Debug.LogError("iTween Error: AudioTo requires an AudioSource.");
                    Dispose();
                    return;
                }
                m_FromValue = m_Audio.volume;
                // Only the volume changes; the "pitch" argument, which iTween's AudioTo also
                // eases, is ignored.
                m_ToValue = Number(m_Args["volume"], m_FromValue);
                break;
        }
        if (m_Args.ContainsKey("speed"))
        {
            float speed = Number(m_Args["speed"], 0f);
            float distance = m_Kind == Kind.Value && !m_VectorValue || m_Kind == Kind.Audio ? Mathf.Abs(m_ToValue - m_FromValue)
                : m_Kind == Kind.Shake ? 0f : (m_To - m_From).magnitude;
            if (speed > 0f && m_Kind != Kind.Shake) m_Time = distance / speed;
        }
        Callback("onstart", null, false);
    }

    // A running tween of the same kind gives way to this one, unless it is the very same tween.
    void ConflictCheck()
    {
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || other.m_Done || !other.m_Running || other.m_Kind != m_Kind) continue;
            if (SameArgs(other.m_Args, m_Args)) { Dispose(); return; }
            other.Dispose();
        }
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in b)
            if (!a.ContainsKey(e.Key) || !Equals(a[e.Key], e.Value)) return false;
        return true;
    }

    static Vector3 Vector(object value, Vector3 fallback)
    {
        if (value is Vector3 v3) return v3;
        if (value is Vector2 v2) return v2;
        if (value is Transform tr) return tr.position;
        return fallback;
    }

    void Apply(float percentage)
    {
        float e = Ease(m_Ease, percentage);
        Transform t = transform;
        switch (m_Kind)
        {
            case Kind.Move:
                if (m_Local) t.localPosition = m_From + (m_To - m_From) * e;
                else t.position = m_From + (m_To - m_From) * e;
                break;
            case Kind.Scale:
                t.localScale = m_From + (m_To - m_From) * e;
                break;
            case Kind.Rotate:
                if (m_Local) t.localEulerAngles = m_From + (m_To - m_From) * e;
                else t.eulerAngles = m_From + (m_To - m_From) * e;
                break;
            case Kind.Shake:
                if (percentage >= 1f) { t.localEulerAngles = m_From; break; }
                float decay = 1f - percentage;
                t.localEulerAngles = m_From + new Vector3(
                    UnityEngine.Random.Range(-m_To.x, m_To.x) * decay,
                    UnityEngine.Random.Range(-m_To.y, m_To.y) * decay,
                    UnityEngine.Random.Range(-m_To.z, m_To.z) * decay);
                break;
            case Kind.Value:
                object value = m_VectorValue ? (object)(m_From + (m_To - m_From) * e) : m_FromValue + (m_ToValue - m_FromValue) * e;
                Callback("onupdate", value, true);
                break;
            case Kind.Audio:
                m_Audio.volume = m_FromValue + (m_ToValue - m_FromValue) * e;
                break;
        }
    }

    void Complete()
    {
        m_Done = true;
        Callback("oncomplete", null, false);
        Destroy(this);
    }

    void Dispose()
    {
        m_Done = true;
        Destroy(this);
    }

    // Sends the message named by args[name] to args[name + "target"] (default: this object).
    void Callback(string name, object value, bool useValue)
    {
        string method = m_Args[name] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = m_Args[name + "target"] as GameObject ?? gameObject;
        if (target == null) return;
        target.SendMessage(method, useValue ? value : m_Args[name + "params"], SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType ease, float p)
    {
        const float s = 1.70158f;
        switch (ease)
        {
            case EaseType.linear: return p;
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return 1f - (1f - p) * (1f - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: { float q = 1f - p; return 1f - q * q * q; }
            case EaseType.easeInOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - 4f * (1f - p) * (1f - p) * (1f - p);
            case EaseType.easeInSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(p * Mathf.PI);
            case EaseType.easeInExpo: return p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
            case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
            case EaseType.easeInOutExpo:
                if (p <= 0f || p >= 1f) return p;
                return p < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * p - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * p + 10f);
            case EaseType.easeInBack: return p * p * ((s + 1f) * p - s);
            case EaseType.easeOutBack: { float q = p - 1f; return q * q * ((s + 1f) * q + s) + 1f; }
            case EaseType.easeInOutBack:
            {
                float s2 = s * 1.525f;
                if (p < 0.5f) { float q = 2f * p; return 0.5f * q * q * ((s2 + 1f) * q - s2); }
                float r = 2f * p - 2f;
                return 0.5f * (r * r * ((s2 + 1f) * r + s2) + 2f);
            }
        }
        return p;
    }
}
