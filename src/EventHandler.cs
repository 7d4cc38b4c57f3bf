/*
 * Two pointer components. LongTapButton records in pressed that a pointer went down on it and
 * leaves pointer up and exit as empty hooks for subclasses. NestedScrollRect is a ScrollRect that
 * decides from the first movement of each drag whether the drag belongs to itself or to an
 * enclosing handler. routeToParent carries that choice through OnDrag to OnEndDrag, which clears
 * it. Parent handlers are reached through FindInterface.DoParentEventSystemHandler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LongTapButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    // プロパティ
    public bool pressed { get; protected set; }

    //--------------------------------------------------------------------------
    //!	起動直後の初期化処理
    //--------------------------------------------------------------------------
    void Start()
    {
        // Only Start sets pressed to false here; subclasses can clear it in their overrides
        // through the protected setter.
        pressed = false;
    }

    //--------------------------------------------------------------------------
    //!	ポインターダウン
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public virtual void OnPointerDown( PointerEventData eventData )
    {
        pressed = true;
    }

    //--------------------------------------------------------------------------
    //!	ポインターアップ
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public virtual void OnPointerUp( PointerEventData eventData )
    {
    }

    //--------------------------------------------------------------------------
    //!	オブジェクト外に外れた
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public virtual void OnPointerExit( PointerEventData eventData )
    {
    }
}

public class NestedScrollRect : ScrollRect
{
    /// <summary>
    /// Set at begin drag and held until end drag, so every event of one gesture goes to the same
    /// receiver.
    /// </summary>
    private bool routeToParent;

    //--------------------------------------------------------------------------
    //!	ポインターダウンの直後の、ドラッグ操作開始前
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // 親要素にイベントをパスする
        FindInterface.DoParentEventSystemHandler<IInitializePotentialDragHandler>(transform, (IInitializePotentialDragHandler parent) => {
            parent.OnInitializePotentialDrag(eventData);
        });

        // Both the parents and this scroll rect are initialised, because which one takes the drag
        // is only decided later in OnBeginDrag.
        base.OnInitializePotentialDrag(eventData);
    }

    //--------------------------------------------------------------------------
    //!	ドラッグ操作中
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public override void OnDrag( PointerEventData eventData )
    {
        if( routeToParent == true )
        {
            // 親要素にイベントをパスする
            FindInterface.DoParentEventSystemHandler<IDragHandler>(transform, (IDragHandler parent) => {
                parent.OnDrag(eventData);
            });
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    //--------------------------------------------------------------------------
    //!	ドラッグ操作開始時
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public override void OnBeginDrag( PointerEventData eventData )
    {
        // Routes to the parent when the gesture moves mainly along an axis this rect cannot
        // scroll. Example: with horizontal off, a first delta of (6, 2) gives 6 > 2, so the drag
        // is routed. A delta of (3, 3) fails both strict comparisons and stays local.
        if ((horizontal == false) && (Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y)))
        {
            routeToParent = true;
        }
        else if ((vertical == false) && (Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y)))
        {
            routeToParent = true;
        }
        else
        {
            routeToParent = false;
        }

        // Once a drag is routed, this rect's own base handlers are skipped for the whole gesture,
        // so its content does not move.
        if( routeToParent == true )
        {
            // 親要素にイベントをパスする
            FindInterface.DoParentEventSystemHandler<IBeginDragHandler>(transform, (IBeginDragHandler parent) =>
            {
                parent.OnBeginDrag(eventData);
            });
        }
        else
        {
            base.OnBeginDrag(eventData);
        }
    }

    //--------------------------------------------------------------------------
    //!	ドラッグ操作終了時
    //!	@param	eventData	ポインターイベントデータ
    //--------------------------------------------------------------------------
    public override void OnEndDrag( PointerEventData eventData )
    {
        if( routeToParent == true )
        {
            // 親要素にイベントをパスする
            FindInterface.DoParentEventSystemHandler<IEndDragHandler>(transform, (IEndDragHandler parent) =>
            {
                parent.OnEndDrag(eventData);
            });
        }
        else
        {
            base.OnEndDrag(eventData);
        }

        // Reset after the end drag is dispatched, so the next gesture is decided afresh.
        routeToParent = false;
    }
}
