/*
 * Class attribute holding a slash-separated hierarchy path, which MonoSingletonProperty splits at
 * '/' to find or build the singleton's GameObject.
 */
using System;

namespace UnityFramework
{
    /// <summary>
    /// 单例物体在场景中的路径，如 "[Game]/GameManager"
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MonoSingletonPathAttribute : Attribute
    {
        public string PathInHierarchy { get; private set; }

        public MonoSingletonPathAttribute(string pathInHierarchy)
        {
            PathInHierarchy = pathInHierarchy;
        }
    }
}
