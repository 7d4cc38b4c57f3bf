/*
 * Raises onTaped when a mouse press starts on this object and is released before a time limit
 * without moving beyond a set distance. A two-state machine in Update waits for a press, then
 * tracks the pointer until release or timeout. Subclasses swap the hit test and the position space
 * through the two virtual methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 対象のオブジェクトがタップされたかをチェック
/// </summary>
public class TapDetector : MonoBehaviour
{
	private enum State
	{
		Wait,
		Touch,
	}

	[SerializeField][Tooltip( "タップ判定にならなくなる距離" )]
	private float m_TapLimitDistance;
	[SerializeField][Tooltip( "タップ判定にならなくなる時間（秒）" )]
	private float m_TapLimit = 2f;

	/// <summary>
	/// Starts as Wait, the enum's first value.
	/// </summary>
	State m_State;

	float m_Timer;

	Vector3 m_TouchPosition;
	Vector3 m_PrevPosition;

	protected Camera m_Camera;

	/// <summary>
	/// タップされた
	/// </summary>
	public UnityEvent onTaped = new UnityEvent();

    /// <summary>
    /// Replaces the main camera picked in Awake for hit tests and conversions.
    /// </summary>
    public void SetCamera(Camera value)
    {
        m_Camera = value;
    }

	void Awake()
	{
		m_Camera = Camera.main;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		switch( m_State )
		{
		case State.Wait:
			// IsTouch runs only on the press frame; later frames only track position.
			if( Input.GetMouseButtonDown( 0 ) && IsTouch() ) {
				m_TouchPosition = GetInputPosition();
				m_PrevPosition = m_TouchPosition;
				m_Timer = 0;
				m_State = State.Touch;
			}
			break;
		case State.Touch:
			if( Input.GetMouseButtonUp( 0 ) ) {
				// Compares against the position from the last held frame, not the release frame.
				// With the default distance of 0, only a pointer that never moved counts.
				if( Vector3.Distance( m_TouchPosition, m_PrevPosition ) <= m_TapLimitDistance ) {
					onTaped.Invoke();
				}
				m_State = State.Wait;
			} else {
				m_PrevPosition = GetInputPosition();
				m_Timer += Time.deltaTime;
				// Past the limit the touch is dropped without firing. With the default of 2, a
				// release after 2 seconds is ignored.
				if( m_Timer > m_TapLimit ) {
					m_State = State.Wait;
				}
			}
			break;
		}
	}

    /// <summary>
    /// 2Dタップチェック、3Dと同時に使用しない事
    /// </summary>
    /// <returns></returns>
	protected virtual bool IsTouch()
	{
        // タップされた座標を取得
        Vector3 tapPoint = GetInputPosition();
        // タップされた場所にColliderを持つオブジェクトがあるかチェック
        Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);
        // もしColliderを持つオブジェクトがあったら
        if (collition2d)
        {
            // Gameobjectを断定
            GameObject obj = collition2d.transform.gameObject;

            if (obj == gameObject)
            {
                return true;
            }
        }

        return false;
	}

    protected virtual Vector3 GetInputPosition()
    {
        // Converts the mouse position to world space with the chosen camera, matching the 2D
        // overlap test in IsTouch.
        return m_Camera.ScreenToWorldPoint(Input.mousePosition);
    }
}
