/*
 * A GameObject extension that strips every "(Clone)" that Instantiate adds from an object's name.
 */
using UnityEngine;

namespace UnityFramework
{
    public static class GameObjectExtension
    {
        /// <summary>
        /// 去掉实例化后名字里的 "(Clone)"
        /// </summary>
        public static void ReplaceNameWithoutClone(this GameObject go)
        {
            go.name = go.name.Replace("(Clone)", string.Empty);
        }
    }
}
