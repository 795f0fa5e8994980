/*
 * Displays one SmoothMoves Sprite on the entity's root object once sm2dResManager supplies its
 * texture atlas. Scale and color set before the load are stored in fields and applied when Init's
 * callback adds the Sprite component. After that, they go straight to the component. Load chains
 * Init with choosing a texture by name, and flipping waits in a coroutine until the component
 * exists.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
namespace dalmetor
{
    public class sm2dSpriteImpl:dalmetorEntiyImplBase,Ipk2dSprite
    {
        protected Sprite m_sm2dSprite;
        protected Vector3 m_scale = Vector3.one;
        /// <summary>
        /// Records whether SetScale was ever called, so Init applies m_scale only when a caller
        /// chose it rather than pushing the default of one.
        /// </summary>
        private bool m_bScaleSet = false;
        private Color? m_pendingColor = null;

        public override void Init(string bundleName, Action finishLoadedHandler)
        {
            sm2dResManager.ReqSpriteCollection(bundleName, (TextureAtlas atlas) =>
            {
                // If the root was destroyed before the atlas arrived, the callback does nothing; a
                // second Init after the component exists also returns early, without calling
                // finishLoadedHandler.
                if (!m_root)
                    return;
                if (m_sm2dSprite != null)
                    return;
                m_sm2dSprite =m_root.AddComponent<Sprite>();
                m_sm2dSprite.atlas=atlas;
                if (m_bScaleSet)
                    m_sm2dSprite.SetScale(m_scale);
                if (m_pendingColor.HasValue)
                    m_sm2dSprite.SetColor(m_pendingColor.Value);
                if (finishLoadedHandler != null)
                    finishLoadedHandler();
            });
        }

        public void SetSprite(int spriteId)
        {
        }

        public void SetSprite(string spriteName)
        {
            // Assumes the component exists; until Init's callback has run, m_sm2dSprite is null.
            m_sm2dSprite.SetTextureName(spriteName);
        }

        public void Load(string collectName,string spriteName, Action callback)
        {
            Init(collectName, () =>
            {
                m_sm2dSprite.SetTextureName(spriteName);
                callback();
            });
        }


        public override void SetScale(Vector3 value)
        {
            m_scale = value;
            m_bScaleSet = true;
            if (m_sm2dSprite != null)
                m_sm2dSprite.SetScale(value);
        }

        public override void SetColor(Color value)
        {
            m_pendingColor = value;
            if (m_sm2dSprite != null)
                m_sm2dSprite.SetColor(value);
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
                if (!m_sm2dSprite)
                {
                    yield return null;
                    continue;
                }

                // Keeps the magnitude of the x scale and only sets its sign: with scale.x of 2,
                // true gives -2 and false gives 2. m_scale is not updated, so a later SetScale
                // replaces the mirrored value.
                m_sm2dSprite.SetScale((flag?-1:1) * Mathf.Abs(m_sm2dSprite.scale.x), m_sm2dSprite.scale.y);
                bInit = true;
            }
        }

    }
}
