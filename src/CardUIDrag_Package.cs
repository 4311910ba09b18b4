/*
 * Lets the player drag a UI card, keeping the card under the same grab point on the pointer. When
 * the drag ends, it tells subscribers what the pointer was over.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardUIDrag_Package : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    private RectTransform rt;

    private Vector3 pos;

    private Vector2 dragOffset;

    public event EventHandler OnEndDragEvent;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        pos = rt.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The card grows to 1.2 times its size while dragged; this code never sets it back.
        base.transform.localScale = Vector3.one * 1.2f;
        // The offset stores where on the card it was grabbed, so the card does not jump to centre
        // on the pointer.
        dragOffset = (Vector2)base.transform.position - eventData.position;
        base.transform.position = eventData.position + dragOffset;
        // Turning off raycasts lets pointerEnter at release report the UI under the card rather
        // than the card itself; OnEndDrag turns them back on.
        base.transform.GetComponent<Image>().raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        base.transform.position = eventData.position + dragOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject gameObject = eventData.pointerEnter;
        // pointerEnter is null when released over no UI; handlers then get a null sender.
        Debug.Log(gameObject != null ? gameObject.name : "null");
        base.transform.GetComponent<Image>().raycastTarget = true;
        this.OnEndDragEvent?.Invoke(gameObject, EventArgs.Empty);
    }
}
