/*
 * Two ways of detecting a tap on a GameObject. TapDetectorRaycast follows EventSystem pointer
 * callbacks and fires onTaped when a press is released close to where it started and soon enough.
 * TouchDetector polls the mouse every frame and fires onTouched when a left-button press lands on
 * this object's 2D collider.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TapDetectorRaycast : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [Tooltip("タップ判定にならなくなる時間（秒）")] [SerializeField]
    private float m_TapLimit = 2f;

    [Tooltip("タップ判定遊び距離")] [SerializeField]
    private float m_TapDistance = 0.3f;

    //イベントは読みたい＆使えるメソッドが増えるから
    //リストでの保持だったらListとか
    //文字列だったらStringとかByteとか保持したいものに応じて選ぶ
    public UnityEvent onTaped = new UnityEvent();

    private Vector3 m_TouchPosition;
    private float m_Timer;

    private State m_State;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_Timer = Time.time;
        m_TouchPosition = GetInputPosition();
        m_State = State.Touch;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_State != State.Touch)
        {
            return;
        }

        // Both limits must hold. With the defaults, a release after 1.5 s and 0.1 world units away
        // fires; a release after 2.5 s does not.
        if (IsInRange() && Time.time - m_Timer < m_TapLimit)
        {
            onTaped.Invoke();
        }

        m_State = State.Wait;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_State != State.Touch)
        {
            return;
        }

        if (!IsInRange())
        {
            // Moving out of range cancels the tap for the rest of the press; returning before
            // release does not restore it.
            m_State = State.Wait;
        }
    }

    private Vector3 GetInputPosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private bool IsInRange()
    {
        return Vector3.Distance(m_TouchPosition, GetInputPosition()) < m_TapDistance;
    }

    private enum State
    {
        Wait,
        Touch
    }
}

public class TouchDetector : MonoBehaviour
{
    //イベントは読みたい＆使えるメソッドが増えるから
    //リストでの保持だったらListとか
    //文字列だったらStringとかByteとか保持したいものに応じて選ぶ
    public UnityEvent onTouched = new UnityEvent();


    private void Update()
    {
        // 「左クリックされているなら」かつ「コライダーに当たっているなら」という処理
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collider2d = Physics2D.OverlapPoint(worldPoint);
            // Physics2D.OverlapPoint reports one collider at the point, and that collider must
            // belong to this GameObject itself, not to a child.
            if (collider2d && gameObject == collider2d.transform.gameObject)
            {
                onTouched.Invoke();
            }
        }
    }
}
