/*
 * Base record for server-supplied items, with a picture loader. GetPic looks for the picture in
 * the local save folder under the last segment of its URL and hands it to the callback if found.
 * Otherwise, when online, it records the callback under that file name and starts a download.
 * OnPicDownloadDone then loads the file and calls every waiting callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class RecommendInfo
{
    public enum ERECOMMENDTYPE
    {
        None,
        New,
        Hot,
        Rec
    }

    public int Id;             //ID
    public ERECOMMENDTYPE Type;         //类型
    public string Title;        //标题
    public string Info;         //附属信息
    public string ReadCount;    //阅读量
    public string ImageURL;     //图片URL
    public bool IsNew;          //是否是新的
    public string URL;          //点击跳转资源地址

    public string PackageName;  //应用包名

    /// <summary>
    /// Waiting callbacks keyed by file name; several requests for one file are chained into one
    /// delegate with +=.
    /// </summary>
    private Dictionary<string, Callback<Texture2D>> _loadPicCallBack = new Dictionary<string, Callback<Texture2D>>();

    //获取当前图片
    public void GetPic(Callback<Texture2D> callBack)
    {
        // With no ImageURL the callback still gets null, so callers are not left waiting.
        if (ImageURL == null)
        {
            Debug.Log("ImageURL == null");
            if (callBack != null)
                callBack(null);
            return;
        }

        GetPic(ImageURL, callBack);

    }

    //获取指定图片
    public void GetPic(string url, Callback<Texture2D> callBack)
    {
        string[] strs = url.Split('/');

        if (strs.Length > 0)
        {
            // The last path segment is the local file name, e.g. "a/b/c.png" gives "c.png".
            string fileName = strs[strs.Length - 1];

            //判断是否有本地文件
            Texture2D pic = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, fileName);
            if (pic != null)
            {
                // A file that loads with zero width is deleted and the same url requested again.
                if (pic.width != 0)
                {
                    if (callBack != null)
                        callBack(pic);
                }
                else
                {
                    FileTool.DeleteFile(Define_Path.NetPicSavePath, fileName);
                    GetPic(url, callBack);
                }
            }
            else
            {
                // With no network it returns without calling the callback.
                if (DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None)
                {
                    return;
                }

                if (callBack != null)
                {
                    if (_loadPicCallBack.ContainsKey(fileName))
                    {
                        _loadPicCallBack[fileName] += callBack;
                    }
                    else
                    {
                        _loadPicCallBack.Add(fileName, callBack);
                    }
                }

                // A download starts on every call that reaches here, even if one for the same file
                // name is already waiting.
                NetworkManager.Instance.HttpLoadFileAction(url, Define_Path.NetPicSavePath, fileName, false, OnPicDownloadDone);
            }
        }
        else
        {
            if (callBack != null)
                callBack(null);
        }
    }

    private void OnPicDownloadDone(HttpHandle handle)
    {
        if (handle != null)
        {
            Texture2D pic = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, handle.FileName);

            if (_loadPicCallBack.ContainsKey(handle.FileName))
            {
                // Calls and then drops every callback waiting on this file name; a later download
                // finishing for the same name finds none.
                _loadPicCallBack[handle.FileName](pic);
                _loadPicCallBack.Remove(handle.FileName);
            }
        }
        else
            Debug.LogError("加载图片失败 URL = " + ImageURL);
    }
}
