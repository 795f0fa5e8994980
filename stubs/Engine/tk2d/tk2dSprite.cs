// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite): which sprite of which collection
// is shown, with colour, scale and flip. Nothing is drawn; the mesh components a sprite requires are
// there for the code that reads them. Written for this project from the game's calls; not 2D Toolkit's code.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData m_Collection;
    [SerializeField] int m_SpriteId;
    [SerializeField] Color m_Color = Color.white;
    [SerializeField] Vector3 m_Scale = Vector3.one;

    /// <summary>
    /// The mesh parts come only when Awake runs, so a sprite in a dormant prefab has none; 2D
    /// Toolkit's sprite requires them, so Unity adds them with it.
    /// </summary>
    void Awake()
    {
        if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
    }

    public tk2dSpriteCollectionData Collection
    {
        get { return m_Collection; }
        set { m_Collection = value; }
    }

    public int spriteId
    {
        get { return m_SpriteId; }
        set
        {
            if (m_Collection == null || m_Collection.Count == 0) { m_SpriteId = value; return; }
            m_SpriteId = Mathf.Clamp(value, 0, m_Collection.Count - 1);
        }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return m_Collection != null && m_Collection.IsValidSpriteId(m_SpriteId) ? m_Collection.spriteDefinitions[m_SpriteId] : null; }
    }

    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    public Vector3 scale
    {
        get { return m_Scale; }
        set { m_Scale = value; }
    }

    public bool FlipX
    {
        get { return m_Scale.x < 0; }
        set { m_Scale = new Vector3(Mathf.Abs(m_Scale.x) * (value ? -1 : 1), m_Scale.y, m_Scale.z); }
    }


    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

    public bool SetSprite(string spriteName)
    {
        int id = m_Collection == null ? -1 : m_Collection.GetSpriteIdByName(spriteName, -1);
        if (id == -1)
        {
            Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
            return false;
        }
        SetSprite(id);
        return true;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        m_Collection = newCollection;
        spriteId = newSpriteId;
    }
}

public class tk2dSprite : tk2dBaseSprite { }
