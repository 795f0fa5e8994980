/*
 * Lazily created shared instance. The first Get builds T with new T() (default(T) is null for a
 * class) and stores it in a static field that later calls reuse.
 */
namespace tutorial
{
    public abstract class Singleton<T> where T : new()
    {
        private static T s_instance;
        protected Singleton() { }

        public static T Get()
        {
            if (s_instance == null)
            {
                s_instance = default(T) != null ? default(T) : new T();
            }

            return s_instance;
        }
    }
}
