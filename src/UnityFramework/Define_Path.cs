/*
 * Folders under Application.persistentDataPath. Each property rebuilds its path on every read and
 * does not create the folder.
 */
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 本地保存路径
    /// </summary>
    public static class Define_Path
    {
        /// <summary>
        /// 更新包下载目录
        /// </summary>
        public static string ApkPath
        {
            get { return Application.persistentDataPath + "/Apk"; }
        }

        /// <summary>
        /// 网络图片缓存目录
        /// </summary>
        public static string NetPicSavePath
        {
            get { return Application.persistentDataPath + "/NetPic"; }
        }
    }
}
