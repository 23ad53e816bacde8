/*
 * Keeps one static T slot per subclass. When that slot is null, or its object was destroyed,
 * Instance builds a GameObject named after T, keeps it across scene loads and adds a T to it.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 组件单例：场景里的组件在 Awake 中给 mInstance 赋值；没有时第一次访问新建同名物体
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        protected static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<T>();
                }
                return mInstance;
            }
        }
    }
}
