using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 翻页列表
/// Sits on a horizontal ScrollRect whose content holds one page per child, each itemWidth wide.
/// Page i is in view when the content is at x = -i * itemWidth. When a drag ends, the list snaps
/// to the page nearest the content's position; if the content did not leave the current page, it
/// snaps to the page the pointer was released over.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Header("翻页时间")]
    public float pageTime = 0.2f;

    /// <summary>
    /// The page pageToAutoIndex moves to.
    /// </summary>
    public int AutoIndex;

    /// <summary>
    /// Called with the new page index when a drag ends on another page.
    /// </summary>
    public Action<int> OnPageChanged;

    private ScrollRect scrollRect;
    private float itemWidth;
    private int curIndex;

    private RectTransform content
    {
        get
        {
            if (scrollRect == null) scrollRect = GetComponent<ScrollRect>();
            return scrollRect == null ? null : scrollRect.content;
        }
    }

    private int pageCount
    {
        get { return content == null ? 0 : content.childCount; }
    }

    public void SetUp(float itemWidth)
    {
        this.itemWidth = itemWidth;
    }

    /// <summary>
    /// Jumps to AutoIndex at once (clamped to the pages there are) without calling OnPageChanged.
    /// </summary>
    public void pageToAutoIndex()
    {
        curIndex = ClampIndex(AutoIndex);
        if (content == null) return;
        content.DOKill();
        content.anchoredPosition = new Vector2(-curIndex * itemWidth, content.anchoredPosition.y);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (content != null) content.DOKill();
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (content == null || itemWidth <= 0) return;
        int index = ClampIndex((int)Math.Round(-content.anchoredPosition.x / itemWidth));
        if (index == curIndex)
        {
            int pointedIndex = GetPointedIndex(eventData.pointerCurrentRaycast.gameObject);
            if (pointedIndex >= 0) index = pointedIndex;
        }
        PageTo(index);
    }

    private void PageTo(int index)
    {
        content.DOKill();
        content.DOAnchorPos(new Vector2(-index * itemWidth, content.anchoredPosition.y), pageTime).SetUpdate(true);
        if (index != curIndex)
        {
            curIndex = index;
            if (OnPageChanged != null) OnPageChanged(index);
        }
    }

    /// <summary>
    /// The index of the page that holds the object, or -1 when it is not inside a page.
    /// </summary>
    private int GetPointedIndex(GameObject pointed)
    {
        if (pointed == null) return -1;
        Transform page = pointed.transform;
        while (page != null && page.parent != content)
        {
            page = page.parent;
        }
        if (page == null) return -1;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i) == page) return i;
        }
        return -1;
    }

    private int ClampIndex(int index)
    {
        if (pageCount == 0) return 0;
        return Math.Max(0, Math.Min(index, pageCount - 1));
    }
}
