/*
 * Makes a horizontal ScrollRect snap page by page. Start collects the content's children and
 * spaces pages evenly over the 0 to 1 normalized range. curPos holds the target position. A drag
 * end moves it by at most one page, and SetPageIndex jumps it to a given page. Update eases the
 * scroll toward curPos whenever no drag is active.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainPageView : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler
{
    [SerializeField]
    public float m_SlideSpeed = 15f;

    public Transform m_Content;

    private bool m_IsDrag;

    private ScrollRect m_ScrollRect;

    private Transform[] m_Items;

    private Vector2 contentSize;

    private float curPos;

    private float offsetPos;

    /// <summary>
    /// For example, with 5 pages each page is 0.25 apart, so curPos 0.5 gives index 2. The cast
    /// truncates toward zero.
    /// </summary>
    public int CurPageIndex
    {
        get
        {
            return (int)(curPos / offsetPos);
        }
        set
        {
            curPos = value * offsetPos;
        }
    }

    private void Start()
    {
        if (m_Content == null)
        {
            m_Content = base.transform.Find("Viewport/Content");
        }
        m_ScrollRect = GetComponent<ScrollRect>();
        contentSize = UITools.GetContentSizeFitterPreferredSize(m_Content.GetComponent<RectTransform>(), m_Content.GetComponent<ContentSizeFitter>());
        m_Items = new Transform[m_Content.childCount];
        for (int i = 0; i < m_Content.childCount; i++)
        {
            m_Items[i] = m_Content.GetChild(i);
        }
        // The first page sits at 0 and the last at 1, so the gap between pages is 1/(count-1).
        offsetPos = 1f / (m_Items.Length - 1);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_IsDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    private void Update()
    {
        if (!m_IsDrag)
        {
            if (m_ScrollRect == null)
            {
                return;
            }
            if (m_ScrollRect.horizontalNormalizedPosition == curPos)
            {
                return;
            }
            // The lerp factor is scaled by frame time, so the slide is roughly frame-rate
            // independent. It only settles when the position equals curPos exactly.
            m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(m_ScrollRect.horizontalNormalizedPosition, curPos, Time.deltaTime * m_SlideSpeed);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_IsDrag = false;
        _ = curPos;
        // A drag must move more than a quarter of a page (0.0625 with 5 pages) to count. However
        // far it goes, it only moves the target one page toward the drag direction, clamped to
        // 0..1.
        if (Mathf.Abs(m_ScrollRect.horizontalNormalizedPosition - curPos) > offsetPos / 4f)
        {
            if (m_ScrollRect.horizontalNormalizedPosition > curPos)
            {
                curPos += offsetPos;
            }
            else
            {
                curPos -= offsetPos;
            }
            if (curPos > 1f)
            {
                curPos = 1f;
            }
            if (curPos < 0f)
            {
                curPos = 0f;
            }
        }
    }

    /// <summary>
    /// i is 1-based, so i = 3 targets page index 2 (0.5 with 5 pages). Targets at or beyond either
    /// end are clamped. The callback runs only when the page actually changes.
    /// </summary>
    public void SetPageIndex(int i, Action action = null)
    {
        int pageIndex = i - 1;
        if (pageIndex != CurPageIndex)
        {
            if (pageIndex * offsetPos >= 1f)
            {
                curPos = 1f;
            }
            else if (pageIndex * offsetPos <= 0f)
            {
                curPos = 0f;
            }
            else
            {
                curPos = pageIndex * offsetPos;
            }
            action?.Invoke();
        }
    }
}
