/*
 * Snaps a vertical ScrollRect to one of three stops (top, middle or bottom) after each mouse drag.
 * Update records the position on press and lets OnEndDrag pick a stop on release. While the button
 * is up, it eases the view toward that stop every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ScrollAboutUs : MonoBehaviour
{
    public Scrollbar ScrollBar;

    ScrollRect _scrollRect;
    bool _isDrag = false;
    /// <summary>
    /// Stop positions as normalized values, where 1 is the top of the content and 0 the bottom.
    /// </summary>
    List<float> _pageArr = new List<float>() {1f,0.5f,0f};
    float _targetPos = 1f;
    float _prPosY = 0;

    void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    void OnEndDrag()
    {
        float currposY = _scrollRect.verticalNormalizedPosition;
        if (_prPosY != currposY)
        {
            int pageIndex = 0;

            // A fall that stays above 0.5 goes to the middle, a fall below 0.5 goes to the bottom,
            // and a rise that stays below 0.5 goes to the middle; every other move picks the top.
            // Example: press at 0.9, release at 0.7 gives index 1 and target 0.5.
            if (_prPosY > currposY && currposY > 0.5f)
            {
                pageIndex = 1;
            }
            else if (_prPosY > currposY && currposY < 0.5f)
            {
                pageIndex = 2;
            }
            else if (_prPosY < currposY && currposY < 0.5f)
            {
                pageIndex = 1;
            }
            _targetPos = _pageArr[pageIndex];
        }

        _isDrag = false;
    }

    void Update()
    {
        if (_isDrag && Input.GetMouseButtonUp(0))
        {
            OnEndDrag();
        }
        if (!_isDrag && !Input.GetMouseButton(0))
        {
            float posY = _scrollRect.verticalNormalizedPosition;
            // Each frame covers 10% of the remaining gap, so 0.7 heading to 0.5 becomes 0.68, then
            // 0.662.
            posY = Mathf.Lerp(posY, _targetPos, 0.1f);
            _scrollRect.verticalNormalizedPosition = posY;
        }
        if (Input.GetMouseButtonDown(0))
        {
            _prPosY = _scrollRect.verticalNormalizedPosition;
            _isDrag = true;
        }
    }
}
