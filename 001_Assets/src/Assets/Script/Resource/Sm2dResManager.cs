/*
 * Caches SmoothMoves resources loaded through UFResource in static dictionaries keyed by bundle
 * name and shared by the whole program. A request for a cached bundle answers its callback at
 * once. Otherwise the bundle is loaded from a path built from the bundle name plus ".bundle",
 * registered with one added reference, and handed to the callback. The release methods drop one
 * reference per cached object, and for animations whose reference count reaches zero they strip
 * textures and materials from the BoneAnimation. The class derives from MonoBehaviour, but every
 * member is static.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using UnityFramework.Resource;
namespace dalmetor
{
    public class sm2dResManager:MonoBehaviour
    {
        public delegate void OnReqSpriteAnimation(GameObject animator);


        static OnReqGameObjectCallback animationRequest; 


        static Dictionary<string, GameObject> m_animResDic = new Dictionary<string, GameObject>();



        public delegate void OnReqSpriteCollection(TextureAtlas atlas);


        static Dictionary<string, TextureAtlas> m_spColResDic = new Dictionary<string, TextureAtlas>();

        /// <summary>
        /// Two requests for the same bundle made before the first load returns both go to
        /// UFResource. RegisterAnimation keeps the first and adds no reference for the second,
        /// while both callbacks still receive their objects.
        /// </summary>
        public static void ReqSpriteAnimation(string bundleName, OnReqSpriteAnimation callback)
        {
            if (m_animResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_animResDic[bundleName]);
                return;
            }

            UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName + ".bundle"), (GameObject obj) =>
            {
                RegisterAnimation(bundleName, obj);
                if (callback != null)
                    callback(obj);
            });
        }

        public static void ReqFXAnimation(string bundleName, OnReqSpriteAnimation callback)
        {
            if (m_animResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_animResDic[bundleName]);
                return;
            }
        }

        public static string ReqSpriteCollection(string bundleName, OnReqSpriteCollection callback)
        {
            if (m_spColResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_spColResDic[bundleName]);
                return "-1";
            }

            return UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.SpriteCollectionPath, bundleName + ".bundle"), (GameObject obj) =>
            {
            });
        }


        public static void ReleaseAllResource()
        {
            foreach (var obj in m_spColResDic.Values)
                UFResource.ReleaseResourceObjRef(obj);
            m_spColResDic.Clear();

            // Each animation object is checked after its release, and only those whose count has
            // fallen to zero are stripped, so objects still counted elsewhere keep their textures.
            foreach (GameObject obj in m_animResDic.Values)
            {
                UFResource.ReleaseResourceObjRef(obj);
                if (UFResource.GetResourceRefCount(obj) <= 0)
                {
                    BoneAnimation animator = obj.GetComponent<BoneAnimation>();
                   SetSmAniMatAndTexRefNull(animator);
                }
            }

            m_animResDic.Clear();
        }

        public static void ReleaseAllResExceptBoss()
        {
            foreach (var obj in m_spColResDic.Values)
                UFResource.ReleaseResourceObjRef(obj);
            m_spColResDic.Clear();

            // Keys are gathered first and removed after the loop, because removing from a
            // dictionary while enumerating it throws.
            List<string> keyList = new List<string>();
            foreach (KeyValuePair<string, GameObject> kv in m_animResDic)
            {
                // Entries whose object is named exactly baron01Animation keep their reference and
                // stay cached.
                if (kv.Value.name == "baron01Animation")
                    continue;

                keyList.Add(kv.Key);
                UFResource.ReleaseResourceObjRef(kv.Value);
                if (UFResource.GetResourceRefCount(kv.Value) <= 0)
                {
                    BoneAnimation animator = kv.Value.GetComponent<BoneAnimation>();
                    SetSmAniMatAndTexRefNull(animator);
                }
            }
            foreach (string key in keyList)
                m_animResDic.Remove(key);
        }

        public static void ReleaseAniRes(GameObject obj)
        {
            // Because of the ContainsValue check, an object not cached here is neither released
            // nor stripped.
            if (m_animResDic.ContainsValue(obj) == false)
                return;

            foreach (KeyValuePair<string, GameObject> kv in m_animResDic)
            {
                if (kv.Value == obj)
                {
                    m_animResDic.Remove(kv.Key);
                    // Breaking right after Remove ends the enumeration before the changed
                    // dictionary is read again.
                    break;
                }
            }

            UFResource.ReleaseResourceObjRef(obj);
            if (UFResource.GetResourceRefCount(obj) <= 0)
            {
                BoneAnimation animator = obj.GetComponent<BoneAnimation>();
                SetSmAniMatAndTexRefNull(animator);
            }
        }

        private static void RegisterAnimation(string bundleName, GameObject animator)
        {
            if (m_animResDic.ContainsKey(bundleName) == true)
                return;
            UFResource.AddResourceObjRef(animator);
            m_animResDic.Add(bundleName, animator);
        }

        private static void RegisterSpriteCollection(string bundleName, TextureAtlas atlas)
        {
            if (m_spColResDic.ContainsKey(bundleName) == true)
                return;
            UFResource.AddResourceObjRef(atlas);
            m_spColResDic.Add(bundleName, atlas);
        }

        /// <summary>
        /// Clears mainTexture on each material and then the reference itself, across the
        /// component's material arrays, its atlas array and its renderer. Null slots are skipped
        /// and a null component is ignored.
        /// </summary>
        private static void SetSmAniMatAndTexRefNull(BoneAnimation animator)
        {
            if (animator == null)
                return;

            if (animator.mMaterials != null)
            {
                for (int i = 0; i < animator.mMaterials.Length; i++)
                {
                    if(animator.mMaterials[i]==null)
                        continue;
                    animator.mMaterials[i].mainTexture = null;
                    animator.mMaterials[i] = null;
                }
            }
            if (animator.mMaterialSource != null)
            {
                for (int i = 0; i < animator.mMaterialSource.Length; i++)
                {
                    if(animator.mMaterialSource[i]==null)
                        continue;
                    animator.mMaterialSource[i].mainTexture = null;
                    animator.mMaterialSource[i] = null;
                }
            }
            if (animator.textureAtlases != null)
            {
                for (int i = 0; i < animator.textureAtlases.Length; i++)
                {
                    animator.textureAtlases[i] = null;
                }
            }

            if (animator.mRenderer != null)
            {
                if (animator.mRenderer.material != null)
                {
                    animator.mRenderer.material.mainTexture = null;
                    animator.mRenderer.material = null;
                }
                if (animator.mRenderer.materials != null)
                {
                    for (int i = 0; i < animator.mRenderer.materials.Length; i++)
                    {
                        if(animator.mRenderer.materials[i]==null)
                            continue;
                        animator.mRenderer.materials[i].mainTexture = null;
                        animator.mRenderer.materials[i] = null;
                    }
                }
                if (animator.mRenderer.sharedMaterial != null)
                {
                    animator.mRenderer.sharedMaterial.mainTexture = null;
                    animator.mRenderer.sharedMaterial = null;
                }
                if (animator.mRenderer.materials != null)
                {
                    for (int i = 0; i < animator.mRenderer.sharedMaterials.Length; i++)
                    {
                        if(animator.mRenderer.sharedMaterials[i]==null)
                            continue;
                        animator.mRenderer.sharedMaterials[i].mainTexture = null;
                        animator.mRenderer.sharedMaterials[i] = null;
                    }
                }
            }

        }
    }
}
