/*
 * Keeps the object it is attached to alive across scene loads, starting from its Awake.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 挂上后物体不随场景切换销毁
    /// </summary>
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
    }
}
