/*
 * Lazily created singleton whose Log prints ULog's file path to the console; it prints only the
 * prefix until ULog's Init has set LogFile.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 在控制台输出 ULog 日志文件的位置
    /// </summary>
    public class ULogConsole
    {
        private static ULogConsole _instance;

        private ULogConsole()
        {
        }

        public static ULogConsole Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ULogConsole();
                }
                return _instance;
            }
        }

        public void Log()
        {
            Debug.Log("ULog: " + ULog.Instance.LogFile);
        }
    }
}
