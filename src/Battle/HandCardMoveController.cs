/*
 * Lets the player drag one of their own hand cards onto UI drop targets, and then puts the card
 * back. A press records the card's resting position. A drag starts only when a HandsController has
 * been set, the function lock allows that hand slot, moving is enabled and the card is the
 * player's own. While dragging, SyncRectTransform is switched off so only the pointer moves the
 * card. On release, drop handlers under the pointer get the event, and DragEnd restores the
 * position, turns syncing back on and raises onEndDragEvent. DrawMove is a separate four-frame
 * fade-in coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events.Custom;

namespace Battle
{
    [RequireComponent(typeof(HandCardController))]
    public class HandCardMoveController
        : MonoBehaviour
        , IDragHandler
        , IBeginDragHandler
        , IPointerDownHandler
        , IPointerUpHandler
    {
        #region INSPECTOR

        /// <summary>
        /// Raised with this card's object only when OnBeginDrag accepts a drag.
        /// HandsController.AddCard subscribes OnHandBeginDrag here to reparent and enlarge the
        /// card.
        /// </summary>
        public UnityEventGameObject onBeginDragEvent = new UnityEventGameObject();
        /// <summary>
        /// Raised by DragEnd. That happens after a pointer release and also when
        /// HandsController.SetIsMove ends a drag because moving was disabled.
        /// </summary>
        public UnityEventGameObject onEndDragEvent = new UnityEventGameObject();

        #endregion

        private HandCardController handCard = null;
        /// <summary>
        /// Position DragEnd returns the card to. It is refreshed on every press and by SetPos.
        /// </summary>
        private Vector3 originPos;

        /// <summary>
        /// Starts true in Awake and is later driven by SetIsMove. OnBeginDrag, OnDrag and
        /// OnPointerUp do nothing while it is false.
        /// </summary>
        private bool m_IsMove = false;
        /// <summary>
        /// True only between an accepted OnBeginDrag and DragEnd. OnDrag and OnPointerUp ignore
        /// pointer events while it is false.
        /// </summary>
        private bool m_IsDrag = false;

        private Camera m_UICamera = null;

        private HandsController m_HandController = null;
        public Action<GameObject> OnPointerDownEventListener { get; set; }

        /// <summary>
        /// World position of the card's RectTransform, looked up again on each get or set.
        /// </summary>
        Vector3 Position
        {
            get { return handCard.GetComponent<RectTransform>().position; }
            set { handCard.GetComponent<RectTransform>().position = value; }
        }
        public bool IsSelf { get { return handCard.IsSelf; } }
        public bool IsMove { get { return m_IsMove; } }
        public void SetIsMove(bool value) { m_IsMove = value; }
        public void SetIsDrag(bool value) { m_IsDrag = value; }
        public bool IsDrag { get { return m_IsDrag; } }
        public void SetHandController(HandsController value) 
        { 
            m_HandController = value;
        }

        void Awake()
        {
            handCard = GetComponent<HandCardController>();
            m_IsMove = true;
            m_IsDrag = false;

            // Used by OnDrag to convert the card's world position to screen space and back.
            m_UICamera = BattleObjects.Get<Camera>(EObject.MainCamera);

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnPointerDownEventListener != null)
            {
                OnPointerDownEventListener(gameObject);
                originPos = Position;
            }
            handCard.OnPointerDown(eventData);

            // Taken after the listener and HandCardController have handled the press. This way
            // DragEnd returns the card to where it stood at press time.
            originPos = Position;
        }

        public void SetPos(Vector3 pos)
        {
            Position = pos;
            originPos = pos;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The function-lock check below needs the HandsController that AddCard assigns. Until
            // then no drag can start. The check uses the card's position in that controller's
            // list, which is -1 when the card is not held.
            if ( m_HandController == null )
            {
                return;
            }

            // 機能ロックの適用を受ける場合は、手札移動を封じる
            if ( !SingletonMonoBehaviour<FunctionLockController>.Instance.IsHandOperation( m_HandController.GetHandIndexFromCardIndex( handCard.CardInfo.Index ) ) )
            {
                return;
            }

            if ( !m_IsMove || !IsSelf ) return;

            m_IsDrag = true;

            // Stops SyncRectTransform from pulling the card back to its hand slot while the
            // pointer moves it. DragEnd and DrawMove turn it back on.
            GetComponent<SyncRectTransform>().enabled = false;

            onBeginDragEvent.Invoke(gameObject);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_IsMove || !IsSelf || !m_IsDrag) return;

            // The pointer delta is applied in screen space, then converted back. Example: card at
            // screen (500, 300), delta (12, -4), new screen point (512, 296). The z from
            // WorldToScreenPoint is kept, so the depth does not change.
            var pos = m_UICamera.WorldToScreenPoint(Position);
            pos += new Vector3(eventData.delta.x, eventData.delta.y);
            Position = m_UICamera.ScreenToWorldPoint(pos);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if ( !m_IsMove || !IsSelf || !m_IsDrag ) return;

            // Drops are dispatched here directly. Every UI object under the pointer except this
            // card gets OnDrop, in the order RaycastAll returns them, until one handler marks the
            // event used.
            var objects = new List<RaycastResult>();
            EventSystem.current.RaycastAll( eventData, objects );

            foreach ( var obj in objects ) {
                // 自身は飛ばす
                if ( obj.gameObject == gameObject ) {
                    continue;
                }

                var handler = obj.gameObject.GetComponent<IDropHandler>();
                if ( handler != null ) {
                    handler.OnDrop( eventData );
                    if ( eventData.used ) {
                        break;
                    }
                }
            }

            // Runs whether or not a handler took the drop, so the card always snaps back to
            // originPos.
            DragEnd();
        }

        public void DragEnd()
        {
            // Snaps back first, so that HandsController's end-drag listener reparents the card at
            // its resting position.
            Position = originPos;

            GetComponent<SyncRectTransform>().enabled = true;

            m_IsDrag = false;

            onEndDragEvent.Invoke( gameObject );
        }

        /// <summary>
        /// ドローの動きの移動値
        /// </summary>
        public IEnumerator DrawMove()
        {
            // Four animation frames, one per rendered frame. Syncing is off so the offsets below
            // are not overwritten.
            int totalFrame = 4;
            GetComponent<SyncRectTransform>().enabled = false;

            var image = GetComponent<CanvasGroup>();
            int frame = 0;
            var rect = GetComponent<RectTransform>();
            // Frames 0 to 3 set alpha 0, 0.3, 0.6 and 0.9, and lift the card by 0, 40, 10 and 2
            // units above this anchor. Frame 0 keeps the current anchor. The card drops into place
            // as it fades in.
            var basePos = rect.anchoredPosition3D;
            while ( frame < totalFrame ) {
                switch ( frame ) {
                case 0:
                    image.alpha = 0;
                    break;
                case 1:
                    rect.anchoredPosition = new Vector3( basePos.x, basePos.y + 40, basePos.z );
                    image.alpha = 0.3f;
                    break;
                case 2:
                    rect.anchoredPosition = new Vector3( basePos.x, basePos.y + 10, basePos.z );
                    image.alpha = 0.6f;
                    break;
                case 3:
                    rect.anchoredPosition = new Vector3( basePos.x, basePos.y + 2, basePos.z );
                    image.alpha = 0.9f;
                    break;
                }
                frame++;

                yield return null;
            }
            // After the fourth yield, restores full opacity and the exact starting anchor
            // position.
            image.alpha = 1;
            rect.anchoredPosition = basePos;

            GetComponent<SyncRectTransform>().enabled = true;
        }
    }
}
