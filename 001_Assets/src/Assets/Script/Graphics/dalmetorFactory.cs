/*
 * Creates animator components. Get returns one lazily created shared factory. CreateAnimator makes
 * a new GameObject on the given layer, adds the requested dalmetorAnimator type and attaches its
 * implementation.
 */
using UnityEngine;

namespace dalmetor
{
    public class dalmetorFactory
    {
        private static dalmetorFactory s_instance;

        public static dalmetorFactory Get()
        {
            if (s_instance == null)
                s_instance = new dalmetorFactory();
            return s_instance;
        }

        /// <summary>
        /// 创建一个动画实体: GameObject(name) 放在 layer 层, 挂上T, 按库类型给它tk2d或SmoothMove的实现
        /// </summary>
        public T CreateAnimator<T>(string name, int layer, LibraryType libraryType) where T : dalmetorAnimator
        {
            GameObject obj = new GameObject(name);
            obj.layer = layer;
            T animator = obj.AddComponent<T>();
            // Only SmoothMove2D selects the SmoothMove implementation; every other library type
            // gets tk2d.
            if (libraryType == LibraryType.SmoothMove2D)
                animator.SetImpl(new sm2dAnimatorImpl());
            else
                animator.SetImpl(new tk2dAnimatorImpl());
            return animator;
        }
    }
}
