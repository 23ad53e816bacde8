using System.Collections.Generic;

namespace UnityFramework
{
    /// <summary>
    /// 一组资源：Resources 下的目录加若干资源名，由 ResourcesManager 加载
    /// </summary>
    public class AssetItem
    {
        /// <summary>
        /// Resources 下的目录
        /// </summary>
        public string AssetPath { get; private set; }

        public List<string> AssetNameList { get; private set; }

        /// <summary>
        /// 资源名 -> 加载出的对象
        /// </summary>
        public Dictionary<string, UnityEngine.Object> AssetObjectDic { get; private set; }

        public EASSETSTAGE AssetStage { get; set; }

        public Callback<AssetItem> FinishCallBack { get; private set; }

        public AssetItem(string path, params string[] names)
        {
            AssetPath = path;
            AssetNameList = new List<string>(names);
            AssetObjectDic = new Dictionary<string, UnityEngine.Object>();
        }

        /// <summary>
        /// 这里没有热更新包，都从 Resources 加载
        /// </summary>
        public AssetItem SetHotUpdate(bool hotUpdate = true)
        {
            return this;
        }

        /// <summary>
        /// 加载结束（成功或失败）调用 finish，看 AssetStage 判断（调用方不传 progress 与 error）
        /// </summary>
        public AssetItem SetFinishCallBack(Callback<AssetItem> finish, Callback<float> progress = null, Callback<string> error = null)
        {
            FinishCallBack = finish;
            return this;
        }
    }
}
