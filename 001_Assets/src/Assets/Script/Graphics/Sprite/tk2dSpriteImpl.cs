/*
 * Shows one tk2d sprite on the entity's root once tk2dResManager supplies its collection. Scale,
 * color and the chosen sprite are kept in fields while loading and applied in Init's callback,
 * then passed straight to the component afterwards. A sprite is chosen either by name or by id,
 * and setting one clears the other so only the latest choice is applied.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace dalmetor
{
    public class tk2dSpriteImpl: dalmetorEntiyImplBase, Ipk2dSprite
    {
        protected tk2dSprite m_tk2dSprite;
        protected Vector3 m_scale = Vector3.one;
        private Color? m_pendingColor;
        /// <summary>
        /// -1 marks that no id is pending. Init applies an id only when it is zero or more, and a
        /// pending name takes precedence over it.
        /// </summary>
        private int m_pendingSpriteId = -1;
        private string m_pendingSpriteName;

		public override void Init(string bundleName, Action finishLoadedHandler)
		{
            // When the collection is already cached, tk2dResManager runs this callback before Init
            // returns.
            tk2dResManager.ReqSpriteCollection(bundleName, (tk2dSpriteCollection  coll) =>{
                if (!m_root)//检查对象是不被已经被删除，如果被删除则return返回
                    return;
                // A second Init after the component exists returns here without calling
                // finishLoadedHandler, so Load on an already loaded sprite never runs its
                // callback.
                if (m_tk2dSprite != null)
                    return;


                m_tk2dSprite = m_root.AddComponent<tk2dSprite>();
                m_tk2dSprite.Collection = coll.spriteCollection;
                m_tk2dSprite.SetSprite(-1);
                m_tk2dSprite.scale = m_scale;
                if (m_pendingColor.HasValue)
                    m_tk2dSprite.color = m_pendingColor.Value;
                if (m_pendingSpriteName != null)
                    m_tk2dSprite.SetSprite(m_pendingSpriteName);
                else if (m_pendingSpriteId >= 0)
                    m_tk2dSprite.SetSprite(m_pendingSpriteId);
                if (finishLoadedHandler != null)
                    finishLoadedHandler();
            });
		}

        public void SetSprite(int spriteId)
        {
            m_pendingSpriteId = spriteId;
            m_pendingSpriteName = null;
            if (m_tk2dSprite != null)
                m_tk2dSprite.SetSprite(spriteId);
        }

        public void SetSprite(string spriteName)
        {
            m_pendingSpriteName = spriteName;
            m_pendingSpriteId = -1;
            if (m_tk2dSprite != null)
                m_tk2dSprite.SetSprite(spriteName);
        }

     
        public override void SetScale(Vector3 value)
        {
            m_scale = value;
            if (m_tk2dSprite != null)
                m_tk2dSprite.scale = value;
        }

        public override void SetColor(Color value)
        {
            m_pendingColor = value;
            if (m_tk2dSprite != null)
                m_tk2dSprite.color = value;
        }

        public override void SetIsFlipX(bool value)
        {
            if (m_bFlipX == value)
                return;
            m_bFlipX = value;
            m_entity.StartCoroutine(CoroutineSetFlipX(m_bFlipX));
        }

        private IEnumerator CoroutineSetFlipX(bool flag)
        {
          
            bool bInit = false;
            while (!bInit)
            {
                // Waits each frame until the component exists and has a current sprite before
                // applying the flag.
                if (!m_tk2dSprite || m_tk2dSprite.CurrentSprite == null)
                {
                    yield return null;
                    continue;
                }

                m_tk2dSprite.FlipX = flag;
                bInit = true;
            }
        }
        public void Load(string collectName, string spriteName, Action callback)
        {
            Init(collectName, () =>
            {
                m_tk2dSprite.SetSprite(spriteName);
                callback();
            });
        }

    }
}
