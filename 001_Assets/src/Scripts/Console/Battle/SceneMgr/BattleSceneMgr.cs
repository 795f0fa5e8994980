/*
 * Builds and moves the battle backdrop in three layers. The middle layer is the first UISprite
 * under the scene root; three background copies sit beside it, and four foreground copies sit
 * under the SceneFg child, the last being a black mask used for fades. Per wave, atlas ids come
 * from BattleSceneConfig through GetScenesIds. The static LoadBattleMap only requests those
 * atlases, while ShowBattleMap requests them with a callback that assigns and shows each sprite.
 * SetBattleScenePosX scrolls the layers, with per-layer parallax speeds in PVE, and Update steps
 * whichever fade is active by changing the mask's alpha.
 */
using UnityEngine;

internal class BattleSceneMgr
{
    GameObject m_BattleSceneRoot;
    UISprite m_BattleSceneTex;
    UISprite[] m_BattleSceneTexBgs;
    /// <summary>
    /// Foreground slots 0 to 2 take wave foreground sprites. Slot 3 is the fade mask, which
    /// scrolling skips and SetMaskAlpha alone changes.
    /// </summary>
    UISprite[] m_BattleSceneTexFgs;
    
    bool m_FadeOutScene;
    bool m_FadeInScene;

    float m_SceneInitPosX;
    float m_SceneFgInitPosX;
    /// <summary>
    /// Fade progress from 0 to 1. The mask's alpha is set to one minus this value.
    /// </summary>
    float m_SceneAlpha;

    /// <summary>
    /// Static so the static LoadBattleMap can set it without an instance. aSceneConf reads it.
    /// </summary>
    static int m_SceneId;

    public bool aFadeOutScene
    {
        set
        {
            // Setting either fade flag sets the other to the opposite value, so assigning false
            // here starts a fade-in, from alpha 1.
            m_FadeInScene = !value;
            m_FadeOutScene = value;
            m_SceneAlpha = 1;
        }
    }

    public bool aFadeInScene
    {
        set
        {
            m_FadeInScene = value;
            m_FadeOutScene = !value;
            // Fade-in starts at 0.3, so the mask begins at 0.7 opacity rather than fully black.
            m_SceneAlpha = 0.3f;
        }
    }

    BattleState aBattleState
    {
        get
        {
            return App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        }
    }

    public BattleSceneConfig aSceneConf
    {
        get
        {
            return BattleSceneConfig.dic[m_SceneId];
        }
    }

    public void Init(GameObject scene)
    {
        if (scene == null)
        {
            return;
        }

        // The foreground start x is 140 right of the middle layer's, matching the +140 offset
        // SetBattleScenePosX keeps for foregrounds.
        m_SceneInitPosX = -568;
        m_SceneFgInitPosX = -428;

        m_BattleSceneRoot = scene;

        Transform sceneFg = scene.transform.FindChild("SceneFg");

        // Takes the first UISprite found, inactive ones included, as the middle layer and as the
        // template for every copy below.
        m_BattleSceneTex = scene.GetComponentsInChildren<UISprite>(true)[0];

        m_BattleSceneTexBgs = new UISprite[3];
        m_BattleSceneTexFgs = new UISprite[4];

        for (int i = 0; i < 3; i++)
        {
            GameObject go = MonoBehaviour.Instantiate(m_BattleSceneTex.gameObject) as GameObject;
            m_BattleSceneTexBgs[i] = go.GetComponent<UISprite>();
            
            go.transform.parent = m_BattleSceneTex.transform.parent;
            Vector3 pos = m_BattleSceneTex.transform.localPosition;
            pos.x = m_SceneInitPosX;
            // Each background copy sits one step further back in z than the last (template z +1,
            // +2, +3). SetBattleScene turns that z into a lower draw depth.
            pos.z = pos.z + i + 1;
            go.transform.localPosition = pos;
            go.transform.localRotation = m_BattleSceneTex.transform.localRotation;
            go.transform.localScale = m_BattleSceneTex.transform.localScale;

            go.SetActive(false);
        }

        
        for (int i = 0; i < 4; i++)
        {
            GameObject go = MonoBehaviour.Instantiate(m_BattleSceneTex.gameObject) as GameObject;
            m_BattleSceneTexFgs[i] = go.GetComponent<UISprite>();
            m_BattleSceneTexFgs[i].pivot = UIWidget.Pivot.Center;

            // Foreground copies are parented under SceneFg, so they move and layer with that child
            // rather than with the middle sprite.
            go.transform.parent = sceneFg;
            Vector3 pos = m_BattleSceneTex.transform.localPosition;
            pos.x = m_SceneFgInitPosX;
            pos.z = pos.z + i + 2;
            go.transform.localPosition = pos;
            go.transform.localRotation = m_BattleSceneTex.transform.localRotation;
            go.transform.localScale = m_BattleSceneTex.transform.localScale;

            go.SetActive(false);
        }
        
        NGUITools.SetLayer(sceneFg.gameObject, 8);
        
        // Slot 3 becomes the fade mask. Unlike the other copies it is active from Init on, and
        // only its color alpha changes afterwards.
        m_BattleSceneTexFgs[3].atlas = App.UI.Root.CommonAtlas[0];
        m_BattleSceneTexFgs[3].pivot = UIWidget.Pivot.Center;
        m_BattleSceneTexFgs[3].spriteName = "blank";
        m_BattleSceneTexFgs[3].depth = -1;
        m_BattleSceneTexFgs[3].MakePixelPerfect();
        m_BattleSceneTexFgs[3].type = UISprite.Type.Sliced;
        m_BattleSceneTexFgs[3].color = Color.black;
        m_BattleSceneTexFgs[3].transform.localPosition = Vector3.zero;
        m_BattleSceneTexFgs[3].transform.localScale = new Vector3(1236, 740, 1);
        m_BattleSceneTexFgs[3].gameObject.SetActive(true);
    }

    public void DeInit()
    {
        NGUITools.SetActive(m_BattleSceneRoot, false);
        m_BattleSceneRoot = null;

        // The middle sprite belongs to the scene and only has its atlas cleared, while the created
        // copies are destroyed. Init must have run first, since the copy arrays are read without
        // checks.
        if (m_BattleSceneTex != null)
        {
            m_BattleSceneTex.atlas = null;
        }
        m_BattleSceneTex = null;

        for (int i = 0; i < m_BattleSceneTexBgs.Length; i++)
        {
            m_BattleSceneTexBgs[i].atlas = null;
            GameObject.Destroy(m_BattleSceneTexBgs[i].gameObject);
        }

        for (int i = 0; i < m_BattleSceneTexFgs.Length; i++)
        {
            m_BattleSceneTexFgs[i].atlas = null;
            GameObject.Destroy(m_BattleSceneTexFgs[i].gameObject);
        }
    }

    public void Update()
    {
        // Both flags are checked each frame, though the fade setters keep only one of them on.
        if (m_FadeInScene)
        {
            FadeInScene();
        }

        if (m_FadeOutScene)
        {
            FadeOutScene();
        }
    }

    void SetBattleScene(UIAtlas atlas, int idx, string spriteName, SceneTexType sceneTexType)
    {
        UISprite sceneTexture = GetSceneTex(idx, sceneTexType);
        sceneTexture.atlas = atlas;
        sceneTexture.spriteName = spriteName;
        // Depth is the negated whole part of local z. A background with z 3 draws at -3, behind a
        // middle sprite at z 0.
        sceneTexture.depth = (int)sceneTexture.transform.localPosition.z * -1;
        sceneTexture.MakePixelPerfect();

        // Showing any one layer also activates the scene root.
        m_BattleSceneRoot.SetActive(true);
        sceneTexture.gameObject.SetActive(true);
    }

    void SetMaskAlpha(float a)
    {
        UISprite sceneTexture = m_BattleSceneTexFgs[3];
        Color c = sceneTexture.color;
        c.a = a;
        sceneTexture.color = c;
    }

    void SetBattleSceneAlpha(float a, int idx, SceneTexType sceneTexType)
    {
        UISprite sceneTexture = GetSceneTex(idx, sceneTexType);
        Color c = sceneTexture.color;
        c.a = a;
        sceneTexture.color = c;
    }

    public void SetBattleScenePosX(float posX)
    {
        UISprite sceneTexture = m_BattleSceneTex;
        Vector3 pos = sceneTexture.transform.localPosition;
        pos.x = posX;
        sceneTexture.transform.localPosition = pos;

        if (aBattleState.BattleType == BattleType.PVE)
        {
            // Speeds follow the current wave, with CurWave 1 using set 0.
            float[] spds = GetPveSceneBgsSpd(aBattleState.PveConf, aBattleState.CurWave - 1);

            for (int i = 0; i < spds.Length; i++)
            {
                // Parallax: each background moves by the middle layer's displacement times its
                // speed. With start -568, posX -668 and speed 0.5, that background lands at -618;
                // speed 1 moves it with the middle layer.
                float point = posX - m_SceneInitPosX;
                point *= spds[i];
                point += m_SceneInitPosX;
                pos = m_BattleSceneTexBgs[i].transform.localPosition;
                pos.x = point;
                m_BattleSceneTexBgs[i].transform.localPosition = pos;
            }

            for (int i = 0; i < m_BattleSceneTexFgs.Length; i++)
            {
                if (i == 3)
                {
                    continue;
                }
                // Foregrounds 0 to 2 stay a fixed 140 right of the middle layer with no parallax.
                // The mask at index 3 is left in place.
                float point = posX + 140;
                pos = m_BattleSceneTexFgs[i].transform.localPosition;
                pos.x = point;
                m_BattleSceneTexFgs[i].transform.localPosition = pos;
            }

        }
    }

    UISprite GetSceneTex(int idx, SceneTexType sceneTexType)
    {
        UISprite sceneTexture = null;

        // Any type other than Mid or Bg selects a foreground slot.
        if (sceneTexType == SceneTexType.Mid)
        {
            sceneTexture = m_BattleSceneTex;
        }
        else if (sceneTexType == SceneTexType.Bg)
        {
            sceneTexture = m_BattleSceneTexBgs[idx];
        }
        else
        {
            sceneTexture = m_BattleSceneTexFgs[idx];
        }

        return sceneTexture;
    }

    public float GetBattleScenePosX()
    {
        UISprite sceneTexture = m_BattleSceneTex;
        Vector3 pos = sceneTexture.transform.localPosition;
        return pos.x;
    }

    public float GetBattleSceneAlpha()
    {
        UISprite sceneTexture = m_BattleSceneTex;
        return sceneTexture.color.a;
    }

    public void ResetBattleScene()
    {
        UISprite sceneTexture = m_BattleSceneTex;
        // Resets x to the start position and z to 0 for the middle layer and 1 to 3 for the
        // backgrounds. Foregrounds are left where they are.
        sceneTexture.transform.localPosition = new Vector3(m_SceneInitPosX, 0, 0);
        
        for (int i = 0; i < m_BattleSceneTexBgs.Length; i++)
        {
            m_BattleSceneTexBgs[i].transform.localPosition = new Vector3(m_SceneInitPosX, 0, i + 1);
        }
    }

    public void FadeOutScene()
    {
        bool end = false;
        float a = m_SceneAlpha;
        // Alpha falls by one per second, so starting at 1 the mask goes from clear to opaque in
        // about a second.
        a -= Time.deltaTime;
        if (a < 0)
        {
            a = 0;
        }
        else
        {
            // Here end means keep going. The flag stays true while alpha is still at or above
            // zero, and turns off on the frame it would drop below zero, after clamping to 0.
            end = true;
        }

        SetMaskAlpha(1- a);
        m_SceneAlpha = a;
        m_FadeOutScene = end;
    }

    public void FadeInScene()
    {
        bool end = false;
        float a = m_SceneAlpha;
        // Rises 0.8 per second. From 0.3, the mask clears from 0.7 to 0 in roughly 0.875 seconds,
        // stopping on the frame alpha passes 1.
        a += Time.deltaTime * 0.8f;
        if (a > 1)
        {
            a = 1;
        }
        else
        {
            end = true;
        }
        SetMaskAlpha(1- a);
        m_FadeInScene = end;
        m_SceneAlpha = a;
    }

    public static void LoadBattleMap(int sceneId, int curWave = 1)
    {
        // Stores the scene id for aSceneConf before requesting atlases. curWave 1 selects wave
        // index 0.
        m_SceneId = sceneId;

        int midScene;
        int[] bgScenes;
        int[] fgScenes;
        GetScenesIds(sceneId, curWave - 1, out midScene, out bgScenes, out fgScenes);
        
        ReqMap(new int[] { midScene });
        if (bgScenes != null)
        {
            ReqMap(bgScenes);
        }
        if (fgScenes != null)
        {
            ReqMap(fgScenes);
        }
    }

    private static void ReqMap(int[] battleSceneAtlasIDs)
    {
        foreach (int id in battleSceneAtlasIDs)
        {
            if (BattleSceneAtlasConfig.dic.ContainsKey(id))
            {
                // Requested with no callback, so this only starts loading; ShowMap assigns the
                // sprites. Ids missing from the config are skipped.
                ResManager.ReqAtlas(BattleSceneAtlasConfig.dic[id].bundleName, null);
            }
        }
    }

    public static void ReleaseBattleMap()
    {
        ResManager.ReleaseAtlas();
    }

    public void LoadBattleMap()
    {
        // Does nothing for the first wave.
        if (aBattleState.CurWave <= 1)
        {
            return;
        }

        // Needs more scene entries than CurWave, so CurWave 2 requires at least 3. Otherwise it
        // warns and loads nothing.
        if (aSceneConf.scenes.Length <= aBattleState.CurWave)
        {
            Logger.LogWarning("the PveConf scenes Length <= aBattleState CurWave   pveId:" + aBattleState.PveID);
            return;
        }

        LoadBattleMap(aBattleState.PveConf.sceneId, aBattleState.CurWave);
    }

    public void ShowBattleMap()
    {
        int sceneId = 0;
        int curWave = 1;
        switch (aBattleState.BattleType)
        {
            case BattleType.PVP:
                sceneId = BattleSysConf.STR_PVP_SCENE;   
                break;
            case BattleType.PVP_REPLAY:
                sceneId = BattleSysConf.STR_PVP_SCENE;
                break;
            case BattleType.BOSS:
                sceneId = BattleSysConf.STR_BOSS_SCENE;
                break;
            case BattleType.PVE:
                sceneId = aBattleState.PveConf.sceneId;
                // Only PVE uses the current wave. Every other type shows wave index 0, and an
                // unlisted type uses scene id 0.
                curWave = aBattleState.CurWave;
                break;
            case BattleType.DemoBattle:
                sceneId = BattleSysConf.STR_PVP_SCENE;
                break;
            case BattleType.CAMP:
                sceneId = aBattleState.CampConf.scene;
                break;
            default:
                break;
        }
        m_SceneId = sceneId;

        int midScene;
        int[] bgScenes;
        int[] fgScenes;
        GetScenesIds(sceneId, curWave - 1, out midScene, out bgScenes, out fgScenes);

        ShowMap(midScene, 0, SceneTexType.Mid);
        if (bgScenes != null)
        {
            for (int i = 0; i < bgScenes.Length; i++)
            {
                ShowMap(bgScenes[i], i, SceneTexType.Bg);
            }
        }
        if (fgScenes != null)
        {
            for (int i = 0; i < fgScenes.Length; i++)
            {
                ShowMap(fgScenes[i], i, SceneTexType.Fg);
            }
        }
    }

    void ShowMap(int battleSceneAtlasID, int idx, SceneTexType sceneTexType)
    {
        // An id missing from the config leaves that slot unchanged.
        var atlasConf = BattleSceneAtlasConfig.dic.ContainsKey(battleSceneAtlasID) ? BattleSceneAtlasConfig.dic[battleSceneAtlasID] : null;
        
        if (atlasConf == null)
        {
            return;
        }
        
        // The sprite is set in the load callback, which captures the slot index and layer type.
        ResManager.ReqAtlas(atlasConf.bundleName, (atlas) => {
            SetBattleScene(atlas, idx, atlasConf.spriteName, sceneTexType);
        });
    }

    public int GetSceneWidth()
    {
        if (CheckIsBigMap())
        {
            return 1400;
        }
        return 1136;
    }

    public bool CheckIsBigMap()
    {
        // reflectLor forces the normal 1136 width whatever the battle type.
        if (ExceptionUI.reflectLor)
        {
            return false;
        }

        switch (aBattleState.BattleType)
        {
            // Only PVE uses the 1400-wide map.
            case BattleType.PVE:
                return true;
            case BattleType.PVP:
            case BattleType.PVP_REPLAY:
            case BattleType.DemoBattle:
            case BattleType.CAMP:
            case BattleType.BOSS:
                return false;
            default:
                return false;
        }
    }

    public static void GetScenesIds(int sceneId, int waveIdx, out int midScene, out int[] bgScenes, out int[] fgScenes)
    {
        bgScenes = null;
        fgScenes = null;

        var sceneConf = BattleSceneConfig.dic[sceneId];

        // Wave indexes 0 to 2 select the matching background and foreground sets. Any other index
        // leaves both null, so callers skip those layers, while the middle scene always comes from
        // scenes[waveIdx].
        if (waveIdx == 0)
        {
            bgScenes = sceneConf.sceneBgs1;
            fgScenes = sceneConf.scenefg1;
        }
        else if (waveIdx == 1)
        {
            bgScenes = sceneConf.sceneBgs2;
            fgScenes = sceneConf.scenefg2;
        }
        else if (waveIdx == 2)
        {
            bgScenes = sceneConf.sceneBgs3;
            fgScenes = sceneConf.scenefg3;
        }

        midScene = sceneConf.scenes[waveIdx];
    }

    float[] GetPveSceneBgsSpd(PVEConfig pveConf, int waveIdx)
    {
        var sceneConf = BattleSceneConfig.dic[pveConf.sceneId];
        
        if (waveIdx == 0)
        {
            return sceneConf.sceneBgs1MoveSpd;
        }
        else if (waveIdx == 1)
        {
            return sceneConf.sceneBgs2MoveSpd;
        }
        else if (waveIdx == 2)
        {
            return sceneConf.sceneBgs3MoveSpd;
        }
        return null;
    }

    enum SceneTexType
    {
        Fg,
        Bg,
        Mid,
    }
}
