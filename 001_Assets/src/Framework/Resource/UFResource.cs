/*
 * Loads asset bundles over WWW and caches the loaded objects by type and full URL, with a separate
 * reference count per object. Req checks the cache, then joins any in-flight Request for the same
 * key, and otherwise starts LoadBundle on the persistent Requester object. LoadBundle stores the
 * result, removes the Request and runs every queued callback through Invoke. Reference counts
 * matter only to ClearUnusedResourceObject, which evicts cache entries whose object is destroyed
 * or has no positive count. Text requests go through LoadText with no cache and no merging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityFramework.Resource
{
    public delegate void OnReqGameObjectCallback(GameObject obj);
    public delegate void OnReqTextureCallback(Texture tex);
    public delegate void OnReqAudioCallback(AudioClip clip);
    public delegate void OnReqTextCallback(string text);
    public delegate void OnReqErrorCallback();

    /// <summary>
    /// 资源加载: 通过WWW加载AssetBundle(url由ResPathManager生成), 缓存加载出的资源对象, 并对其做引用计数.
    /// 同一url的请求合并为一次加载; 引用计数为0的资源在ClearUnusedResourceObject时移出缓存.
    /// 加载失败时回调参数为null.
    /// </summary>
    public static class UFResource
    {
        /// <summary>
        /// 一个url的加载请求: 等待中的回调
        /// </summary>
        private class Request
        {
            public string url;
            public Type type;
            /// <summary>
            /// Each Req for this key while the load runs adds one callback; a cleared list means
            /// every caller has cancelled.
            /// </summary>
            public List<Action<UnityEngine.Object>> callbacks = new List<Action<UnityEngine.Object>>();
        }

        /// <summary>
        /// 执行加载协程的对象
        /// </summary>
        private class Requester : MonoBehaviour
        {
        }

        private static string s_baseUrl = string.Empty;
        private static bool s_debug = false;
        /// <summary>
        /// Created on demand by GetRequester and kept across scene loads.
        /// </summary>
        private static Requester s_requester = null;

        // 类型|url -> 已加载的资源
        private static Dictionary<string, UnityEngine.Object> s_resDic = new Dictionary<string, UnityEngine.Object>();
        // 类型|url -> 加载中的请求
        private static Dictionary<string, Request> s_reqDic = new Dictionary<string, Request>();
        // 资源 -> 引用计数
        private static Dictionary<UnityEngine.Object, int> s_refDic = new Dictionary<UnityEngine.Object, int>();

        /// <summary>
        /// 初始化, baseUrl加在不带协议头的相对url之前
        /// </summary>
        public static void Init(string baseUrl)
        {
            // With an empty base URL, GetFullUrl returns every url unchanged.
            s_baseUrl = baseUrl ?? string.Empty;
            GetRequester();
        }

        public static void DeInit()
        {
            // Because the coroutines are stopped, in-flight loads never call back, and all caches
            // and counts start over.
            if (s_requester)
            {
                s_requester.StopAllCoroutines();
                UnityEngine.Object.Destroy(s_requester.gameObject);
            }
            s_requester = null;
            s_reqDic.Clear();
            s_resDic.Clear();
            s_refDic.Clear();
        }

        public static void SetDebug(bool debug)
        {
            s_debug = debug;
        }

        /// <summary>
        /// 请求bundle中的GameObject(prefab), 返回request的key
        /// </summary>
        public static string ReqGameObject(string url, OnReqGameObjectCallback callback)
        {
            // Returns the full URL, which is what CancelReqResource expects. The callback gets
            // null when the load fails or the bundle holds no matching asset.
            return Req(url, typeof(GameObject), (obj) =>
            {
                if (callback != null)
                    callback(obj as GameObject);
            });
        }

        public static string ReqTexture(string url, OnReqTextureCallback callback)
        {
            return Req(url, typeof(Texture), (obj) =>
            {
                if (callback != null)
                    callback(obj as Texture);
            });
        }

        public static string ReqAudio(string url, OnReqAudioCallback callback)
        {
            return Req(url, typeof(AudioClip), (obj) =>
            {
                if (callback != null)
                    callback(obj as AudioClip);
            });
        }

        public static string ReqText(string url, OnReqTextCallback callback)
        {
            return ReqText(url, callback, null);
        }

        /// <summary>
        /// 请求文本文件(不缓存), 成功时回调文件内容, 失败时调用onError
        /// </summary>
        public static string ReqText(string url, OnReqTextCallback callback, OnReqErrorCallback onError)
        {
            // Each text call starts its own load, even for a URL that is already loading.
            string fullUrl = GetFullUrl(url);
            GetRequester().StartCoroutine(LoadText(fullUrl, callback, onError));
            return fullUrl;
        }

        /// <summary>
        /// 取消请求: 加载继续进行(结果仍被缓存), 但不再回调
        /// </summary>
        public static void CancelReqResource(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            // Applies to every type loading this URL. A cache hit has already called back
            // synchronously, so it cannot be cancelled.
            string url = GetFullUrl(key);
            foreach (Request req in s_reqDic.Values)
            {
                if (req.url == url)
                {
                    req.callbacks.Clear();
                    if (s_debug)
                        Logger.LogMsg("UFResource cancel: " + key);
                }
            }
        }

        public static void AddResourceObjRef(UnityEngine.Object obj)
        {
            // ReferenceEquals skips Unity's overloaded null test, so a destroyed object can still
            // be counted and released.
            if (ReferenceEquals(obj, null))
                return;

            int count;
            // A missing entry leaves count at 0, so the first add stores 1.
            s_refDic.TryGetValue(obj, out count);
            s_refDic[obj] = count + 1;
        }

        public static void ReleaseResourceObjRef(UnityEngine.Object obj)
        {
            if (ReferenceEquals(obj, null))
                return;

            int count;
            if (s_refDic.TryGetValue(obj, out count))
            {
                // The count never drops below 0, and an object that was never added is ignored
                // rather than recorded.
                s_refDic[obj] = Math.Max(0, count - 1);
            }
        }

        public static int GetResourceRefCount(UnityEngine.Object obj)
        {
            int count;
            if (!ReferenceEquals(obj, null) && s_refDic.TryGetValue(obj, out count))
                return count;
            return 0;
        }

        /// <summary>
        /// 缓存中的资源数
        /// </summary>
        public static int GetResourceObjCount()
        {
            return s_resDic.Count;
        }

        /// <summary>
        /// 将引用计数为0的资源移出缓存, 之后由Resources.UnloadUnusedAssets回收
        /// </summary>
        public static void ClearUnusedResourceObject()
        {
            List<string> unusedList = new List<string>();
            foreach (KeyValuePair<string, UnityEngine.Object> kv in s_resDic)
            {
                // The implicit bool is false for destroyed objects. An object never passed to
                // AddResourceObjRef counts as 0, so it is evicted on the first clear.
                if (!kv.Value || GetResourceRefCount(kv.Value) <= 0)
                    unusedList.Add(kv.Key);
            }
            foreach (string resKey in unusedList)
            {
                s_resDic.Remove(resKey);
            }

            List<UnityEngine.Object> zeroList = new List<UnityEngine.Object>();
            foreach (KeyValuePair<UnityEngine.Object, int> kv in s_refDic)
            {
                // Ref records at 0, or for destroyed objects, are dropped too; a later
                // AddResourceObjRef starts them again from 1.
                if (!kv.Key || kv.Value <= 0)
                    zeroList.Add(kv.Key);
            }
            foreach (UnityEngine.Object obj in zeroList)
            {
                s_refDic.Remove(obj);
            }

            if (s_debug)
                Logger.LogMsg("UFResource clear unused: " + unusedList.Count + ", cached: " + s_resDic.Count);
        }

        //////////////////////////////////////////////////////////////////////////
        //Private Functions
        private static Requester GetRequester()
        {
            if (!s_requester)
            {
                GameObject go = new GameObject("UFResource");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_requester = go.AddComponent<Requester>();
            }
            return s_requester;
        }

        private static string GetFullUrl(string url)
        {
            // With base B, "ui/a.bundle" becomes B + "ui/a.bundle". Any url containing "://" or
            // starting with "jar:" is left as it is.
            if (string.IsNullOrEmpty(s_baseUrl) || url.Contains("://") || url.StartsWith("jar:"))
                return url;
            return s_baseUrl + url;
        }

        private static string Req(string url, Type type, Action<UnityEngine.Object> callback)
        {
            string fullUrl = GetFullUrl(url);
            string resKey = GetResKey(fullUrl, type);

            UnityEngine.Object res;
            // A cache hit calls back synchronously, before Req returns its key.
            if (s_resDic.TryGetValue(resKey, out res))
            {
                if (res)
                {
                    if (s_debug)
                        Logger.LogMsg("UFResource cached: " + fullUrl);
                    Invoke(callback, res, fullUrl);
                    return fullUrl;
                }
                // A cached object that has been destroyed is dropped and loaded again.
                s_resDic.Remove(resKey);
            }

            Request req;
            if (s_reqDic.TryGetValue(resKey, out req))
            {
                // The same type and URL is already loading, so this request joins it instead of
                // starting a second download.
                req.callbacks.Add(callback);
                return fullUrl;
            }

            req = new Request();
            req.url = fullUrl;
            req.type = type;
            req.callbacks.Add(callback);
            s_reqDic.Add(resKey, req);
            GetRequester().StartCoroutine(LoadBundle(req));
            return fullUrl;
        }

        private static IEnumerator LoadBundle(Request req)
        {
            if (s_debug)
                Logger.LogMsg("UFResource load: " + req.url);

            WWW www = new WWW(req.url);
            yield return www;

            UnityEngine.Object res = null;
            if (!string.IsNullOrEmpty(www.error))
            {
                Logger.LogError("UFResource load failed: " + req.url + ", " + www.error);
            }
            else
            {
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    // The bundle's main asset is used when it has the requested type; otherwise
                    // the asset named after the URL's file name is loaded.
                    res = bundle.mainAsset;
                    if (!req.type.IsInstanceOfType(res))
                    {
                        res = bundle.Load(GetAssetName(req.url), req.type);
                    }
                    // Unload(false) releases the bundle but keeps the objects loaded from it.
                    bundle.Unload(false);
                }
                // Only successful loads are cached, so a failed URL is fetched again on the next
                // Req.
                if (res)
                {
                    s_resDic[GetResKey(req.url, req.type)] = res;
                }
                else
                {
                    res = null;
                    Logger.LogError("UFResource invalid bundle: " + req.url);
                }
            }
            www.Dispose();

            // The Request is removed before the callbacks run, so a callback that requests the
            // same key hits the cache or starts a new load. ToArray keeps the iteration
            // independent of any change to the list.
            s_reqDic.Remove(GetResKey(req.url, req.type));
            foreach (Action<UnityEngine.Object> callback in req.callbacks.ToArray())
            {
                Invoke(callback, res, req.url);
            }
        }

        private static IEnumerator LoadText(string url, OnReqTextCallback callback, OnReqErrorCallback onError)
        {
            if (s_debug)
                Logger.LogMsg("UFResource load text: " + url);

            WWW www = new WWW(url);
            yield return www;

            string error = www.error;
            string text = string.IsNullOrEmpty(error) ? www.text : null;
            www.Dispose();

            try
            {
                if (string.IsNullOrEmpty(error))
                {
                    if (callback != null)
                        callback(text);
                }
                else
                {
                    Logger.LogWarning("UFResource load text failed: " + url + ", " + error);
                    if (onError != null)
                        onError();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e, "UFResource callback: " + url);
            }
        }

        private static void Invoke(Action<UnityEngine.Object> callback, UnityEngine.Object res, string url)
        {
            try
            {
                // Each callback is isolated, so one that throws is logged and the rest still run.
                callback(res);
            }
            catch (Exception e)
            {
                Logger.LogException(e, "UFResource callback: " + url);
            }
        }

        /// <summary>
        /// 缓存的key: 同一url可按不同类型请求
        /// </summary>
        private static string GetResKey(string url, Type type)
        {
            // A Texture request for full URL U gives the key "Texture|" + U, so the same URL
            // requested as a GameObject and as a Texture is cached twice.
            return type.Name + "|" + url;
        }

        private static string GetAssetName(string url)
        {
            // Any query is cut first: ".../ui/Hero.bundle?v=2" gives "Hero".
            int query = url.IndexOf('?');
            if (query >= 0)
                url = url.Substring(0, query);
            return Path.GetFileNameWithoutExtension(url);
        }
    }
}
