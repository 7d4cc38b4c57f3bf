/*
 * Handles the drag gesture for one intercept slot. Init stores the select, touch and touch-end
 * callbacks and routes taps from TapDetectorRaycast to whichever card Set last attached. A press
 * widens the cursor and enters Touch. Leaving the cursor upward moves to MoveUp, and entering it
 * again moves to MoveCenter. Releasing in MoveUp fires select. Every release fires touch end,
 * restores the width and returns to Wait.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Battle
{
    public class InterceptSelectCursorController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// A world-space distance from the press point. When the pointer leaves upward within it,
        /// the entry image stays hidden.
        /// </summary>
        private static readonly float TapDistance = 0.3f;

        private static readonly string ObjPath_Cursor = "triggercursor";
        private static readonly string ObjPath_Entry = "entry";
        private static readonly int AnimHash_In = Animator.StringToHash("effect_TriggerOkLoop_In");

        public enum State
        {
            Wait,
            Touch,
            MoveCenter,
            MoveUp
        }

        private State m_State = State.Wait;
        private UnityEvent onSelect;
        private UnityEvent onTouch;
        private UnityEvent onTouchEnd;
        private UnityEvent onTap;

        private Animator m_Anim;
        private Image m_ImageCursor;
        private Image m_ImageEntry;
        public Image ImageEntry
        {
            get
            {
                return m_ImageEntry;
            }
        }

        private Vector3 m_TouchPos;
        private Vector2 m_BaseSize;

        /// <summary>
        /// Must run before Set, Hide or any pointer event, because those use the events and images
        /// created here.
        /// </summary>
        public void Init(UnityAction selectCallBack, UnityAction touchCallBack, UnityAction touchEndCallBack)
        {
            onSelect = new UnityEvent();
            onSelect.AddListener(selectCallBack);
            onTouch = new UnityEvent();
            onTouch.AddListener(touchCallBack);
            onTouchEnd = new UnityEvent();
            onTouchEnd.AddListener(touchEndCallBack);
            onTap = new UnityEvent();

            m_BaseSize = transform.SafeGetComponent<RectTransform>().sizeDelta;

            m_ImageCursor = transform.FindChild(ObjPath_Cursor).GetComponent<Image>();
            m_ImageEntry = transform.FindChild(ObjPath_Entry).GetComponent<Image>();

            // The detector forwards to onTap rather than to a card, so Set can swap the card
            // listener without touching the detector.
            GetComponent<TapDetectorRaycast>().onTaped.AddListener(onTap.Invoke);

            m_Anim = GetComponent<Animator>();
        }

        public void Set(TriggerZoneCardController card)
        {
            gameObject.SetActive(true);

            // Clearing first keeps only the card from the latest Set, so a tap never reaches a
            // card from an earlier window.
            onTap.RemoveAllListeners();
            onTap.AddListener(card.OnTap);

            m_State = State.Wait;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            m_ImageEntry.gameObject.SetActive(false);
            transform.SafeGetComponent<RectTransform>().sizeDelta = m_BaseSize;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Widens the cursor to 4000 while keeping its height, so sideways movement stays
            // inside it and mostly vertical movement causes an exit.
            transform.SafeGetComponent<RectTransform>().sizeDelta = new Vector2(4000, m_BaseSize.y);
            onTouch.Invoke();
            m_TouchPos = GetInputPosition();
            m_State = State.Touch;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_State == State.Wait)
                return;

            switch (m_State)
            {
                // Releasing in Touch or MoveCenter selects nothing. Only MoveUp, reached by
                // leaving above the press point, selects.
                case State.Touch:
                case State.MoveCenter:
                    break;
                case State.MoveUp:
                    onSelect.Invoke();
                    break;
            }

            onTouchEnd.Invoke();
            //他の操作などを許可する.
            transform.SafeGetComponent<RectTransform>().sizeDelta = m_BaseSize;
            m_State = State.Wait;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_State == State.Wait)
                return;

            // Entering again hides the entry image and cancels MoveUp, so a release inside the
            // cursor does not select.
            if (m_State != State.MoveCenter)
            {
                m_ImageEntry.gameObject.SetActive(false);
                m_State = State.MoveCenter;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_State == State.Wait)
                return;

            // For example, with a press at y 1.0, leaving at y 1.2 sets MoveUp, while leaving at y
            // 0.8 changes nothing. The entry image appears only when the pointer is at least 0.3
            // away from the press point.
            if (GetInputPosition().y >= m_TouchPos.y && m_State != State.MoveUp)
            {
                if (!IsInRange())
                {
                    m_ImageEntry.gameObject.SetActive(true);
                }
                m_State = State.MoveUp;
            }
        }

        public void TutorialMode() { m_Anim.Play(AnimHash_In); }

        public void SetRaycastTarget(bool value)
        {
            m_ImageCursor.raycastTarget = value;
        }

        private Vector3 GetInputPosition()
        {
            // Converts the mouse position through the main camera, so m_TouchPos and TapDistance
            // are in world units.
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        private bool IsInRange()
        {
            return Vector3.Distance(m_TouchPos, GetInputPosition()) < TapDistance;
        }
    }
}
