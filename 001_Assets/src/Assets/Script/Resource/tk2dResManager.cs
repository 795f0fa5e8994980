/*
 * Caches tk2d animation libraries and sprite collections in static dictionaries keyed by bundle
 * name, loading missing ones through UFResource. Cached requests call back at once, before the
 * request method returns. Loaded ones are registered with one added reference on their GameObject
 * and then passed on. ReleaseAllResource drops those references and empties both caches.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Resource;

namespace dalmetor
{
    public class tk2dResManager
    {
        public delegate void OnReqSpriteAnimation(tk2dSpriteAnimation spAnim);
        static Dictionary<string, tk2dSpriteAnimation> m_animResDic = new Dictionary<string, tk2dSpriteAnimation>();




        public delegate void OnReqSpriteCollection(tk2dSpriteCollection spColl);
        static Dictionary<string, tk2dSpriteCollection> m_spColResDic = new Dictionary<string, tk2dSpriteCollection>();


        /// <summary>
        /// 加载SpriteAnimation
        /// </summary>
		public static void ReqSpriteAnimation(string bundleName , OnReqSpriteAnimation callback)
        {
            if (m_animResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_animResDic[bundleName]);
                return;
            }

            UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.Animation_Path, bundleName+".bundle"), (GameObject obj) =>
            {
                // If the loaded object has no tk2dSpriteAnimation, RegisterAnimation logs and
                // caches nothing, but the callback still receives null, which
                // tk2dAnimatorImpl.Init ignores.
                tk2dSpriteAnimation spAnim = obj.GetComponent<tk2dSpriteAnimation>();
                RegisterAnimation(bundleName , spAnim);
                if (callback != null)
                    callback(spAnim);
            });
		}


        /// <summary>
        /// 加载特效的collection
        /// </summary>
        public static void ReqFXAnimation(string bundleName, OnReqSpriteAnimation callback)
        {
            // Shares m_animResDic with ReqSpriteAnimation and differs only in the load path, so a
            // bundle name cached by either method answers the other without loading.
            if (m_animResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_animResDic[bundleName]);
                return;
            }

            UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.FXPath, bundleName + ".bundle"), (GameObject obj) =>
            {
                tk2dSpriteAnimation spAnim = obj.GetComponent<tk2dSpriteAnimation>();
                RegisterAnimation(bundleName, spAnim);
                if (callback != null)
                    callback(spAnim);
            });
        }



        /// <summary>
        /// 加载spriteCollection
        /// </summary>
        /// <returns>返回request的key， 如果为-1表示没有启动加载</returns>
        public static string ReqSpriteCollection(string bundleName, OnReqSpriteCollection callback)
        {
            if (m_spColResDic.ContainsKey(bundleName))
            {
                if (callback != null)
                    callback(m_spColResDic[bundleName]);
                return "-1";
            }


            return UFResource.ReqGameObject(ResPathManager.GetResPath(ResPathManager.SpriteCollectionPath, bundleName+".bundle"), (GameObject obj) =>
            {
                tk2dSpriteCollection coll = obj.GetComponent<tk2dSpriteCollection>();
                RegisterSpriteCollection(bundleName, coll);
                if (callback != null)
                    callback(coll);
            });
        }

        /// <summary>
        /// 释放游戏管理到的资源 
        /// </summary>
        public static void ReleaseAllResource()
        {
            foreach (var coll in m_spColResDic.Values)
                UFResource.ReleaseResourceObjRef(coll.gameObject);
            m_spColResDic.Clear();

            foreach (var anim in m_animResDic.Values)
                UFResource.ReleaseResourceObjRef(anim.gameObject);
            m_animResDic.Clear();
        }

		private static void RegisterAnimation(string bundleName , tk2dSpriteAnimation anim)
		{
			if (anim == null)
            {
                Logger.LogError("tk2dSpriteAnimation is null, " + bundleName);
                return;
            }

		    // A duplicate registration from overlapping requests is ignored and adds no reference.
		    if (m_animResDic.ContainsKey(bundleName) == true)
		        return;
            UFResource.AddResourceObjRef(anim.gameObject);
            m_animResDic.Add(bundleName , anim);

		}

        private static void RegisterSpriteCollection(string bundleName , tk2dSpriteCollection spColl)
        {
            if (spColl == null)
            {
                Logger.LogError("tk2dSpriteCollection is null, " + bundleName);
                return;
            }
            
            if (m_spColResDic.ContainsKey(bundleName) == true)
                return;
            UFResource.AddResourceObjRef(spColl.gameObject);
            m_spColResDic.Add(bundleName , spColl);
		}

        private static void LogMemoryUsage(tk2dSpriteAnimation anim)
        {
            // Adds up Profiler.GetRuntimeMemorySize over the textures of the collection behind the
            // first frame of the first clip. The guard skips a null library and empty clip or
            // frame arrays.
            if (anim != null && anim.clips.Length > 0 && anim.clips[0].frames.Length > 0)
            {
                tk2dSpriteCollectionData collection = anim.clips[0].frames[0].spriteCollection;
                int size = 0;
                foreach (var tex in collection.textures)
                {
                    size += Profiler.GetRuntimeMemorySize(tex);
                }
            }
        }
    }
}
