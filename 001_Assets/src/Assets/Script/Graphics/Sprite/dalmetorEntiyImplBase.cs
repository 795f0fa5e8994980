/*
 * Base for the drawing implementations behind dalmetorAnimator. Bind records the owning component
 * and its GameObject. Subclasses supply loading through Init, plus the scale, color and flip
 * setters that the animator's properties forward to.
 */
using System;
using UnityEngine;

namespace dalmetor
{
    /// <summary>
    /// 显示实现的基类(tk2d/SmoothMove), 挂在一个实体(dalmetorAnimator)的GameObject上
    /// </summary>
    public abstract class dalmetorEntiyImplBase : Ipk2dEntity
    {
        protected MonoBehaviour m_entity;   //实体, 用来跑协程
        protected GameObject m_root;        //实体的GameObject, 资源加载后挂在它下面
        protected bool m_bFlipX;
        protected Color m_color = Color.white;

        public void Bind(MonoBehaviour entity)
        {
            m_entity = entity;
            m_root = entity.gameObject;
        }

        public abstract void Init(string bundleName, Action finishLoadedHandler);

        public abstract void SetScale(Vector3 value);

        public abstract void SetColor(Color value);

        public abstract void SetIsFlipX(bool value);
    }
}
