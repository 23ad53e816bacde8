/*
 * A lazily created singleton that, once Init runs, appends each Unity log message to a text file
 * as one line of time, log type and message; stack traces are not written. Init empties the file
 * and subscribes OnLogMessage. Removing the handler first keeps a second Init from writing every
 * line twice.
 */
using System;
using System.IO;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 把 Unity 日志写到 persistentDataPath 下的 ulog.txt（每次启动重写）
    /// </summary>
    public class ULog
    {
        private static ULog _instance;

        private ULog()
        {
        }

        public static ULog Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ULog();
                }
                return _instance;
            }
        }

        public string LogFile { get; private set; }

        public void Init()
        {
            LogFile = Application.persistentDataPath + "/ulog.txt";
            File.WriteAllText(LogFile, string.Empty);
            Application.logMessageReceived -= OnLogMessage;
            Application.logMessageReceived += OnLogMessage;
        }

        /// <summary>
        /// 日志可能来自其它线程，逐条加锁写入
        /// </summary>
        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (this)
            {
                File.AppendAllText(LogFile, DateTime.Now.ToString("HH:mm:ss ") + type + " " + condition + "\n");
            }
        }
    }
}
