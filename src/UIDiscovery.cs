/*
 * Builds the discovery screen from ProxyNetData: one ad cell, fixed news and hot cells, and a
 * paged grid that grows as the user pulls past the bottom. A pull past the top calls
 * ScrollViewRefresh, which subscribes a listener and requests page "1". A pull past the bottom
 * calls ScrollViewAddNew to request the next page. Replies arrive on one broadcast event carrying
 * the page key, and each handler returns early on keys it did not ask for. Grid cells are pooled:
 * RefreshTable moves live cells into _loadedCells and dequeues them again, cloning the template
 * only when the pool runs short.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIDiscovery : UIBase
{
    private const ushort NOTIFY_REFRESH_DISCOVERY = (ushort)EBROADCASTEVENT_UI.Discovery_TablePage;

    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Transform RotationObj;

    /// <summary>
    /// Base content height that RefreshTable resets to before adding ScrollItemY for each row.
    /// </summary>
    private float ScrollRectY = 1420;
    private float ScrollItemY = 280;

    [SerializeField]
    private UIDiscoveryScrollEvent scrollEvent;
    [SerializeField]
    private UIDiscoveryTableCell adItem;
    [SerializeField]
    private UIDiscoveryTableCell[] newsItems;
    [SerializeField]
    private UIDiscoveryTableCell[] hotItems;

    [SerializeField]
    private GridLayoutGroup gridRoot;
    [SerializeField]
    private UIDiscoveryTableCell tableCellTemplate;

    // ui页数
    private int _currentTablePage = 1;

    // 添加事件权限
    private bool _addNewAble = true;

    private ScrollRect ScrollRect;
    /// <summary>
    /// Cells currently shown in the grid; _loadedCells holds inactive pooled cells parented under
    /// this transform.
    /// </summary>
    private System.Collections.Generic.List<UIDiscoveryTableCell> _tableCells;
    private System.Collections.Generic.Queue<UIDiscoveryTableCell> _loadedCells;

    public override void OnCreate()
    {
        base.OnCreate();
        scrollEvent.Init(ScrollViewRefresh, ScrollViewAddNew);
        ScrollRect = scrollEvent.GetComponent<ScrollRect>();

        _tableCells = new System.Collections.Generic.List<UIDiscoveryTableCell>();
        _loadedCells = new System.Collections.Generic.Queue<UIDiscoveryTableCell>();

        backBtn.onClick.AddListener(OnBackBtnClicked);
    }

    public override void OnVisible()
    {
        base.OnVisible();

        // Resets the rotation to identity; the two-argument Vector3 gets z = 0.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0));
        
        Refresh();

        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();
        AudioManager.Instance.PlayMusic();
    }

    public override void OnBackPressed()
    {
        UIManager.Instance.CloseUI(this);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void OnBackBtnClicked()
    {
        UIManager.Instance.CloseUI(EUITYPE.Discovery);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void Refresh()
    {
        _addNewAble = true;

        // Requires DiscoveryAd to have an entry, and DiscoveryNew and DiscoveryHot to have at
        // least as many entries as the serialized cell arrays, or the indexing fails.
        adItem.Init(ProxyNetData.Instance.DiscoveryAd[0], OnCellClick);
        for (int i = 0; i < newsItems.Length; i++)
        {
            newsItems[i].Init(ProxyNetData.Instance.DiscoveryNew[i], OnCellClick);
        }

        for (int i = 0; i < hotItems.Length; i++)
        {
            hotItems[i].Init(ProxyNetData.Instance.DiscoveryHot[i], OnCellClick);
        }

        RefreshTable();
    }

    private void RefreshTable()
    {
        // 页面整理
        ScrollRect.content.sizeDelta = new Vector3(0, ScrollRectY);

        // The index never advances, because RemoveAt shifts the next cell into slot 0, so the loop
        // drains the whole list into the pool.
        for (int i = 0; i < _tableCells.Count;)
        {
            _tableCells[i].gameObject.SetActive(false);
            _tableCells[i].transform.SetParent(transform);
            _loadedCells.Enqueue(_tableCells[i]);
            _tableCells.RemoveAt(i);
        }
        // Page "1" must already be in DiscoveryValue, because the indexer is used without a key
        // check.
        var infos = ProxyNetData.Instance.DiscoveryValue["1"];
        _currentTablePage = 1;
        // Tops up the pool so that the Dequeue calls below cannot run out.
        CloneTableCell(infos.Count);

        for (int i = 0; i < infos.Count; i++)
        {
            var cell = _loadedCells.Dequeue();
            cell.Init(infos[i], OnCellClick);
            // The name comes from the grid's child count before reparenting, so names run 0, 1, 2
            // across appended pages, since pooled cells sit under this transform instead.
            cell.name = gridRoot.transform.childCount.ToString();
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(gridRoot.transform);
            cell.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _tableCells.Add(cell);
        }
        // Adds one ScrollItemY per row to the current content height; if that height reads back as
        // the 1420 just set, 5 rows give 1420 + 5 × 280 = 2820.
        float height = ScrollRect.content.rect.height + infos.Count * ScrollItemY;
        ScrollRect.content.sizeDelta = new Vector3(0, height);
    }

    private void AddTableCells(System.Collections.Generic.List<DiscoveryInfo> info)
    {
        CloneTableCell(info.Count);

        for (int i = 0; i < info.Count; i++)
        {
            var cell = _loadedCells.Dequeue();
            cell.Init(info[i], OnCellClick);
            cell.name = gridRoot.transform.childCount.ToString();
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(gridRoot.transform);
            cell.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _tableCells.Add(cell);
        }
        float height = ScrollRect.content.rect.height + info.Count * ScrollItemY;
        ScrollRect.content.sizeDelta = new Vector3(0, height);
    }

    private void CloneTableCell(int infoCount)
    {
        // Only the shortfall is instantiated: with 3 pooled cells and 10 infos, 7 clones are made.
        if (infoCount > _loadedCells.Count)
        {
            int count = infoCount - _loadedCells.Count;
            for (int i = 0; i < count; i++)
            {
                var item = GameObject.Instantiate(tableCellTemplate, transform);
                item.gameObject.SetActive(false);
                _loadedCells.Enqueue(item);
            }
        }
    }

    #region 事件构造
    private void ScrollViewRefresh()
    {
        // OnRequestRefreshData removes this listener once page "1" arrives.
        BroadcastManager.AddListener<string>(NOTIFY_REFRESH_DISCOVERY, OnRequestRefreshData);

        string key = "1";
        ProxyNetData.Instance.InitDiscover(key);
    }

    /// <summary>
    /// 滑动列表 添加新元素
    /// </summary>
    private void ScrollViewAddNew()
    {
        // 根据数据更改
        Debug.Log("添加列表 >>>>>>>>>>>>>>");

        if (_addNewAble)
        {
            // OnRequestPageData removes this listener on the first reply it receives.
            BroadcastManager.AddListener<string>(NOTIFY_REFRESH_DISCOVERY, OnRequestPageData);

            // Example: after page 2 has been appended, key "3" is requested.
            string key = (_currentTablePage + 1).ToString();
            ProxyNetData.Instance.InitDiscover(key);
        }
    }
    #endregion

    #region 广播处理
    /// <summary>
    /// 加载页面
    /// </summary>
    /// <param name="pageKey"></param>
    private void OnRequestPageData(string pageKey)
    {
        // The listener is removed before the key check, so a reply with a different key also ends
        // this wait.
        BroadcastManager.RemoveListener<string>(NOTIFY_REFRESH_DISCOVERY, OnRequestPageData);
        // 只接收请求的下一页；刷新的第一页或刷新前请求的页不追加
        if (pageKey != (_currentTablePage + 1).ToString())
            return;

        // A missing key means there are no further pages: appending is disabled and AddToTheEnd
        // stops the scroll view from handling bottom pulls.
        if (ProxyNetData.Instance.DiscoveryValue.ContainsKey(pageKey))
        {
            _currentTablePage = int.Parse(pageKey);
            // refreash ui
            var infos = ProxyNetData.Instance.DiscoveryValue[pageKey];
            AddTableCells(infos);
        }
        else
        {
            _addNewAble = false;
            scrollEvent.AddToTheEnd(true);
            // the end
        }
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="pageKey"></param>
    private void OnRequestRefreshData(string pageKey)
    {
        // 翻页的回复不是刷新的回复，继续等第一页
        if (pageKey != "1")
            return;
        BroadcastManager.RemoveListener<string>(NOTIFY_REFRESH_DISCOVERY, OnRequestRefreshData);

        // Rebuilds the fixed cells and the table from page 1 and re-enables appending.
        Refresh();
    }
    #endregion
    
    private void OnCellClick(string url, string title)
    {
        // Only URLs containing "http" open the web view; others are ignored.
        if (url != null && url.Contains("http"))
        {
            DeviceEventHandle.Instance.CallFunction("ShowWebView", url, title);
        }
    }
}
