/*
 * Handles hover and drag for one hand card in the UI. Hovering enlarges the card and draws it on
 * top; if the pointer stays over the card for more than a second while the card is at its rest
 * position, a large preview is spawned under the same parent, and it is removed on exit, on drag
 * and on release. Dragging moves the card with the pointer. On release, the card either raises
 * OnPlayCard or snaps back to its rest position, depending on how high it was lifted.
 * SetDefaultPos and BackCurPos let the owning Player move that rest position and tween back to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class CardUIEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, 
    IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Gap between the card's world position and the pointer at drag start, added back on every
    /// drag step so the card does not jump under the pointer.
    /// </summary>
    private Vector2 offset;//坐标偏移
    private RectTransform rt;
    /// <summary>
    /// Rest local position: taken in Awake, replaced by SetDefaultPos, and read by the hover check,
    /// the play threshold and the snap back.
    /// </summary>
    private Vector3 pos;
    //拖动范围
    private float minWidth, maxWidth;   //宽度    
    private float minHeight, maxHeight; //高度      
    private float rangeX, rangeY;   //拖拽XY范围       
    public event EventHandler OnPlayCard;
    private float cardScale = 1.35f;
    private bool isDrag;//是否拖拽
    //悬停结束时间
    private float countTime;
    private bool isBeginCountTime;
    private void Update()
    {

        if (isBeginCountTime)
        {
            // Example: hovering from t=5.0 shows the preview on the first frame with Time.time
            // above 6.0, and only if the card has not left its rest position.
            if(countTime != 0 && Time.time - countTime > 1)
            {
                isBeginCountTime = false;
                countTime = 0;
                if (transform.localPosition == pos)
                {
                    ShowBigCard();
                }

            }
        }
        // A lifted first touch counts as a pointer exit, so touch devices also reset the scale and
        // close the preview.
        if (Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnPointerExit(null);
            }
        }
    }
   
    void Awake()
    {
        rt = GetComponent<RectTransform>();
        pos = rt.localPosition;
    }
    void Start()
    {
    }
    public void SetDefaultPos(Vector3 p)
    {
        pos = p;
    }
    //鼠标进入时
    public void OnPointerEnter(PointerEventData eventData)
    {
        countTime = Time.time;
        isBeginCountTime = true;
        transform.localScale = Vector3.one * cardScale;
        transform.SetAsLastSibling();
       
    }
    //鼠标离开时
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isDrag)
        {
            transform.localScale = Vector3.one;
        }
        CloseBigCard();
    }
    private void CloseBigCard()
    {
        countTime = 0;
        isBeginCountTime = false;
        // The preview is found by its child name "cardBig" under the shared parent, and only the
        // first match is destroyed per call.
        if(transform.parent.transform.Find("cardBig") != null)
        {
            Destroy(transform.parent.transform.Find("cardBig").gameObject);
        }
    }
    private void ShowBigCard()
    {
        // The hand index is the text after the first '_' in the object name, e.g. "card_2" reads
        // HandCards[2] of the Me player. Player renames its cards after each play so that name and
        // index stay equal.
        Card card = PlayerManager.Instance.GetPlayer(PlayeType.Me).HandCards[
            int.Parse(gameObject.name.Split('_')[1])];
        Transform t = CardManager.Instance.CreateBigCardObj(card.CID, transform.parent, false, false).transform;
        t.localPosition = new Vector3(transform.localPosition.x,
           transform.localPosition.y, 0);
        t.localScale = Vector3.one * 0.4f;
        t.DOScale(1,0.2f);
        // The preview grows from 0.4 to full size while sliding to x 0, at a height equal to its
        // own rect height above the parent origin.
        t.DOLocalMove(new Vector3(0, t.GetComponent<RectTransform>().rect.height, 0),0.2f);
    }
    //拖拽范围
    private void DragRangeLimit()
    {
        //横坐标限制
        rangeX = Mathf.Clamp(rt.localPosition.x, minWidth, maxWidth);
        rangeY = Mathf.Clamp(rt.localPosition.y, minHeight, maxHeight);
        rt.localPosition = new Vector3(rangeX, rangeY, 0);
    }
    #region 接口

    /// <summary>
    /// 开始拖拽时
    /// </summary>
    /// <param name="eventData">此次事件数据</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        transform.localScale = Vector3.one * cardScale;
        //计算差值
        offset = (Vector2)transform.position - eventData.position;
        transform.position = (Vector3)(eventData.position + offset);
        CloseBigCard();
    }

    //拖拽中时
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = (Vector3)(eventData.position + offset);
    }

    //拖拽结束时
    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        CloseBigCard();
        // Example: with a rect height of 200 and a rest y of 0, releasing at local y 181 plays the
        // card, while 180 snaps it back.
        if (transform.localPosition.y - pos.y > rt.rect.height - 20)
        {
            // The sender is the card's GameObject; the Player handler parses the hand index from
            // its name.
            OnPlayCard?.Invoke(gameObject, EventArgs.Empty);
        }
        else
        {
            transform.localScale = Vector3.one ;
            transform.localPosition = pos;
        }
    }
    #endregion
    /// <summary>
    /// Unlike the snap in OnEndDrag, this return is tweened over 0.2 seconds; Player calls it when
    /// a play is refused.
    /// </summary>
    public void BackCurPos()
    {
        transform.DOScale(1, 0.2f);
        transform.DOLocalMove(pos, 0.2f);
    }

}
