/*
 * Helpers over System.IO that join a folder and a file name and then read, write or delete the
 * file there. The image loader returns null for a missing or undecodable file instead of throwing.
 */
using System.IO;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 文件工具
    /// </summary>
    public static class FileTool
    {
        public static string GetFullPath(string path, string fileName)
        {
            return Path.Combine(path, fileName);
        }

        public static bool ExistsFile(string fullPath)
        {
            return File.Exists(fullPath);
        }

        public static void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 读取图片文件；文件不存在或不是图片时返回 null
        /// </summary>
        public static Texture2D LoadTextureFile(string path, string fileName)
        {
            string fullPath = GetFullPath(path, fileName);
            if (!File.Exists(fullPath))
            {
                return null;
            }
            // LoadImage replaces the 2x2 size with the decoded image's own size.
            Texture2D texture = new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(fullPath)))
            {
                return null;
            }
            return texture;
        }

        /// <summary>
        /// 把图片存为 PNG 文件
        /// </summary>
        public static void WriteTextureFile(string path, string fileName, Texture2D texture)
        {
            // The folder is created first so that writing into a new folder works. An existing
            // file of the same name is overwritten.
            CreateDirectory(path);
            File.WriteAllBytes(GetFullPath(path, fileName), texture.EncodeToPNG());
        }

        public static void DeleteFile(string path, string fileName)
        {
            string fullPath = GetFullPath(path, fileName);
            // Deleting a file that is not there does nothing.
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }
    }
}
