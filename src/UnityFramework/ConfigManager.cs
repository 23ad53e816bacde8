/*
 * Holds settings read from the Resources text asset "config". Init must be run as a coroutine
 * before HttpURLHead or Version is read; they stay null until then, and Channel does too unless it
 * is set directly.
 */
using System.Collections;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 配置管理器：从 Resources/config 读取 "键=值" 行
    /// </summary>
    public class ConfigManager : ISingleton
    {
        private static ConfigManager _instance;

        private ConfigManager()
        {
        }

        public static ConfigManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigManager();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }

        public void OnSingletonInit()
        {
        }

        /// <summary>
        /// 服务器请求地址的开头，后面直接接 "ac=..."
        /// </summary>
        public string HttpURLHead { get; private set; }

        /// <summary>
        /// 渠道
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// 应用版本，如 1.0.0
        /// </summary>
        public string Version { get; private set; }

        public IEnumerator Init()
        {
            TextAsset config = Resources.Load<TextAsset>("config");
            // Lines are split on '\n' and each key and value is trimmed, so a trailing '\r' is
            // removed.
            string[] lines = config.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Only the first '=' splits the line, so a value may contain '='; for example,
                // "a=b=c" gives key "a" and value "b=c". Lines without '=' are skipped.
                int index = lines[i].IndexOf('=');
                if (index < 0)
                {
                    continue;
                }
                string value = lines[i].Substring(index + 1).Trim();
                // Unknown keys are ignored, and a repeated key keeps its last value.
                switch (lines[i].Substring(0, index).Trim())
                {
                    case "HttpURLHead":
                        HttpURLHead = value;
                        break;
                    case "Channel":
                        Channel = value;
                        break;
                    case "Version":
                        Version = value;
                        break;
                }
            }
            // Parsing finishes before this yield, so the values are already set after the
            // coroutine's first step.
            yield return null;
        }
    }
}
