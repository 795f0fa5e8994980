/*
 * Init switches object pooling off and creates the shared dalmetorFactory up front.
 */
namespace dalmetor
{
    public class dalmetorSystem
    {
        /// <summary>
        /// 是否用对象池创建/回收动画实例(战斗中打开, UI展示关闭)
        /// </summary>
        public static bool UseObjPool { get; set; }

        public static void Init()
        {
            UseObjPool = false;
            dalmetorFactory.Get();
        }
    }
}
