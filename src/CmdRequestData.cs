/*
 * Turns server JSON replies into info objects held on ProxyNetData.Instance. Each decoder takes an
 * HttpHandle whose Result text goes through Decode, which turns backslash-u escapes into
 * characters, then MiniJSON, and TryGetResult pulls out the "result" member as a table or a list.
 * The decoder copies string fields into new objects, stores them on the proxy and usually sets a
 * matching Inited flag first. On a null handle or a missing result most decoders return without
 * changing anything. Picture URLs are handed to GetPic with no callback, so the files are only
 * fetched into the local picture folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityFramework;

public static class CmdRequestData
{

    #region Decode

    //启动页广告
    public static void DecodeStartAd(HttpHandle handle)
    {
        // Reads the start-page ad; unlike the string overload, only the small picture is requested
        // here.
        if (handle == null)
            return;
        Hashtable hash;
        if (!handle.Result.TryGetResult(out hash))
            return;

        if (hash == null)
            return;
        // StartAdInited turns true as soon as a result table exists, even if every field below
        // comes out null.
        ProxyNetData.Instance.StartAdInited = true;
        StartAdInfo adInfo = new StartAdInfo();
        adInfo.Title = hash["title"] as string;
        adInfo.URL = hash["url"] as string;
        adInfo.SmallPicURL = hash["small_pic"] as string;
        adInfo.MiddlePicURL = hash["middle_pic"] as string;
        adInfo.BigPicURL = hash["big_pic"] as string;
        // With no callback this only starts loading the picture into the local folder; nothing
        // here waits for it.
        adInfo.GetPic(adInfo.SmallPicURL, null);

        ProxyNetData.Instance.StartAd = adInfo;
    }

    //启动页广告
    public static void DecodeStartAd(string Result)
    {
        Hashtable hash;
        // The out variable's type picks the Hashtable overload of TryGetResult; a null string
        // returns before it is called.
        if (Result == null || !Result.TryGetResult(out hash))
            return;
       ProxyNetData.Instance.StartAdInited = true;

        string title = hash["title"] as string;
        string url = hash["url"] as string;
        string smallPic = hash["small_pic"] as string;
        string mediumPic = hash["middle_pic"] as string;
        string bigPic = hash["big_pic"] as string;

        StartAdInfo adInfo = new StartAdInfo();
        adInfo.Title = title;
        adInfo.URL = url;
        adInfo.SmallPicURL = smallPic;
        adInfo.MiddlePicURL = mediumPic;
        adInfo.BigPicURL = bigPic;

        // All three picture sizes are requested here, so each one is cached before display.
        adInfo.GetPic(adInfo.SmallPicURL, null);
        adInfo.GetPic(adInfo.MiddlePicURL, null);
        adInfo.GetPic(adInfo.BigPicURL, null);

        ProxyNetData.Instance.StartAd = adInfo;
    }

    //发现页广告
    public static void DecodeDiscover(HttpHandle handle)
    {
        if (handle == null)
            return;
        // CustomParameter carries the page key this request was made for; it names the
        // DiscoveryValue slot and goes out with the broadcast.
        string index = (string)handle.CustomParameter;
        Hashtable hash;
        if (handle.Result.TryGetResult(out hash))
        {
            List<DiscoveryInfo> discoveryAd = new List<DiscoveryInfo>();
            // The "ad", "recent" and "hot" arrays are read without a presence check; only "list"
            // is optional.
            ArrayList advertise = hash["ad"] as ArrayList;
            for (int i = 0; i < advertise.Count; i++)
            {
                Hashtable data = advertise[i] as Hashtable;
                DiscoveryInfo adInfo = new DiscoveryInfo();
                string type = data["type"] as string;
                // type holds a decimal number cast straight to ERECOMMENDTYPE, e.g. "2" gives Hot;
                // int.Parse throws if the field is missing or not numeric.
                adInfo.Type = (RecommendInfo.ERECOMMENDTYPE)int.Parse(type);
                adInfo.Title = data["title"] as string;
                adInfo.URL = data["url"] as string;
                adInfo.ImageURL = data["pic"] as string;

                discoveryAd.Add(adInfo);
            }

            ProxyNetData.Instance.DiscoveryAd = discoveryAd;

            List<DiscoveryInfo> discoveryNew = new List<DiscoveryInfo>();
            ArrayList newInfo = hash["recent"] as ArrayList;
            // Recent entries keep id, description and click count but no type.
            for (int i = 0; i < newInfo.Count; i++)
            {
                Hashtable data = newInfo[i] as Hashtable;
                DiscoveryInfo curInfo = new DiscoveryInfo();
                string sid = data["id"] as string;
                curInfo.Id = int.Parse(sid);

                curInfo.Title = data["title"] as string;
                curInfo.URL = data["url"] as string;
                curInfo.ImageURL = data["pic"] as string;
                curInfo.Info = data["desp"] as string;
                curInfo.ReadCount = data["click"] as string;

                discoveryNew.Add(curInfo);
            }

            ProxyNetData.Instance.DiscoveryNew = discoveryNew;

            List<DiscoveryInfo> discoveryHot = new List<DiscoveryInfo>();
            ArrayList hotInfo = hash["hot"] as ArrayList;
            // Hot entries carry only id, title, link and picture.
            for (int i = 0; i < hotInfo.Count; i++)
            {
                Hashtable data = hotInfo[i] as Hashtable;
                DiscoveryInfo curInfo = new DiscoveryInfo();
                string sid = data["id"] as string;
                curInfo.Id = int.Parse(sid);

                curInfo.Title = data["title"] as string;
                curInfo.URL = data["url"] as string;
                curInfo.ImageURL = data["pic"] as string;
                discoveryHot.Add(curInfo);

            }

            ProxyNetData.Instance.DiscoveryHot = discoveryHot;

            List<DiscoveryInfo> discoveryJX = new List<DiscoveryInfo>();
            // Without a "list" array the stored list for this page key is left as it was.
            if (hash.ContainsKey("list"))
            {
                ArrayList jxInfo = hash["list"] as ArrayList;
                for (int i = 0; i < jxInfo.Count; i++)
                {
                    Hashtable data = jxInfo[i] as Hashtable;
                    DiscoveryInfo curInfo = new DiscoveryInfo();
                    string sid = data["id"] as string;
                    curInfo.Id = int.Parse(sid);

                    curInfo.Title = data["title"] as string;
                    curInfo.URL = data["url"] as string;
                    curInfo.ImageURL = data["pic"] as string;
					curInfo.Info = data["desp"] as string;
					curInfo.ReadCount = data["click"] as string;
                    discoveryJX.Add(curInfo);

                }

                // Adding a null placeholder first means the assignment below works both for a new
                // page key and for one already stored, which is simply overwritten.
                if (!ProxyNetData.Instance.DiscoveryValue.ContainsKey(index))
                {
                    ProxyNetData.Instance.DiscoveryValue.Add(index, null);
                }

                ProxyNetData.Instance.DiscoveryValue[index] = discoveryJX;
            }
        }

        // This broadcast sits outside the result check, so listeners hear about the page key even
        // when the reply held no usable result.
        UnityFramework.BroadcastManager.Broadcast<String>((ushort)EBROADCASTEVENT_UI.Discovery_TablePage, index);
    }

    //家长中心广告
    public static void DecodeParentCenterAd(HttpHandle handle)
    {
        if (handle == null)
            return;
        ArrayList result;
        if (!handle.Result.TryGetResult(out result))
            return;

        // The flag is set before the entries are parsed, and the stored list is replaced whole,
        // not merged.
        ProxyNetData.Instance.ParentCenterAdInited = true;

        List<ParentCenter> adInfos = new List<ParentCenter>();
        for (int i = 0; i < result.Count; i++)
        {
            Hashtable data = result[i] as Hashtable;
            ParentCenter adInfo = new ParentCenter();
            string type = data["type"] as string;
            adInfo.Type = (RecommendInfo.ERECOMMENDTYPE)int.Parse(type);
            adInfo.Title = data["title"] as string;
            adInfo.URL = data["url"] as string;
            adInfo.ImageURL = data["pic"] as string;
            adInfo.Icon = data["icon"] as string;
            adInfos.Add(adInfo);
        }

        ProxyNetData.Instance.ParentCenterAd = adInfos;
    }

    public static void DecodeParentCenter(HttpHandle handle)
    {
        if (handle == null)
            return;
        ArrayList result;
        if (!handle.Result.TryGetResult(out result))
            return;

        // Same entry layout as the ad list above, stored in ParentCenterValue instead.
        ProxyNetData.Instance.ParentCenterValueInited = true;

        List<ParentCenter> values = new List<ParentCenter>();
        for (int i = 0; i < result.Count; i++)
        {
            Hashtable data = result[i] as Hashtable;
            ParentCenter value = new ParentCenter();
            string type = data["type"] as string;
            value.Type = (RecommendInfo.ERECOMMENDTYPE)int.Parse(type);
            value.Title = data["title"] as string;
            value.URL = data["url"] as string;
            value.ImageURL = data["pic"] as string;
            value.Icon = data["icon"] as string;
            values.Add(value);
        }

        ProxyNetData.Instance.ParentCenterValue = values;
    }

    //首页导航栏状态
    public static void DecodeNavigation(HttpHandle handle)
    {
        if (handle == null)
            return;
        ArrayList result;
        if (!handle.Result.TryGetResult(out result))
            return;

        ProxyNetData.Instance.NavigationInited = true;
        // Entries are keyed by title, so two entries with the same title make Dictionary.Add
        // throw.
        Dictionary<string, NavInfo> navigation = new Dictionary<string, NavInfo>();
        for (int i = 0; i < result.Count; i++)
        {
            Hashtable data = result[i] as Hashtable;
            NavInfo hNavInfo = new NavInfo();
            hNavInfo.Title = data["title"] as string;
            hNavInfo.URL = data["url"] as string;
            hNavInfo.ImageURL = data["pic"] as string;
            // Only the exact string "1" counts as shown; any other value gives false.
            hNavInfo.isshow = (data["isshow"] as string).Equals("1");

            navigation.Add(hNavInfo.Title, hNavInfo);
        }

        ProxyNetData.Instance.NavInfos = navigation;
    }

    //获取弹窗广告
    public static void DecodePopAd(HttpHandle handle)
    {
        if (handle == null)
            return;
        Hashtable result;
        if (!handle.Result.TryGetResult(out result))
            return;
        ProxyNetData.Instance.PopAdInited = true;
        PopAdInfo popAdInfo = new PopAdInfo();
        string type = result["type"] as string;
        popAdInfo.Type = (RecommendInfo.ERECOMMENDTYPE)int.Parse(type);
        popAdInfo.Title = result["title"] as string;
        popAdInfo.URL = result["url"] as string;
        popAdInfo.ImageURL = result["pic"] as string;
        popAdInfo.imagetype = result["imagetype"] as string;
        string time = result["time"] as string;
        // TryParse sets its output to zero on failure, so the defaults of 1 are put back after a
        // missing or bad value.
        float t = 1f;
        if (!float.TryParse(time, out t))
            t = 1f;
        popAdInfo.time = t;
        string number = result["number"] as string;
        int count = 1;
        if (!int.TryParse(number, out count))
            count = 1;
        popAdInfo.number = count;

        ProxyNetData.Instance.PopAdInfo = popAdInfo;

        // The info is stored before its picture is requested; with ImageURL null GetPic just logs
        // and returns.
        popAdInfo.GetPic(null);
    }


    public static void DecodeShare(HttpHandle handle)
    {
      
        if (handle == null)
            return;
        Hashtable result;
        if (!handle.Result.TryGetResult(out result))
            return;
        ProxyNetData.Instance.ShareDataInited = true;
        // The reply nests two tables: qrcode holds the two QR picture links, share holds the
        // title, link and picture.
        Hashtable qrcode = result["qrcode"] as Hashtable;
        Hashtable share = result["share"] as Hashtable;
        ShareInfo shareInfo = new ShareInfo();
        shareInfo.DownLoadQRURL = qrcode["xiazai"] as string;
        shareInfo.WechatQRURL = qrcode["weixin"] as string;
        shareInfo.Title = share["title"] as string;
        shareInfo.URL = share["url"] as string;
        shareInfo.ImageURL = share["pic"] as string;

        ProxyNetData.Instance.ShareData = shareInfo;
    }

    //版本更新接口
    public static void DecodeVerUpdate(HttpHandle handle)
    {
        if (handle == null)
            return;
        Hashtable result;
        if (!handle.Result.TryGetResult(out result))
            return;

        ProxyNetData.Instance.VerUpdateInited = true;
        string url = result["url"] as string;
        string version = result["version"] as string;
        string force = result["force"] as string;
        string intro = result["intro"] as string;

        VerUpInfo verUpInfo = new VerUpInfo();
        verUpInfo.URL = url;
        verUpInfo.Version = version;
        // Force is true only when the field is exactly "1", false for any other text.
        verUpInfo.Force = force.Equals("1");
        verUpInfo.Intro = intro;

        ProxyNetData.Instance.verUpInfo = verUpInfo;
    }

    //System Setup About Us
    public static void DecodeAboutUs(HttpHandle handle)
    {
        if (handle == null)
            return;
        ArrayList result;
        if (!handle.Result.TryGetResult(out result))
            return;

        ProxyNetData.Instance.AboutUsInited = true;

        // About-us entries keep only a picture and a description.
        List<RecommendInfo> aboutusInfos = new List<RecommendInfo>();
        for (int i = 0; i < result.Count; i++)
        {
            Hashtable data = result[i] as Hashtable;
            RecommendInfo aboutInfo = new RecommendInfo();
            aboutInfo.ImageURL = data["pic"] as string;
            aboutInfo.Info = data["desp"] as string;
            aboutusInfos.Add(aboutInfo);
        }

        ProxyNetData.Instance.aboutusInfos = aboutusInfos;
    }

    //按键隐藏显示
    public static void DecodeButtonSwitchShow(HttpHandle handle)
    {
        if (handle == null)
            return;
        // Parses the reply itself instead of using TryGetResult, so replies without a result table
        // are not filtered out here.
        string json = handle.Result;
        json = Decode(json);
        Hashtable hash = MiniJSON.jsonDecode(json) as Hashtable;
        hash = (Hashtable)hash["result"];
        string code = hash["dong_hua_cheng"] as string;
        // Each switch is only ever turned on here: "1" sets its flag to true, while any other
        // value leaves the current flag as it was.
        if (code.Equals("1"))
        {
            ProxyNetData.Instance.AnimaCityShow = true;
        }
        code = hash["discovery"] as string;
        if (code.Equals("1"))
        {
            ProxyNetData.Instance.DiscoverShow = true;
        }
        code = hash["parent_center_app_rec"] as string;
        if (code.Equals("1"))
        {
            ProxyNetData.Instance.ParentCenterAppShow = true;
        }
        code = hash["app_popup_rec"] as string;
        if (code.Equals("1"))
        {
            ProxyNetData.Instance.MoreAppShow = true;
        }
    }

    //应用推荐界面
    public static void DecodeAppRecommend(HttpHandle handle)
    {
        if (handle == null)
            return;
        Hashtable hash;
        if (!handle.Result.TryGetResult(out hash))
            return;

        string subtitle = hash["subtitle"] as string;
        // Convert.ToInt32 gives 0 for a missing count and throws on non-numeric text.
        int dailyShowNumber  = Convert.ToInt32( hash["daily_show_number"] as string);
        AppRecommend appInfo = new AppRecommend(subtitle, dailyShowNumber);

        ArrayList appList = hash["app"] as ArrayList;

        for (int i = 0; i < appList.Count; i++)
        {
            RecommendInfo rif = new RecommendInfo();
            Hashtable curDic = appList[i] as Hashtable;

            string type = curDic["icon"] as string;
            // The icon string picks the tag; values other than new, hot or rec leave Type at its
            // default None.
            switch (type)
            {
                case "new":
                    rif.Type = RecommendInfo.ERECOMMENDTYPE.New;
                    break;
                case "hot":
                    rif.Type = RecommendInfo.ERECOMMENDTYPE.Hot;
                    break;
                case "rec":
                    rif.Type = RecommendInfo.ERECOMMENDTYPE.Rec;
                    break;
            }

            rif.Title = curDic["title"] as string;
            rif.URL = curDic["url"] as string;
            rif.ImageURL = curDic["pic"] as string;
            rif.PackageName = curDic["package_name"] as string;
            rif.Info = curDic["desp"] as string;
            appInfo.Apps.Add(rif);
        }

        // The full app list is built before it replaces the stored recommendation set.
        ProxyNetData.Instance.AppRecommend = appInfo;
    }

    //获取返回数据
    private static bool TryGetResult(this object sourceData, out Hashtable hash)
    {
        // Extension on object so a handle's Result can call it directly; the value must be a
        // string. Returns true only when the reply parses to a table whose "result" member is
        // itself a table, and hash is null whenever it returns false.
        bool result = true;
        string str = (string)sourceData;
        str = Decode(str);
        Hashtable dictionary = MiniJSON.jsonDecode(str) as Hashtable;
        hash = null;
        if (dictionary != null && dictionary.ContainsKey("result") && dictionary["result"] is Hashtable)
        {
            hash = dictionary["result"] as Hashtable;
        }
        else
        {
            result = false;
        }
        return result;
    }

    private static bool TryGetResult(this object sourceData, out ArrayList list)
    {
        // List form of TryGetResult: takes the array under "result" or, failing that, under
        // "Result", and leaves list null when neither holds an array.
        bool result = true;
        string str = (string)sourceData;
        str = Decode(str);
        Hashtable dictionary = MiniJSON.jsonDecode(str) as Hashtable;
        list = null;
        if (dictionary != null && dictionary.ContainsKey("result") && dictionary["result"] is ArrayList)
        {
            list = dictionary["result"] as ArrayList;
        }
        else if (dictionary != null && dictionary.ContainsKey("Result") && dictionary["Result"] is ArrayList)
        {
            list = dictionary["Result"] as ArrayList;
        }
        else
        {
            result = false;
        }

        return result;
    }

    //解码函数
    public static string Decode(string s)
    {
        if (s != null)
        {

            string regStr = "\\\\u([0-9a-f]{4})";
            string res = Regex.Replace(s, regStr, m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString ());
            Console.WriteLine(res);
            return res;
        }
        return s;
    }

    #endregion
}
