/*
 * Static cache of loaded resources keyed by bundle name, one dictionary per kind. Each Req method
 * answers from its cache at once, or asks UFResource for ResPathManager folder + name + ".bundle",
 * registers the result and then calls back. A failed load only logs an error, so that callback
 * never runs. Registering adds one resource reference per name; the Release methods drop those
 * references, clear their dictionaries and, in some cases, purge unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using dalmetor;

public class ResManager {
    public delegate void OnReqSpriteAnimation(tk2dSpriteAnimation spAnim);

    public delegate void OnReqFXGameObjectAnimation(GameObject obj);

    public delegate void OnReqSpriteCollection(tk2dSpriteCollection spColl);

    public delegate void OnReqTexture(Texture tex);

    public delegate void OnReqAtlas(UIAtlas atlas);


    /// <summary>
    /// Shared by ReqSpriteAnimation and ReqFXAnimation, so once "x" is loaded from the animation
    /// folder, ReqFXAnimation("x") returns it without reading the FX folder.
    /// </summary>
    private static Dictionary<string, tk2dSpriteAnimation> m_animResDic =
        new Dictionary<string, tk2dSpriteAnimation>();

    private static Dictionary<string, tk2dSpriteCollection> m_spColResDic =
        new Dictionary<string, tk2dSpriteCollection>();

    /// <summary>
    /// Stored inactive, so clones made from these start inactive.
    /// </summary>
    private static Dictionary<string, GameObject> m_fxObjResDic = new Dictionary<string, GameObject>();

    private static Dictionary<string, Texture> m_texResPreLoadedDic = new Dictionary<string, Texture>();

    private static Dictionary<string, UIAtlas> m_atlasResDic = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// Only presence matters to callers; ReqPreLoadedAnimation's callback gets no object.
    /// </summary>
    private static Dictionary<string, GameObject> m_preLoadedAniObjResDic = new Dictionary<string, GameObject>();

    public static void ReqSpriteAnimation(string bundleName, OnReqSpriteAnimation callback) {
        // On a cache hit the callback runs before this method returns; on a miss it runs later, so
        // callers must handle both orders.
        if (m_animResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_animResDic[bundleName]);
            }

            return;
        }

        // Two requests for the same name before the first finishes each start a load; the register
        // step keeps only the first result, yet each callback still receives its own object.
        UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName + ".bundle"),
            delegate(GameObject obj) {
                if (obj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                // Can be null; RegisterAnimation skips a null, but the callback is still called
                // with it.
                tk2dSpriteAnimation spAnim = obj.GetComponent<tk2dSpriteAnimation>();
                RegisterAnimation(bundleName, spAnim);
                if (callback != null) {
                    callback(spAnim);
                }
            });

    }

    public static void ReqFXGameObjectAnimation(string bundleName, OnReqFXGameObjectAnimation callback) {
        if (m_fxObjResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_fxObjResDic[bundleName]);
            }


            return;
        }

        UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.FXPath, bundleName + ".bundle"),
            delegate(GameObject obj) {
                if (obj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                RegisterFxGameObject(bundleName, obj);
                if (callback != null) {
                    callback(obj);
                }
            });
    }

    public static void ReqFXAnimation(string bundleName, OnReqSpriteAnimation callback) {
        // Cache lookup is shared with ReqSpriteAnimation; only a miss reads from FXPath.
        if (m_animResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_animResDic[bundleName]);
            }


            return;
        }

        UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.FXPath, bundleName + ".bundle"),
            delegate(GameObject obj) {
                if (obj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                tk2dSpriteAnimation spAnim = obj.GetComponent<tk2dSpriteAnimation>();
                RegisterAnimation(bundleName, spAnim);
                if (callback != null) {
                    callback(spAnim);
                }
            });
    }


    public static string ReqSpriteCollection(string bundleName, OnReqSpriteCollection callback) {
        if (m_spColResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_spColResDic[bundleName]);
            }


            // "-1" on a cache hit, otherwise whatever UFResource.ReqGameObject returns.
            return "-1";
        }

        return UFResource.ReqGameObject(
            ResPathManager.GetResPath(ResPathManager.SpriteCollectionPath, bundleName + ".bundle"),
            delegate(GameObject obj) {
                if (obj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                tk2dSpriteCollection spRes = obj.GetComponent<tk2dSpriteCollection>();
                RegisterSpriteCollection(bundleName, spRes);
                if (callback != null) {
                    callback(spRes);
                }
            });
    }


    public static string ReqPreLoadedTexture(string bundleName, OnReqTexture callback) {
        if (m_texResPreLoadedDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_texResPreLoadedDic[bundleName]);
            }

            return "-1";
        }

        // Loaded with ReqTexture rather than ReqGameObject; cached only when the texture is
        // non-null.
        return UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, bundleName + ".bundle"),
            delegate(Texture tex) {
                if (tex == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                RegisterPreLoadedTexture(bundleName, tex);
                if (callback != null) {
                    callback(tex);
                }
            });
    }

    public static string ReqAtlas(string bundleName, OnReqAtlas callback) {
        if (m_atlasResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback(m_atlasResDic[bundleName]);
            }

            return "-1";
        }

        // Atlases are read from the texture folder; a bundle without a UIAtlas logs an error, is
        // not cached and gets no callback.
        return UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.TexturePath, bundleName + ".bundle"),
            delegate(GameObject gObj) {
                if (gObj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                UIAtlas atlas = gObj.GetComponent<UIAtlas>();
                if (atlas == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                RegisterAtlas(bundleName, atlas);
                if (callback != null) {
                    callback(atlas);
                }
            });
    }

    public static void ReqPreLoadedAnimation(string bundleName, Action callback) {
        if (m_preLoadedAniObjResDic.ContainsKey(bundleName)) {
            if (callback != null) {
                callback();
            }

            return;
        }

        // The loaded object is cached only to keep it referenced; callers just learn that loading
        // finished.
        UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName + ".bundle"),
            delegate(GameObject obj) {
                if (obj == null) {
                    Debug.LogError("Invalid Resource:" + bundleName);
                    return;
                }

                RegisterPreLoadedGameObject(bundleName, obj);
                if (callback != null) {
                    callback();
                }
            });
    }


    /// <summary>
    /// Gives each cached object one release, matching its single reference from registration, then
    /// empties every dictionary and the sm2d and tk2d managers; unlike ReleaseAtlas it does not
    /// purge unused assets afterwards.
    /// </summary>
    public static void ReleaseAllResource() {
        foreach (tk2dSpriteCollection spColRes in m_spColResDic.Values) {
            // Sprite collections, animations and atlases were referenced through their gameObject,
            // so they are released through it too.
            UFResource.ReleaseResourceObjRef(spColRes.gameObject);
        }

        m_spColResDic.Clear();
        foreach (tk2dSpriteAnimation spAnimRes in m_animResDic.Values) {
            UFResource.ReleaseResourceObjRef(spAnimRes.gameObject);
        }

        m_animResDic.Clear();
        foreach (var animFx in m_fxObjResDic.Values) {
            UFResource.ReleaseResourceObjRef(animFx);
        }

        m_fxObjResDic.Clear();
        foreach (Texture tex in m_texResPreLoadedDic.Values) {
            UFResource.ReleaseResourceObjRef(tex);
        }

        m_texResPreLoadedDic.Clear();
        foreach (UIAtlas atlas in m_atlasResDic.Values) {
            UFResource.ReleaseResourceObjRef(atlas.gameObject);
        }

        m_atlasResDic.Clear();
        foreach (var preLoadedObj in m_preLoadedAniObjResDic.Values) {
            UFResource.ReleaseResourceObjRef(preLoadedObj);
        }

        m_preLoadedAniObjResDic.Clear();
        sm2dResManager.ReleaseAllResource();
        tk2dResManager.ReleaseAllResource();
    }

    /// <summary>
    /// Drops only texture references, with no purge.
    /// </summary>
    public static void ReleasePreLoadedTexture() {

        foreach (Texture tex in m_texResPreLoadedDic.Values) {
            UFResource.ReleaseResourceObjRef(tex);
        }

        m_texResPreLoadedDic.Clear();
    }

    public static void ReleaseAtlas() {
        foreach (UIAtlas atlas in m_atlasResDic.Values) {
            UFResource.ReleaseResourceObjRef(atlas.gameObject);
        }

        m_atlasResDic.Clear();
        // References must be dropped first; the purge after them can then free the atlas assets.
        UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();
    }

    public static void ReleasePreLoadedAniObj() {

        foreach (var preLoadedObj in m_preLoadedAniObjResDic.Values) {
            UFResource.ReleaseResourceObjRef(preLoadedObj);
            // sm2dResManager is also told to release animation data tied to each preloaded object.
            sm2dResManager.ReleaseAniRes(preLoadedObj);
        }

        m_preLoadedAniObjResDic.Clear();
    }

    /// <summary>
    /// Releases textures and preloaded animation objects, then purges; atlases and the other caches
    /// are kept.
    /// </summary>
    public static void ReleasePreLoadedRes() {

        ReleasePreLoadedTexture();
        ReleasePreLoadedAniObj();
        UFResource.ClearUnusedResourceObject();
        Resources.UnloadUnusedAssets();
    }

    //////////////////////////////////////////////////////////////////////////
    //Private Functions
    private static void RegisterAnimation(string bundleName, tk2dSpriteAnimation anim) {
        // Null components are never cached; a duplicate name is ignored, so each name holds
        // exactly one reference.
        if (anim == null) return;
        if (m_animResDic.ContainsKey(bundleName)) return;
        UFResource.AddResourceObjRef(anim.gameObject);
        m_animResDic.Add(bundleName, anim);
    }

    private static void RegisterSpriteCollection(string bundleName, tk2dSpriteCollection spColl) {
        if (m_spColResDic.ContainsKey(bundleName)) return;
        UFResource.AddResourceObjRef(spColl.gameObject);
        m_spColResDic.Add(bundleName, spColl);
    }

    private static void RegisterFxGameObject(string bundleName, GameObject obj) {
        if (m_fxObjResDic.ContainsKey(bundleName)) return;
        // Deactivated before caching so everything cloned from it starts hidden.
        NGUITools.SetActive(obj, false);
        UFResource.AddResourceObjRef(obj);
        m_fxObjResDic.Add(bundleName, obj);
    }

    private static void RegisterPreLoadedTexture(string bundleName, Texture tex) {
        if (m_texResPreLoadedDic.ContainsKey(bundleName)) return;
        UFResource.AddResourceObjRef(tex);
        m_texResPreLoadedDic.Add(bundleName, tex);
    }

    private static void RegisterAtlas(string bundleName, UIAtlas atlas) {
        if (m_atlasResDic.ContainsKey(bundleName)) return;
        UFResource.AddResourceObjRef(atlas.gameObject);
        m_atlasResDic.Add(bundleName, atlas);
    }

    private static void RegisterPreLoadedGameObject(string bundleName, GameObject obj) {
        if (m_preLoadedAniObjResDic.ContainsKey(bundleName)) return;
        NGUITools.SetActive(obj, false);
        UFResource.AddResourceObjRef(obj);
        m_preLoadedAniObjResDic.Add(bundleName, obj); 
    }
}
