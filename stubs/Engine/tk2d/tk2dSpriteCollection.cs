// Stand-in for 2D Toolkit's sprite collections: tk2dSpriteCollection (the object a collection
// bundle holds), tk2dSpriteCollectionData (the sprites a tk2dSprite shows) and tk2dSpriteDefinition.
// Art is not shipped: a blank collection answers any sprite name with a blank sprite of that name.
// Written for this project from the game's calls; not 2D Toolkit's code.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name = "";
    public Material material;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string spriteCollectionName = "";
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public Texture[] textures = new Texture[0];
    public Material[] materials = new Material[0];
    [SerializeField] bool m_Blank;

    public int Count { get { return spriteDefinitions.Length; } }
    public bool IsBlank { get { return m_Blank; } }

    public bool IsValidSpriteId(int id) { return id >= 0 && id < spriteDefinitions.Length; }

    public int GetSpriteIdByName(string name) { return GetSpriteIdByName(name, 0); }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        if (m_Blank && !string.IsNullOrEmpty(name)) return AddBlankSprite(name);
        return defaultValue;
    }

    int AddBlankSprite(string name)
    {
        var list = new List<tk2dSpriteDefinition>(spriteDefinitions);
        list.Add(new tk2dSpriteDefinition { name = name, material = materials.Length > 0 ? materials[0] : null });
        spriteDefinitions = list.ToArray();
        return spriteDefinitions.Length - 1;
    }

    // A blank collection on the given object: one blank sprite, more made on demand by name.
    public static tk2dSpriteCollectionData CreateBlank(GameObject owner, string name)
    {
        var data = owner.GetComponent<tk2dSpriteCollectionData>() ?? owner.AddComponent<tk2dSpriteCollectionData>();
        data.m_Blank = true;
        data.spriteCollectionName = name;
        data.materials = new[] { new Material((Shader)null) { name = name } };
        if (data.spriteDefinitions.Length == 0) data.AddBlankSprite("blank");
        return data;
    }
}

public class tk2dSpriteCollection : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData m_SpriteCollection;

    // A collection object that was given no data is a blank one.
    public tk2dSpriteCollectionData spriteCollection
    {
        get
        {
            if (m_SpriteCollection == null) m_SpriteCollection = tk2dSpriteCollectionData.CreateBlank(gameObject, name);
            return m_SpriteCollection;
        }
        set { m_SpriteCollection = value; }
    }

    // What the asset-bundle stand-in answers for a sprite collection bundle.
    public static tk2dSpriteCollection CreateBlank(string name)
    {
        var go = new GameObject(name);
        var coll = go.AddComponent<tk2dSpriteCollection>();
        coll.m_SpriteCollection = tk2dSpriteCollectionData.CreateBlank(go, name);
        return coll;
    }
}
