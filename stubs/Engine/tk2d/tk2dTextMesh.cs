// Stand-in for 2D Toolkit's tk2dTextMesh and tk2dFontData: text, colour and gradient that the game
// sets and commits. Nothing is drawn; the mesh components a text mesh requires are there for the code
// that reads them. Written for this project from the game's calls; not 2D Toolkit's code.
using UnityEngine;

public class tk2dFontData : Object
{
    public Material material;
    public Material materialInst;
    public Texture2D gradientTexture;
}

public class tk2dTextMesh : MonoBehaviour
{
    public tk2dFontData font = new tk2dFontData();
    [SerializeField] string m_Text = "";
    [SerializeField] Color m_Color = Color.white;
    [SerializeField] int m_TextureGradient;
    [SerializeField] Vector3 m_Scale = Vector3.one;
    bool m_Dirty;

    void Awake()
    {
        if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
    }

    public string text
    {
        get { return m_Text; }
        set { m_Text = value ?? ""; m_Dirty = true; }
    }

    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; m_Dirty = true; }
    }

    public int textureGradient
    {
        get { return m_TextureGradient; }
        set { m_TextureGradient = value; m_Dirty = true; }
    }

    public Vector3 scale
    {
        get { return m_Scale; }
        set { m_Scale = value; m_Dirty = true; }
    }

    // The text as last committed (what a real text mesh would be showing).
    public string CommittedText { get; private set; } = "";


    public void Commit()
    {
        CommittedText = m_Text;
        m_Dirty = false;
    }
}
