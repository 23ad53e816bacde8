/*
 * Wraps runtime permission checks and requests sent through a device bridge, and turns the
 * bridge's asynchronous reply into coroutine callbacks. StartUp registers
 * RequestPermissionCallback on a broadcast channel, and that callback parses each JSON reply into
 * the shared PermissionDatas list. RequestPermission and RequestPermissions clear that list, send
 * the request, and wait a frame at a time until it is non-empty. They then copy what they need,
 * clear the list again and invoke their callback. Checks, the never-asked query and opening
 * settings call the bridge directly and return at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PermissionManager
{
    /// <summary>
    /// Permissions that CheckHaveAllPermission requires; the field is public, so callers can
    /// replace the set.
    /// </summary>
    public string[] permitArray = new string[] {
                    "android.permission.READ_PHONE_STATE",
                    "android.permission.READ_EXTERNAL_STORAGE"
    };
    /// <summary>
    /// Filled only by RequestPermissionCallback and emptied by the request coroutines, so two
    /// requests in flight at once read and clear the same buffer.
    /// </summary>
    List<PermissionData> PermissionDatas = new List<PermissionData>();
 

    private static PermissionManager m_instance;
    /// <summary>
    /// Created on first access; after Dispose the next access builds a fresh manager whose StartUp
    /// has to run again before replies are received.
    /// </summary>
    public static PermissionManager Instance {
        
        get {
            if (m_instance == null)
            {
                m_instance = new PermissionManager();
            }
            return m_instance;
        }
    }
    private PermissionManager() { }
    
    public void StartUp() {
        UnityFramework.BroadcastManager.AddListener<string>((ushort)UnityFramework.BroadcastCmd.RequestPermission, RequestPermissionCallback);
    }

    /// <summary>
    /// Stops at the first permission the bridge reports missing; an empty permitArray returns true.
    /// </summary>
    public bool CheckHaveAllPermission() {
        for (int i = 0; i < permitArray.Length; i++)
        {
            if (!CheckPermission(permitArray[i])) {
                return false;
            }
        }
        return true;
    }


    public bool CheckPermission(string permission) {
        return UnityFramework.DeviceEventHandle.Instance.CallFunction<bool>("CheckPermission", permission);
    }

    /// <summary>
    /// 请求某项权限，回调返回权限申请结果
    /// </summary>
    /// <param name="permission"> 权限名</param>
    /// <param name="callback"></param>
    public IEnumerator RequestPermission(string permission, Callback<PermissionData> callback)
    {
        Debug.Log("Manager收到请求授权");
        // Results left over from earlier requests are dropped before this one is sent, so the
        // wait below takes this request's reply, which arrives on a later frame.
        PermissionDatas.Clear();
        UnityFramework.DeviceEventHandle.Instance.CallFunction("RequestPermission", permission, 0);
        // A result buffered while the request was being sent gives the caller null and stops the
        // coroutine.
        while (PermissionDatas.Count > 0)
        {
            callback(null);
            yield break;
        }

        // Polls once per frame with no timeout, so if no parsed reply ever arrives the coroutine
        // never finishes.
        while (PermissionDatas.Count == 0)
        {
            yield return new WaitForEndOfFrame();
        }
       
        // If no buffered entry names the requested permission, for example after a "[]" reply, the
        // callback gets an entry with null permission and isget false.
        PermissionData mPermissionData=new PermissionData(); ;
        for (int i = 0; i < PermissionDatas.Count; i++)
        {
            PermissionData data = PermissionDatas[i];
            if (data.permission == permission)
            {
                mPermissionData.permission = data.permission;
                mPermissionData.isget = data.isget;
                break;
            }
        }
        PermissionDatas.Clear();
        callback(mPermissionData);
    }

    /// <summary>
    /// 请求某项权限，回调返回权限申请结果
    /// </summary>
    /// <param name="permission"> 权限名s</param>
    /// <param name="callback"></param>
    IEnumerator RequestPermissions(string[] permissions, Callback<List<PermissionData>> callback)
    {
        // Same clearing, null and waiting rules as RequestPermission; every buffered result is
        // copied, whatever permission it names.
        PermissionDatas.Clear();
        UnityFramework.DeviceEventHandle.Instance.CallFunction("RequestPermissions", permissions, 0);
        while (PermissionDatas.Count > 0)
        {
            callback(null);
            yield break;
        }

        while (PermissionDatas.Count == 0)
        {
            yield return new WaitForEndOfFrame();
        }

        List<PermissionData> mPermissionDatas = new List<PermissionData>();

        for (int i = 0; i < PermissionDatas.Count; i++)
        {
            PermissionData data = PermissionDatas[i];
            PermissionData p = new PermissionData();
            p.permission = data.permission;
            p.isget = data.isget;
            mPermissionDatas.Add(p);
        }
        PermissionDatas.Clear();
        callback(mPermissionDatas);
    }

    /// <summary>
    /// 检测某项权限是否被请求过
    /// </summary>
    /// <returns> 是否被拒绝开启权限 </returns>
    public bool isPermissionNeverAsked(string permission)
    {
        return UnityFramework.DeviceEventHandle.Instance.CallFunction<bool>("isPermissionNeverAsked", permission); 
    }

    /// <summary>
    /// 在权限被拒绝过多次的情况下打开权限设置页面
    /// </summary>
    public void OpenPermissionSetting() {
        UnityFramework.DeviceEventHandle.Instance.CallFunction("goPermissionSetting");
    }

    public void RequestPermissionCallback(string result) {
        Debug.Log("Manager收到授权回调");
        Debug.Log("回调数据：" + result);
        // A fresh empty list is assigned before parsing, so a reply with another msg_type or one
        // that fails to parse leaves it empty and a waiting request keeps waiting.
        PermissionDatas = new List<PermissionData>();
        try
        {
            Hashtable mHashtable = MiniJSON.jsonDecode(result) as Hashtable;
            // result_list holds JSON text that is decoded a second time. For example, a
            // result_list of [{"permission":"a","isget":true}] yields one entry, a with true. A
            // reply that is not a JSON object makes mHashtable null, and the resulting exception
            // is logged below.
            if (mHashtable.ContainsKey("msg_type") && mHashtable["msg_type"] as string == "request_permission" && mHashtable.ContainsKey("result_list"))
            { 
                string jsonData = mHashtable["result_list"] as string;
                ArrayList arrayList  = MiniJSON.jsonDecode(jsonData) as ArrayList;
                //回调数组数据为空
                if (arrayList == null)
                {
                    Debug.LogWarning("Json数据解析失败");
                    return;
                }
                // An empty array still adds one blank entry, so the waiting loop, which needs a
                // non-empty list, can end.
                if (jsonData == "[]") {
                    PermissionData permissionData = new PermissionData();
                    PermissionDatas.Add(permissionData);
                }
                else {
                    for (int i = 0; i < arrayList.Count; i++)
                    {
                        PermissionData permissionData = new PermissionData();
                        Hashtable resultHashtable = arrayList[i] as Hashtable;

                        permissionData.permission = resultHashtable["permission"] as string;
                        // The cast throws if isget is missing or not a bool; entries added before
                        // it stay in the list and the exception is logged.
                        permissionData.isget = (bool)resultHashtable["isget"];
                        PermissionDatas.Add(permissionData);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message.ToString());
        }


    }

    public void Dispose() {
        UnityFramework.BroadcastManager.RemoveListener<string>((ushort)UnityFramework.BroadcastCmd.RequestPermission, RequestPermissionCallback);
        // Dropping the reference lets Instance construct a new manager on its next access.
        m_instance = null;
    }
}

/// <summary>
/// One result entry, filled from the permission and isget fields of a bridge reply.
/// </summary>
public class PermissionData
{
    public string permission;
    public bool isget;
}

public enum PrivacyType
{
    Privacy,//隐私政策
    UseAgreement,//用户协议
}
