/*
 * Turns vertical overscroll on a ScrollRect into pull-to-refresh and pull-to-load-more gestures.
 * While dragging, OnDrag updates the top or bottom tip and records a pending DragEventType once
 * the normalized position passes 1.1 or -0.1. OnEndDrag then fires the matching callback given to
 * Init and clears the pending type. After AddToTheEnd(true), the bottom branch is skipped, so no
 * more load requests are made.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDiscoveryScrollEvent : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public enum DragEventType
    {
        NULL,
        REFEVENT,
        ADDEVENT,
    }

    [SerializeField]
    private Text topTip;
    [SerializeField]
    private Text bottomTip;

    private ScrollRect scrollRect;

    private Callback _refreshEvent;
    private Callback _addNewEvent;

    private bool _addToTheEnd;

    private DragEventType _eventType;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        if (scrollRect == null)
        {
            // Without a ScrollRect the component destroys itself, so the drag handlers never use a
            // null scrollRect.
            GameObject.Destroy(this);
        }
    }

    public void Init(Callback refEvent, Callback addEvent)
    {
        _refreshEvent = refEvent;
        _addNewEvent = addEvent;
    }

    public void AddToTheEnd(bool value)
    {
        _addToTheEnd = value;
        bottomTip.text = "我是有底线的";
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Values above 1 or below 0 occur only while the content is dragged past its bounds; a
        // value of exactly 0 goes to the bottom branch.
        if(scrollRect.verticalNormalizedPosition > 0)
        {
            if (scrollRect.verticalNormalizedPosition > 1.1)
            {
                topTip.text = "释放刷新";
                if (_refreshEvent != null)
                {
                    _eventType = DragEventType.REFEVENT;
                }
            }
            else
            {
                topTip.text = "下拉刷新";
                _eventType = DragEventType.NULL;
            }
        }
        else if (!_addToTheEnd)
        {
            if (scrollRect.verticalNormalizedPosition < -0.1)
            {
                bottomTip.text = "释放加载更多";
                if (_addNewEvent != null)
                {
                    _eventType = DragEventType.ADDEVENT;
                }
            }
            else
            {
                bottomTip.text = "加载更多";
                _eventType = DragEventType.NULL;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_eventType == DragEventType.REFEVENT)
        {
            if (_refreshEvent != null)
            {
                _refreshEvent();
            } 
        }else if (_eventType == DragEventType.ADDEVENT)
        {
            if (_addNewEvent != null)
            {
                _addNewEvent();
            }
        }

        // Cleared after every drag, so a release that did not cross a threshold during that drag
        // fires nothing.
        _eventType = DragEventType.NULL;
    }
}
