/*
 * Three static tables work together for pooling: idle objects per prototype, the prototype of each
 * pooled instance, and the objects ClearObjectPool must spare. A fourth table caches materials by
 * texture, shader and key. Instantiate with the pool either reuses a parked object or makes and
 * registers a new one. Destroy parks a registered object under a hidden root instead of destroying
 * it, and ClearObjectPool destroys the parked ones not marked to keep. Destroy on a cached
 * material also evicts it from the cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework.Runtime
{
    /// <summary>
    /// 运行时对象管理: 带对象池的Instantiate/Destroy, 以及按贴图+Shader缓存的材质.
    /// 用对象池创建的GameObject在Destroy时回到池中(隐藏), 下次Instantiate同一原型时复用.
    /// </summary>
    public static class UFRuntime
    {
        // 原型 -> 池中空闲的对象
        private static Dictionary<GameObject, Stack<GameObject>> s_poolDic = new Dictionary<GameObject, Stack<GameObject>>();
        // 用对象池创建的对象 -> 原型
        private static Dictionary<GameObject, GameObject> s_pooledObjDic = new Dictionary<GameObject, GameObject>();
        // ClearObjectPool时保留的对象
        private static HashSet<GameObject> s_keepSet = new HashSet<GameObject>();
        // 材质缓存
        private static Dictionary<string, Material> s_materialDic = new Dictionary<string, Material>();
        /// <summary>
        /// Created on first use by GetPoolRoot; parked objects hang under it, so destroying it
        /// takes every idle pooled object with it.
        /// </summary>
        private static GameObject s_poolRoot = null;

        public static Object Instantiate(Object original)
        {
            return Object.Instantiate(original);
        }

        public static GameObject Instantiate(GameObject original, bool useObjectPool)
        {
            if (!useObjectPool)
            {
                return Object.Instantiate(original) as GameObject;
            }

            Stack<GameObject> pool;
            if (s_poolDic.TryGetValue(original, out pool))
            {
                // Pops until a live object turns up; entries whose object was destroyed behind the
                // pool's back test false and are dropped along with their registration and keep
                // mark.
                while (pool.Count > 0)
                {
                    GameObject go = pool.Pop();
                    if (go)
                    {
                        // Detaching from the hidden root makes it show again; this code resets no
                        // position, rotation or component state, so the object comes back as it
                        // was parked.
                        go.transform.parent = null;
                        go.SetActive(true);
                        return go;
                    }
                    s_pooledObjDic.Remove(go);
                    s_keepSet.Remove(go);
                }
            }

            // Reached when no stack exists for this prototype yet or every parked object was dead;
            // registering the copy is what lets Destroy return it to the pool, and the stack
            // itself is only created on the first Destroy.
            GameObject obj = Object.Instantiate(original) as GameObject;
            s_pooledObjDic[obj] = original;
            return obj;
        }

        /// <summary>
        /// 销毁对象; 用对象池创建的GameObject回到池中
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }

            GameObject go = obj as GameObject;
            GameObject original;
            // Only registered objects whose prototype still exists are parked; with a destroyed
            // prototype control falls through and the object is really destroyed.
            if (go != null && s_pooledObjDic.TryGetValue(go, out original) && original)
            {
                Stack<GameObject> pool;
                if (!s_poolDic.TryGetValue(original, out pool))
                {
                    pool = new Stack<GameObject>();
                    s_poolDic.Add(original, pool);
                }
                // A second Destroy on an already parked object would otherwise push it twice and
                // hand it to two callers; Contains is a linear scan of the stack.
                if (!pool.Contains(go))
                {
                    go.SetActive(false);
                    go.transform.parent = GetPoolRoot().transform;
                    pool.Push(go);
                }
                return;
            }

            if (go != null)
            {
                s_pooledObjDic.Remove(go);
                s_keepSet.Remove(go);
            }

            Material mat = obj as Material;
            if (mat != null)
            {
                RemoveMaterial(mat);
            }

            Object.Destroy(obj);
        }

        /// <summary>
        /// ClearObjectPool时不销毁此对象(对象仍可回到池中复用)
        /// </summary>
        public static void DontDestroyWhenClearObjectPool(GameObject go)
        {
            if (go)
            {
                s_keepSet.Add(go);
            }
        }

        /// <summary>
        /// 销毁池中空闲的对象(保留的除外)
        /// </summary>
        public static void ClearObjectPool()
        {
            foreach (KeyValuePair<GameObject, Stack<GameObject>> kv in s_poolDic)
            {
                List<GameObject> keepList = new List<GameObject>();
                foreach (GameObject go in kv.Value)
                {
                    if (!go)
                    {
                        s_pooledObjDic.Remove(go);
                        continue;
                    }
                    if (s_keepSet.Contains(go))
                    {
                        keepList.Add(go);
                        continue;
                    }
                    s_pooledObjDic.Remove(go);
                    Object.Destroy(go);
                }
                // Stack enumeration runs top to bottom, so pushing keepList from last to first
                // restores the old order: top K1, X, K2 with K1 and K2 kept gives keepList [K1,
                // K2], pushes K2 then K1, and leaves K1 on top.
                kv.Value.Clear();
                for (int i = keepList.Count - 1; i >= 0; i--)
                {
                    kv.Value.Push(keepList[i]);
                }
            }
        }

        /// <summary>
        /// 取得使用该贴图和Shader的材质(相同参数返回同一材质), key用于区分同贴图同Shader的不同材质
        /// </summary>
        public static Material GetMaterial(Texture tex, Shader shader)
        {
            return GetMaterial(tex, shader, string.Empty);
        }

        public static Material GetMaterial(Texture tex, Shader shader, string key)
        {
            // Key from both instance IDs, 0 for a missing texture or shader, plus the caller's
            // key: texture ID 1200, shader ID 56 and key "Gray" give "1200_56_Gray".
            string matKey = (tex ? tex.GetInstanceID() : 0) + "_" + (shader ? shader.GetInstanceID() : 0) + "_" + key;
            Material mat;
            if (s_materialDic.TryGetValue(matKey, out mat) && mat)
            {
                return mat;
            }

            // Callers share this instance, so changing its properties affects every user of the
            // same key; releasing it through Destroy also drops its cache entry.
            mat = new Material(shader);
            mat.mainTexture = tex;
            mat.name = (tex ? tex.name : string.Empty) + key;
            s_materialDic[matKey] = mat;
            return mat;
        }

        //////////////////////////////////////////////////////////////////////////
        //Private Functions
        private static GameObject GetPoolRoot()
        {
            if (!s_poolRoot)
            {
                s_poolRoot = new GameObject("UFRuntimePool");
                s_poolRoot.SetActive(false);
                Object.DontDestroyOnLoad(s_poolRoot);
            }
            return s_poolRoot;
        }

        private static void RemoveMaterial(Material mat)
        {
            string matKey = null;
            foreach (KeyValuePair<string, Material> kv in s_materialDic)
            {
                // Searched by reference because the key can't be rebuilt from the material alone;
                // each key gets its own new Material, so a material sits under at most one key.
                if (ReferenceEquals(kv.Value, mat))
                {
                    matKey = kv.Key;
                    break;
                }
            }
            if (matKey != null)
            {
                s_materialDic.Remove(matKey);
            }
        }
    }
}
