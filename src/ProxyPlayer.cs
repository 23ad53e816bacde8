/*
 * Keeps the player's saved progress in memory and mirrors it to PlayerPrefs. Instance lazily
 * creates one ProxyPlayer, and End clears it so the next access builds a new one. Init loads each
 * value from its PlayerPrefs key or a default; every setter updates the field, writes the key and
 * calls PlayerPrefs.Save. Each Del method removes only the key and leaves the in-memory value
 * until Init runs again. List-shaped values are stored as strings joined with '/'.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class ProxyPlayer : ProxyBase
{
    private static ProxyPlayer _instance;
    public static ProxyPlayer Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ProxyPlayer();
            return _instance;
        }

        set { _instance = value; }
    }

    public ProxyPlayer()
        : base(EPROXYTYPE.ProxyPlayer)
    { }

    private List<string> _babyDataList;
    private int _restTime;
    private int _coinCount;
    private bool _toolLock;
    private List<bool> _tagLock;
    private List<bool> _guide;
    private List<int> _camera;
    private bool _part2Guide;
    private int _picVersion;
    private int _moreCount;
    /// <summary>
    /// Number of baby data slots written by SaveDatas and created when nothing is saved.
    /// </summary>
    private static int LENGTH = 3;

    private string _BabyDataKey = "BabyData";
    private string _restTimeKey = "RestTime";
    private string _coinCountKey = "Coin";
    private string _toolLockKey = "RainBow";
    private string _tagLockKey = "Tag";
    private string _guideKey = "Guide";
    private string _cameraKey = "Camera";
    private string _part2GuideKey = "Part2Guide";
    private string _picVersionKey = "PicVersion";
    private string _moreCountKey = "MoreCount";
    private int tagCount = 8;           //标签数量
    private int guideCount = 3;         //指引数量
    private int camCount = 2;           //相机引导数量

    /// <summary>
    /// Each loader reads only its own key, so the order of these calls does not matter.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        InitBabyDataList();
        InitRestTime();
        InitCoinCount();
        InitToolLock();
        InitTagLock();
        InitGuide();
        InitCamera();
        InitPart2Guide();
        InitPicVersion();
        InitMoreCount();
    }

    protected override void End()
    {
        base.End();
        // Clearing the static field lets the next Instance access create a new proxy.
        Instance = null;
    }

    #region 宝宝信息相关
    public void InitBabyDataList()
    {
        if (PlayerPrefs.HasKey(_BabyDataKey))
        {
            // Split keeps the trailing empty piece, so "a/b/c/" loads as four entries with the
            // last one empty.
            string[] datas = PlayerPrefs.GetString(_BabyDataKey).Split('/');
            _babyDataList = new List<string>(datas);
        }
        else
        {
            _babyDataList = new List<string>();
            // With nothing saved the list starts as LENGTH empty strings.
            for (int i = 0; i < LENGTH; i++)
            {
                _babyDataList.Add(string.Empty);
            }
        }
    }

    public void SaveDatas(List<string> arr)
    {
        // Keeps the caller's list itself, not a copy, so later edits to arr show up in
        // BabyDataList; arr needs at least LENGTH entries and only those are written.
        _babyDataList = arr;
        string save = string.Empty;
        for (int i = 0; i < LENGTH; i++ )
        {
            // Each entry is followed by '/', e.g. a, b, c saves as "a/b/c/".
            save += (_babyDataList[i] + "/");
        }

        //保存信息
        PlayerPrefs.SetString(_BabyDataKey, save);
        PlayerPrefs.Save();
    }

    public List<string> BabyDataList
    {
        get
        {
            // Loads from PlayerPrefs if Init has not filled the list yet.
            if (_babyDataList == null)
            {
                InitBabyDataList();
            }
            return _babyDataList; 
        }
    }

    public void DelDates()
    {
        PlayerPrefs.DeleteKey(_BabyDataKey);
    }
    #endregion

    #region 工具使用时间

    private void InitRestTime()
    {
        if (PlayerPrefs.HasKey(_restTimeKey))
        {
            int time = PlayerPrefs.GetInt(_restTimeKey);
            _restTime = time;
        }
        else
        {
            // -1 marks that no time was ever saved.
            _restTime = -1;
        }
    }

    public void Savetime(int time)
    {
        _restTime = time;

        PlayerPrefs.SetInt(_restTimeKey, _restTime);
        PlayerPrefs.Save();

        // Listeners get the stored value times 60, e.g. a saved 5 is broadcast as 300.
        BroadcastManager.Broadcast<int>((ushort)BroadcastCmd.RestTimeSaved, _restTime * 60);
    }

    /// <summary>
    /// 返回时间 单位 分钟  @_restTime
    /// </summary>
    public int RestTime
    {
        get { return _restTime; }
    }

    public void DelTime()
    {
        PlayerPrefs.DeleteKey(_restTimeKey);
    }
    #endregion

    #region 用户糖果数
    private void InitCoinCount()
    {
        if (PlayerPrefs.HasKey(_coinCountKey))
        {
            int count = PlayerPrefs.GetInt(_coinCountKey);
            _coinCount = count;
        }
        else
        {
            // A first run starts with 10 coins.
            _coinCount = 10;
        }
    }

    public void SaveCount(int count)
    {
        _coinCount = count;

        PlayerPrefs.SetInt(_coinCountKey, _coinCount);
        PlayerPrefs.Save();
    }

    public int CoinCount
    {
        get { return _coinCount; }
    }

    public void DelCoinCount()
    {
        PlayerPrefs.DeleteKey(_coinCountKey);
    }
    #endregion

    #region 彩虹糖功能是否解锁
    private void InitToolLock()
    {
        if (PlayerPrefs.HasKey(_toolLockKey))
        {
            int i = PlayerPrefs.GetInt(_toolLockKey);
            // A stored 1 means unlocked, so ToolLock is false; any other stored value or no key
            // keeps it locked.
            if (i == 1)
            {
                _toolLock = false;
            }
            else
            {
                _toolLock = true;
            }
        }
        else
        {
            _toolLock = true;
        }
    }

    public void UnlockTool()
    {
        _toolLock = false;
        PlayerPrefs.SetInt(_toolLockKey, 1);
        PlayerPrefs.Save();
    }

    public bool ToolLock
    {
        get { return _toolLock; }
    }


    public void DelToolLock()
    {
        PlayerPrefs.DeleteKey(_toolLockKey);
    }
    #endregion

    #region 解锁标签
    private void InitTagLock()
    {
        _tagLock = new List<bool>();
        if (PlayerPrefs.HasKey(_tagLockKey))
        {
            string tagLock = PlayerPrefs.GetString(_tagLockKey);
            string[] strs = tagLock.Split('/');
            // Reads the first tagCount pieces, where "0" loads as locked (true) and any other
            // number as unlocked; fewer pieces or a non-number make this throw.
            for (int i = 0; i < tagCount; i++)
            {
                if (strs[i] != null && int.Parse(strs[i]) == 0)
                {
                    _tagLock.Add(true);
                }
                else
                {
                    _tagLock.Add(false);
                }
            }
        }
        else
        {
            // With nothing saved all tagCount tags start locked.
            for (int i = 0; i < tagCount; i++)
            {
                _tagLock.Add(true);
            }
        }
    }

    public void UnlockTag(int index)
    {
        // index must be below tagCount; all flags are rewritten, e.g. unlocking index 2 from a
        // fresh start saves "0/0/1/0/0/0/0/0/".
        _tagLock[index] = false;

        string tagLock = string.Empty;
        for (int i = 0; i < tagCount; i++)
        {
            if (_tagLock[i])
            {
                tagLock += "0/";
            }
            else
            {
                tagLock += "1/";
            }
        }

        PlayerPrefs.SetString(_tagLockKey, tagLock);
        PlayerPrefs.Save();
    }

    public List<bool> TagLock
    {
        get { return _tagLock; }
    }

    public bool TagIsLock(int index)
    {
        return _tagLock[index];
    }

    public void DelTagLock()
    {
        PlayerPrefs.DeleteKey(_tagLockKey);
    }
    #endregion

    #region 引导开关模块
    private void InitGuide()
    {
        _guide = new List<bool>();
        if (PlayerPrefs.HasKey(_guideKey))
        {
            string guideStr = PlayerPrefs.GetString(_guideKey);
            string[] strs = guideStr.Split('/');
            for (int i = 0; i < guideCount; i++)
            {
                // Guide flags use the opposite mapping from tags: "0" loads as false and any other
                // number as true, the value BeGuide sets.
                if (strs[i] != null && int.Parse(strs[i]) == 0)
                {
                    _guide.Add(false);
                }
                else
                {
                    _guide.Add(true);
                }
            }
        }
        else
        {
            // With nothing saved every guide flag starts false.
            for (int i = 0; i < guideCount; i++)
            {
                _guide.Add(false);
            }
        }
    }

    public void BeGuide(int index)
    {
        // Marks one guide and rewrites all of them, e.g. BeGuide(1) from a fresh start saves
        // "0/1/0/".
        _guide[index] = true;

        string guideStr = string.Empty;
        for (int i = 0; i < guideCount; i++)
        {
            if (_guide[i])
            {
                guideStr += "1/";
            }
            else
            {
                guideStr += "0/";
            }
        }

        PlayerPrefs.SetString(_guideKey, guideStr);
        PlayerPrefs.Save();
    }

    public bool Guide(int index)
    {
        return _guide[index];
    }

    public void DelGuide()
    {
        PlayerPrefs.DeleteKey(_guideKey);
    }
    #endregion

    #region 相机引导开关模块
    private void InitCamera()
    {
        _camera = new List<int>();
        if (PlayerPrefs.HasKey(_cameraKey))
        {
            string cameraStr = PlayerPrefs.GetString(_cameraKey);
            string[] strs = cameraStr.Split('/');
            for (int i = 0; i < camCount; i++)
            {
                // Each saved piece is a count parsed as an int; a non-number throws.
                if (strs[i] != null)
                {
                    _camera.Add(int.Parse(strs[i]));
                }
            }

        }
        else
        {
            for (int i = 0; i < camCount; i++)
            {
                // With nothing saved both counts start at zero.
                _camera.Add(0);
            }
        }
    }

    public void CameraTimesAdd(int index)
    {
        // Adds one to the count at index, then rewrites both counts without a trailing '/', e.g.
        // [1, 0] becomes [2, 0] and saves as "2/0".
        _camera[index]++;

        string cameraStr = string.Empty;
        for (int i = 0; i < camCount; i++)
        {
            if (i == camCount - 1)
            {
                cameraStr += _camera[i];
            }
            else
            {
                cameraStr += _camera[i] + "/";
            }
        }

        PlayerPrefs.SetString(_cameraKey, cameraStr);
        PlayerPrefs.Save();
    }

    public int Camera(int index)
    {
        return _camera[index];
    }

    public void DelCamera()
    {
        PlayerPrefs.DeleteKey(_cameraKey);
    }
    #endregion

    #region 新年引导开关模块
    private void InitPart2Guide()
    {
        if (PlayerPrefs.HasKey(_part2GuideKey))
        {
            int i = PlayerPrefs.GetInt(_part2GuideKey);
            // A stored 1, written by Part2BeGuided, makes Part2Guide false; any other value or no
            // key leaves it true.
            if (i == 1)
            {
                _part2Guide = false;
            }
            else
            {
                _part2Guide = true;
            }
        }
        else
        {
            _part2Guide = true;
        }
    }

    public void Part2BeGuided()
    {
        _part2Guide = false;

        PlayerPrefs.SetInt(_part2GuideKey, 1);
        PlayerPrefs.Save();
    }

    public bool Part2Guide
    {
        get { return _part2Guide; }
    }

    public void DelPart2Guide()
    {
        PlayerPrefs.DeleteKey(_part2GuideKey);
    }
    #endregion

    #region 领取贴图版本

    private void InitPicVersion()
    {
        if (PlayerPrefs.HasKey(_picVersionKey))
        {
            int version = PlayerPrefs.GetInt(_picVersionKey);
            _picVersion = version;
        }
        else
        {
            // With nothing saved the version starts at 0.
            _picVersion = 0;
        }
    }

    public void SavePicVersion(int version)
    {
        _picVersion = version;

        PlayerPrefs.SetInt(_picVersionKey, _picVersion);
        PlayerPrefs.Save();
    }

    public int PicVersion
    {
        get { return _picVersion; }
    }

    public void DelPicVersion()
    {
        PlayerPrefs.DeleteKey(_picVersionKey);
    }
    #endregion

    #region 更多页面热门应用提示计数
    private void InitMoreCount()
    {
        if (PlayerPrefs.HasKey(_moreCountKey))
        {
            _moreCount = PlayerPrefs.GetInt(_moreCountKey);
        }
        else
        {
            _moreCount = 0;
        }
    }

    public void MoreCountAdd()
    {
        // Each call adds one and writes the new count at once.
        _moreCount++;

        PlayerPrefs.SetInt(_moreCountKey, _moreCount);
        PlayerPrefs.Save();
    }

    public int MoreCount()
    {
        return _moreCount;
    }

    public void DelMoreCount()
    {
        PlayerPrefs.DeleteKey(_moreCountKey);
    }
    #endregion
}
