/*
 * A ScrollRect that works with LongPressButton children. It registers itself with them at Start
 * and tracks whether a drag is in progress. It forwards drag positions to the button that reported
 * a drag and runs that button's swipe check when the drag ends. It also republishes begin drag,
 * drag and end drag through its own PointerEvent fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("P31/Utility/LongPress Scroll")]

//--------------------------------------------------------------------------
//!	@class	LongPressScroll
//-------------------------------------------------------------------------/
public class LongPressScroll : ScrollRect
{
    public class PointerEvent : UnityEvent<PointerEventData>
    {
    }

    // シリアライズフィールド
    [SerializeField] protected LongPressButton pressedButton;

    // パブリックメンバ
    public bool isDrag { get; protected set; }

    public PointerEvent onBeginDrag = new PointerEvent();
    public PointerEvent onDrag = new PointerEvent();
    public PointerEvent onEndDrag = new PointerEvent();


    //--------------------------------------------------------------------------
    //!	起動直後の初期化処理
    //--------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        Initialize();
    }

    protected void Initialize()
    {
        // LongPressButton と連携するために LongPressScroll を登録しておく
        LongPressButton[] lpButton = GetComponentsInChildren<LongPressButton>();
        // Only active LongPressButton children present at Start are registered here; the others
        // look up their parent scroll on release.
        foreach( var button in lpButton )
        {
            button.scroll = this;
        }
    }

    //--------------------------------------------------------------------------
    //!	押下停止のチェック
    //!	@param button LongPressButton
    //--------------------------------------------------------------------------
    public bool CheckPressedStill( LongPressButton button )
    {
        // Remembers the button so that OnDrag and OnEndDrag can address it.
        pressedButton = button;
        return isDrag;
    }



    public override void OnBeginDrag( PointerEventData eventData )
    {
        base.OnBeginDrag(eventData);
        isDrag = true;

        onBeginDrag.Invoke( eventData );
    }

    public override void OnDrag( PointerEventData eventData )
    {
        base.OnDrag( eventData );
        // Positions go to the button only while it still counts as pressed, which a long press
        // clears.
        if( pressedButton && pressedButton.isPressed )
        {
            pressedButton.OnDrag( eventData.position );
        }

        onDrag.Invoke( eventData );
    }

    public override void OnEndDrag( PointerEventData eventData )
    {
        base.OnEndDrag(eventData);
        isDrag = false;

        if( pressedButton )
        {
            pressedButton.EndPress(eventData.position);
        }
        // Cleared after each drag, so a later drag without a reported button does not call
        // EndPress.
        pressedButton = null;

        onEndDrag.Invoke( eventData );

    }



    //--------------------------------------------------------------------------
    //!	スクロールをロック
    //--------------------------------------------------------------------------
    public void LockScroll()
    {
        // Disabling the component stops the EventSystem from sending it drag events.
        enabled = false;
    }

    //--------------------------------------------------------------------------
    //!	スクロールのロック解除
    //--------------------------------------------------------------------------
    public void UnlockScroll()
    {
        enabled     = true;
        // Clears drag state that an end drag missed while locked would otherwise leave set.
        isDrag      = false;
        pressedButton   = null;
    }
}
