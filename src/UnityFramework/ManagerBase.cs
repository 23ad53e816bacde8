using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 管理器基类
    /// </summary>
    public abstract class ManagerBase : MonoBehaviour
    {
    }
}
