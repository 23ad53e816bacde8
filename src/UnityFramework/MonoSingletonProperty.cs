/*
 * Lazily creates the singleton component T. When the cached value is null or destroyed, Instance
 * walks the path from T's MonoSingletonPath attribute, or T's type name, finding or creating each
 * object along it. It then adds a new T to the last object and calls OnSingletonInit on it once. A
 * root created here is kept across scene loads; an existing root found by name is used as it is.
 */
using System;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 为 ISingleton 组件提供单例：按 MonoSingletonPath 的路径找到或新建物体（根物体不随场景销毁），挂上组件后调用 OnSingletonInit
    /// </summary>
    public static class MonoSingletonProperty<T> where T : MonoBehaviour, ISingleton
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // AddComponent adds a new T even if the found object already carries one.
                    mInstance = CreateGameObject().AddComponent<T>();
                    mInstance.OnSingletonInit();
                }
                return mInstance;
            }
        }

        private static GameObject CreateGameObject()
        {
            MonoSingletonPathAttribute path = (MonoSingletonPathAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(MonoSingletonPathAttribute));
            string[] names = (path != null ? path.PathInHierarchy : typeof(T).Name).Split('/');

            // GameObject.Find only returns active objects, so an inactive root of that name leads
            // to a second root being made.
            GameObject go = GameObject.Find(names[0]);
            if (go == null)
            {
                go = new GameObject(names[0]);
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            for (int i = 1; i < names.Length; i++)
            {
                Transform child = go.transform.Find(names[i]);
                if (child == null)
                {
                    child = new GameObject(names[i]).transform;
                    child.SetParent(go.transform);
                }
                go = child.gameObject;
            }
            return go;
        }
    }
}
