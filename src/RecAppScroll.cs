/*
 * Shows recommended-app banners: Open stores the click callback, copies ad and app entries from
 * ProxyNetData, fills the fixed ad slots and a list of pooled app cells, then enables click
 * handling. App cells are recycled through a queue: Refresh returns the previous cells to the
 * pool, CloneTableCell creates only the missing ones from AppTemplate, and each cell is moved
 * under AppContent. Clicks go through OnRecommendClick, which forwards them only while the list is
 * open.
 */
using UnityFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 추천앱 스크롤 뷰
/// </summary>
public class RecAppScroll : MonoBehaviour
{
	[SerializeField] SongRecommendUI AdTemplate;
	[SerializeField] SongRecommendUI AppTemplate;

	[SerializeField] Transform Archor;
	[SerializeField] RectTransform ScrollContent;
	[SerializeField] RectTransform AppContent;
	public GameObject Ads;

	ParentCenter[] ParentCenterAd;
	ParentCenter[] ParentCenterValue;

	List<int> _adIndex;
	bool _handleAble = false;

	Callback<string, string> _onRecommendClick;

	GameObject _copyline;

	/// <summary>
	/// 추천앱 앱 배너
	/// 광고배너는 고정, 일반 배너는 스크롤로 체움
	/// </summary>
	[SerializeField] List<SongRecommendUI> ParentCenterAdObj;
	List<SongRecommendUI> ParentCenterAPPObj;

	/// <summary>
	/// loop list
	/// </summary>
	Queue<SongRecommendUI> _loadedCells;

	/// <summary>
	/// Open recommend list
	/// </summary>
	public void Open(Callback<string, string> onClick)
	{
		_onRecommendClick = onClick;

		Init();

		Refresh();

		// Set only after Init and Refresh, so clicks are forwarded once the list is built; Close
		// clears it again.
		_handleAble = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// close recommend list
	/// </summary>
	public void Close()
	{
		_handleAble = false;
		_onRecommendClick = null;
		gameObject.SetActive(false);
	}
	
	void Init()
	{
		if (ProxyNetData.Instance.ParentCenterAd != null)
		{
			List<ParentCenter> ads = new List<ParentCenter>();
			ads.AddRange(ProxyNetData.Instance.ParentCenterAd);
			ParentCenterAd = ads.ToArray();
		}
		else
		{
			// With no ad data on a first open, Refresh later returns early, since it needs both
			// arrays.
			Ads.SetActive(false);
		}

		if (ProxyNetData.Instance.ParentCenterValue != null)
		{
			List<ParentCenter> values = new List<ParentCenter>();
			values.AddRange(ProxyNetData.Instance.ParentCenterValue);
			ParentCenterValue = values.ToArray();
		}


		if (_loadedCells == null)
		{
			_loadedCells = new Queue<SongRecommendUI>();
		}

		if (ParentCenterAPPObj == null)
		{
			ParentCenterAPPObj = new List<SongRecommendUI>();
		}


		// Resets the content height to 450 before Refresh adds rows, so repeated opens don't keep
		// growing it.
		ScrollContent.sizeDelta = new Vector2(0, 450);
	}

	void Refresh()
	{
		// If either array is missing, cells from an earlier open are left as they are.
		if (ParentCenterAd == null || ParentCenterValue == null)
		{
			return;
		}

		for (int i = 0; i < ParentCenterAd.Length; i++)
		{
			// ParentCenterAdObj must hold at least one slot per ad entry.
			ParentCenterAdObj[i].Init(ParentCenterAd[i], OnRecommendClick);
		}

		// i never advances; RemoveAt(0) shrinks the list until it is empty, hiding each cell and
		// returning it to the pool under this object.
		for (int i = 0; i < ParentCenterAPPObj.Count;)
		{
			ParentCenterAPPObj[i].gameObject.SetActive(false);
			ParentCenterAPPObj[i].transform.SetParent(transform);
			_loadedCells.Enqueue(ParentCenterAPPObj[i]);
			ParentCenterAPPObj.RemoveAt(i);
		}

		// Makes sure the pool holds a cell for every entry before the dequeues below.
		CloneTableCell(ParentCenterValue.Length);

		int line = 0;
		for (int i = 0; i < ParentCenterValue.Length; i++)
		{
			SongRecommendUI cell = _loadedCells.Dequeue();
			cell.Init(ParentCenterValue[i], OnRecommendClick);
			cell.gameObject.SetActive(true);
			cell.transform.SetParent(AppContent);
			cell.transform.localScale = Vector3.one;
			ParentCenterAPPObj.Add(cell);


			// A new row starts every fifth cell, so 7 entries count rows at i=0 and i=5, giving 2.
			if (i % 5 == 0)
			{
				line++;
			}
		}
		// Each row adds 255 to the current height: 2 rows on 450 give 960.
		float sz = ScrollContent.rect.height + (line * 255);
		ScrollContent.sizeDelta = new Vector2(0, sz);
	}
	
	void AddTableCells(ParentCenter[] info)
	{
		
		int line = 0;
		CloneTableCell(info.Length);
		for (int i = 0; i < info.Length; i++)
		{
			SongRecommendUI cell = _loadedCells.Dequeue();
			cell.Init(info[i], OnRecommendClick);
			cell.gameObject.SetActive(true);
			cell.transform.SetParent(AppContent);

			if (i % 5 == 0)
			{
				line++;
			}
		}
		float sz = ScrollContent.rect.height + (line * 255);
		ScrollContent.sizeDelta = new Vector2(0, sz);
	}

	void CloneTableCell(int infoCount)
	{
		if (infoCount > _loadedCells.Count)
		{
			// For example, 12 entries with 8 pooled cells clone 4.
			int cloneCount = infoCount - _loadedCells.Count;
			for (int i = 0; i < cloneCount; i++)
			{
				var cell = GameObject.Instantiate(AppTemplate.gameObject).GetComponent<SongRecommendUI>();
				cell.gameObject.SetActive(false);
				_loadedCells.Enqueue(cell);
			}
		}
	}

	/// <summary>
	/// 클릭 핸들
	/// </summary>
	void OnRecommendClick(string url, string title)
	{
		if (_handleAble && _onRecommendClick != null)
		{
			// Only URLs containing "http" reach the callback; others are ignored.
			if (url != null && url.Contains("http"))
			{
				_onRecommendClick(url, title);
			}
		}
	}

	bool AdIndex(int index)
	{
		if (index == 0 || index == 1)
		{
			return true;
		}
		return false;
	}
}
