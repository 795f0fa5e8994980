// Stand-ins for NGUI 2.x's controls: UICheckbox, UIImageButton, UIButtonScale, UIInput, UISlider,
// UIScrollBar, UIPopupList and UISpriteAnimation. They react to the messages UICamera sends as
// NGUI's do, as far as the game reads them. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

// A toggle: a click flips isChecked; each change calls onStateChange. The prefab's start state is not
// shipped, so a checkbox starts unchecked; its Start reports that state once, as NGUI's does.
// Checkboxes that a view gives one radioButtonRoot are one group: checking one unchecks the others,
// and a click on the checked one leaves it checked.
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public bool startsChecked;
    public Transform radioButtonRoot;
    [NonSerialized] public OnStateChange onStateChange;

    [NonSerialized] bool mChecked;
    [NonSerialized] bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || !mStarted) Set(value); }
    }

    // A clickable control carries a collider in NGUI's prefabs; the bundles here do not list it.
    void Awake() { if (GetComponent<Collider>() == null) NGUITools.AddWidgetCollider(gameObject); }

    void Start()
    {
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    // Before Start it only sets the state Start reports.
    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state) return;
        if (state && radioButtonRoot != null)
        {
            foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
            {
                if (other != this && other.radioButtonRoot == radioButtonRoot) other.Set(false);
            }
        }
        mChecked = state;
        if (onStateChange != null) onStateChange(mChecked);
    }
}

// A button that shows one of four sprites; disabling it disables its collider.
public class UIImageButton : MonoBehaviour
{
    UISprite mTarget;

    public string normalSprite = "";
    public string hoverSprite = "";
    public string pressedSprite = "";
    public string disabledSprite = "";

    public UISprite target
    {
        get { if (mTarget == null) mTarget = GetComponentInChildren<UISprite>(); return mTarget; }
        set { mTarget = value; }
    }

    public bool isEnabled
    {
        get { Collider col = GetComponent<Collider>(); return col != null && col.enabled; }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col == null || col.enabled == value) return;
            col.enabled = value;
            UpdateImage();
        }
    }

    // A clickable control carries a collider in NGUI's prefabs; the bundles here do not list it.
    void Awake() { if (GetComponent<Collider>() == null) NGUITools.AddWidgetCollider(gameObject); }

    void OnEnable() { UpdateImage(); }

    void OnPress(bool pressed)
    {
        if (!isEnabled || target == null) return;
        if (pressed)
        {
            target.spriteName = pressedSprite;
            target.MakePixelPerfect();
        }
        else UpdateImage();
    }

    void UpdateImage()
    {
        if (target == null) return;
        string name = isEnabled ? normalSprite : disabledSprite;
        if (string.IsNullOrEmpty(name)) return;
        target.spriteName = name;
        target.MakePixelPerfect();
    }
}

// Scales the button while it is pressed.
public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    [NonSerialized] Vector3 mScale;
    [NonSerialized] bool mStarted;

    void Start()
    {
        mStarted = true;
        mScale = transform.localScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) Start();
        TweenScale.Begin(gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
    }
}

// A text field. The text starts as its label's; the player types with UIInput.Type.
public class UIInput : MonoBehaviour
{
    UILabel mLabel;
    [NonSerialized] string mText;

    public string functionName = "OnSubmit";

    public UILabel label
    {
        get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
        set { mLabel = value; }
    }

    public string text
    {
        get
        {
            if (mText == null) mText = label != null ? label.text : "";
            return mText;
        }
        set
        {
            mText = value ?? "";
            if (label != null) label.text = mText;
        }
    }

    // Sends the text to the object's scripts, as NGUI does when the keyboard's Return is pressed.
    public void Submit()
    {
        if (!string.IsNullOrEmpty(functionName)) gameObject.SendMessage(functionName, text, SendMessageOptions.DontRequireReceiver);
    }

    // The player types 'text' into the input on the object (or below it) and submits it.
    public static bool Type(GameObject go, string text)
    {
        UIInput input = go != null ? go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>() : null;
        if (input == null) return false;
        input.text = text;
        input.Submit();
        return true;
    }
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

// A scroll bar's position (0..1) and bar size; a change of position is reported to onChange.
public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);

    float mValue;
    float mSize = 1f;

    [NonSerialized] public OnScrollBarChange onChange;

    public float scrollValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (onChange != null) onChange(this);
        }
    }

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}

public class UIPopupList : MonoBehaviour
{
    public UIAtlas atlas;
    public UIFont font;
}

// Plays the atlas sprites named namePrefix* on the sprite. A blank atlas has no such sprites; the
// animation then lasts a fixed 10 frames. The game only plays one-shot animations (Reset, then waits
// for isPlaying to drop), so loop defaults to false here; the prefab's value is not shipped.
public class UISpriteAnimation : MonoBehaviour
{
    const int BlankFrames = 10;

    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop;

    [NonSerialized] List<string> mSpriteNames = new List<string>();
    [NonSerialized] bool mActive = true;
    [NonSerialized] float mDelta;
    [NonSerialized] int mIndex;

    public bool isPlaying { get { return mActive; } }

    void Start() { RebuildSpriteList(); }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        int count = mSpriteNames.Count > 0 ? mSpriteNames.Count : BlankFrames;
        while (mActive && rate < mDelta)
        {
            mDelta -= rate;
            if (++mIndex >= count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive && mIndex < mSpriteNames.Count)
            {
                UISprite sprite = GetComponent<UISprite>();
                if (sprite != null) sprite.spriteName = mSpriteNames[mIndex];
            }
        }
    }

    public void RebuildSpriteList()
    {
        mSpriteNames.Clear();
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null) return;
        foreach (UIAtlas.Sprite s in sprite.atlas.spriteList)
            if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix, StringComparison.Ordinal)) mSpriteNames.Add(s.name);
        mSpriteNames.Sort(string.CompareOrdinal);
    }

    // From the first frame again, playing.
    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && mSpriteNames.Count > 0)
        {
            sprite.spriteName = mSpriteNames[0];
            sprite.MakePixelPerfect();
        }
    }
}
