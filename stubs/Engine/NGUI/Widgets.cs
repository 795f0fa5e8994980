// Stand-ins for NGUI 2.x's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture) and the
// assets they refer to (UIAtlas, UIFont). Nothing is drawn: the widgets keep what the game sets
// (text, sprite, colour, depth, pivot, material) and answer sizes for layout.
// Written for this project from the game's calls; not NGUI's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    Material mMaterial;

    public Color color { get; set; } = Color.white;
    public int depth { get; set; }
    public Pivot pivot { get; set; } = Pivot.Center;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public virtual Material material { get { return mMaterial; } set { mMaterial = value; } }

    public virtual Texture mainTexture
    {
        get { Material m = material; return m != null ? m.mainTexture : null; }
        set { Material m = material; if (m != null) m.mainTexture = value; }
    }

    // The panel the widget belongs to: the nearest one above it.
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    // The widget's size in its own local units (the transform's scale gives the pixels).
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Where the widget's top-left corner sits, in units of its size, for its pivot.
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            Pivot pv = pivot;
            if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = -0.5f;
            else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = -1f;
            if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
            else if (pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    // Whole pixels for the position and the size.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
    }
}

public class UILabel : UIWidget
{
    string mText = "";

    public UIFont font { get; set; }

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    // The printed size in units of the font size (the transform's scale): no font metrics are
    // shipped, so a wide (CJK) character counts one unit and any other half a unit; one line per row.
    public override Vector2 relativeSize
    {
        get
        {
            string[] lines = StripSymbols(mText).Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char ch in line) w += ch >= 0x1100 ? 1f : 0.5f;
                width = Mathf.Max(width, w);
            }
            return new Vector2(Mathf.Max(width, 1f), lines.Length);
        }
    }

    // Removes NGUI's colour codes: [rrggbb] and [-].
    static string StripSymbols(string s)
    {
        var sb = new System.Text.StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
            {
                if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (!Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    string mSpriteName = "";
    float mFillAmount = 1f;

    public UIAtlas atlas { get; set; }
    public virtual Type type { get; set; }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public override Material material
    {
        get { return atlas != null && atlas.spriteMaterial != null ? atlas.spriteMaterial : base.material; }
        set { base.material = value; }
    }

    // The sprite's size in pixels when the atlas knows it (blank atlases know no sprite).
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(mSpriteName) : null;
        if (sp != null && (type == Type.Simple || type == Type.Filled))
            transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
        base.MakePixelPerfect();
    }
}

// NGUI 2.x's older sliced sprite: a sprite that is always sliced.
public class UISlicedSprite : UISprite
{
    public override Type type { get { return Type.Sliced; } set { } }
}

public class UITexture : UIWidget
{
    Material mMat;
    Shader mShader;

    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    // A texture widget in a prefab carries its material; art is not shipped, so one that has none
    // gets a blank material of NGUI's default shader.
    public override Material material
    {
        get
        {
            if (mMat == null) mMat = new Material(shader);
            return mMat;
        }
        set { mMat = value; if (value != null && value.shader != null) mShader = value.shader; }
    }

    public Shader shader
    {
        get
        {
            if (mShader == null) mShader = mMat != null && mMat.shader != null ? mMat.shader : Shader.Find("Unlit/Transparent Colored");
            return mShader;
        }
        set
        {
            mShader = value;
            if (mMat != null) mMat.shader = value;
        }
    }

    // The texture's size in pixels.
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null)
            transform.localScale = new Vector3(tex.width * uvRect.width, tex.height * uvRect.height, 1f);
        base.MakePixelPerfect();
    }
}

// An atlas: a material and the sprites cut from its texture (outer rectangles in pixels).
public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
    }

    public Material spriteMaterial { get; set; }
    public List<Sprite> spriteList { get; set; } = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in spriteList)
            if (s.name == name) return s;
        return null;
    }
}

// A bitmap font; no glyphs are shipped.
public class UIFont : MonoBehaviour
{
    public Material material { get; set; }
}
