/*
 * Loads the objects an AssetItem names from Resources in a coroutine, one name per frame, storing
 * each in the item's AssetObjectDic under its name. Afterwards it sets the item's stage and calls
 * its FinishCallBack. The load type comes from the start of the item's path, and _loadingCount
 * counts the coroutines still running, for Log.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 资源管理器：用 Resources.Load 每帧取一个对象，取完调用资源项的完成回调
    /// </summary>
    public class ResourcesManager : MonoSingleton<ResourcesManager>
    {
        private int _loadingCount;

        public void Load(AssetItem item)
        {
            // This stage lasts only until LoadItem ends, which replaces it with NONE or
            // RESOURCES_OBJECT_LOADED.
            item.AssetStage = EASSETSTAGE.LOADINGFINISH;
            StartCoroutine(LoadItem(item));
        }

        /// <summary>
        /// 释放资源项取出的对象，之后须重新 Load 才能使用
        /// </summary>
        public void UnLoad(AssetItem item)
        {
            item.AssetObjectDic.Clear();
            item.AssetStage = EASSETSTAGE.NONE;
        }

        public void Log()
        {
            Debug.Log("ResourcesManager: " + _loadingCount + " 项正在加载");
        }

        private IEnumerator LoadItem(AssetItem item)
        {
            _loadingCount++;
            bool failed = false;
            // Example: a path "sound/ui" loads AudioClips and "pfb/hero" loads GameObjects;
            // StartsWith also matches a folder such as "soundfx".
            Type type = AssetType(item.AssetPath);
            item.AssetObjectDic.Clear();
            // With an empty name list the loop never yields, so the stage and callback are set
            // inside Load itself, as RESOURCES_OBJECT_LOADED.
            for (int i = 0; i < item.AssetNameList.Count; i++)
            {
                string name = item.AssetNameList[i];
                UnityEngine.Object asset = Resources.Load(item.AssetPath + "/" + name, type);
                if (asset == null)
                {
                    // A missing name does not stop the loop; the rest still load, but the whole
                    // item ends as NONE.
                    failed = true;
                    Debug.LogError("ResourcesManager: 找不到资源 " + item.AssetPath + "/" + name);
                }
                else
                {
                    item.AssetObjectDic[name] = asset;
                }
                // Waiting a frame after each name spreads the work, so an item with n names takes
                // n frames before its callback.
                yield return null;
            }
            _loadingCount--;
            item.AssetStage = failed ? EASSETSTAGE.NONE : EASSETSTAGE.RESOURCES_OBJECT_LOADED;
            if (item.FinishCallBack != null)
            {
                item.FinishCallBack(item);
            }
        }

        /// <summary>
        /// 资源类型由 Resources 下的一级目录决定：sound 为声音，uitexture 为图片，其余（pfb、gameobject）为预设
        /// </summary>
        private static Type AssetType(string path)
        {
            if (path.StartsWith("sound"))
            {
                return typeof(AudioClip);
            }
            if (path.StartsWith("uitexture"))
            {
                return typeof(Texture2D);
            }
            return typeof(GameObject);
        }
    }
}
