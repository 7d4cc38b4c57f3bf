/*
 * Turns pointer presses and drags on a unit's UI rect into events. A press that passes the
 * unit-lock check enters Touch and records the world position and time. If the unit can move, the
 * press also widens the rect so enter and exit events keep firing during the drag, and turns off
 * the field's cursor raycast for that unit. Enter and exit move the state between MoveCenter,
 * MoveUp and MoveDownWait, and a 0.3 second timer promotes MoveDownWait to MoveDown. On release,
 * onRelease receives the state as an int, and Reset restores the size, the raycast and Wait.
 * SetUnit must be called before any pointer event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Events.Custom;
using UnityEngine.EventSystems;

namespace Battle
{
	/// <summary>
	/// Unit専用の入力処理
	/// </summary>
	public class UnitInput : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// onRelease passes these values as ints (Wait 0 through MoveDown 5), so their order is
		/// part of the contract with listeners.
		/// </summary>
		public enum State
		{
			Wait = 0,
			Touch,
			MoveCenter,
			MoveUp,
			MoveDownWait,
			MoveDown,
		}

		/// <summary>
		/// A tap must end within 0.3 world units of the press and under 1 second after it.
		/// </summary>
		private static readonly float TapDistance = 0.3f;
		private static readonly float TapLimitTime = 1f;
		/// <summary>
		/// Seconds the pointer must stay in MoveDownWait before MoveDown is raised.
		/// </summary>
		private static readonly float PullOutEntryTime = 0.3f;

		[HideInInspector]
		public UnityEvent onTouch;
		[HideInInspector]
		public UnityEvent onTap;
		[HideInInspector]
		public UnityEvent onMoveCenter, onMoveUp, onMoveDown;
		[HideInInspector]
		public UnityEventInt onRelease;
		[HideInInspector]
		public UnityEvent onCancel;

		private State m_State;
		private Vector3 m_TouchPos;
		private bool m_IsMove;
		/// <summary>
		/// The rect size from Awake, put back by Reset after a press has widened it.
		/// </summary>
		private Vector2 m_BaseSize;
		private float m_Timer;

		private Coroutine m_PullOutTimer;
		private Unit m_Unit;

		public void SetUnit(Unit value)
		{
			m_Unit = value;
		}

		private void Awake()
		{
			m_IsMove = false;
			m_BaseSize = this.transform.SafeGetComponent<RectTransform>().sizeDelta;
			m_PullOutTimer = null;
			m_State = State.Wait;
		}

		private void Update()
		{
			switch (m_State)
			{
				//外と内のエントリー待機
				case State.Wait:
					break;

				case State.Touch:
					//動かせない時「クリックしてもその場に留まる」かつ「タッチが離した時キャンセル」 
					if(IsInRange() == false && m_IsMove == false)
					{
						OnCancel();
					}
					break;

				case State.MoveCenter:
				case State.MoveUp:
				case State.MoveDownWait:
				case State.MoveDown:
					// A drag is cancelled if the turn passes to the opponent. If the unit cannot
					// move, the state just returns to Wait without firing events.
					if (m_IsMove == true)
					{
						//自分自身のターンでない場合(相手ターンがきて、表示が残った場合)
						if (SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() == false)
						{
							OnCancel();
						}
					}
					else
					{
						StateChange(State.Wait);
					}
					break;
			}
		}

		public void Init()
		{
			// Clears all listeners, so registering them again does not stack duplicates.
			onTouch.RemoveAllListeners();
			onTap.RemoveAllListeners();
			onMoveCenter.RemoveAllListeners();
			onMoveUp.RemoveAllListeners();
			onMoveDown.RemoveAllListeners();
			onRelease.RemoveAllListeners();
			onCancel.RemoveAllListeners();
		}

		private Vector3 GetInputPosition()
		{
			return Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		/// <summary>
		/// タップ領域内かどうか
		/// </summary>
		private bool IsInRange()
		{
			return Vector3.Distance(m_TouchPos, GetInputPosition()) < TapDistance;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			//自身の操作ができない状態なら離脱する
			if (m_Unit.IsSelfUnit == true && SingletonMonoBehaviour<FunctionLockController>.Instance.IsUnitOperation(SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.GetUnitIndexFromUnit(this.m_Unit)) == false)
			{
				// The player's own units that the function lock blocks at their field index ignore
				// the press; the opponent's units skip this check.
				return;
			}

			onTouch.Invoke();
			m_TouchPos = GetInputPosition();
			m_Timer = Time.time;
			m_PullOutTimer = null;//撤退の専用トリガーを初期化
			StateChange(State.Touch);

			//動かせる
			if (m_IsMove == true)
			{
				onMoveCenter.Invoke();

				//GraphicRaycasterがカーソルの下に入ったら消されるので、マウスダウン中は大きくする
				this.transform.SafeGetComponent<RectTransform>().sizeDelta = new Vector2(4000f, m_BaseSize.y);

				// Stays off until Reset turns it back on.
				m_Unit.Field.SetCursorRaycast(m_Unit.Info.Index, false);
			}
		}

		/// <summary>
		/// プレイヤが離したら。
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerUp(PointerEventData eventData)
		{
			// A press that was rejected or already resolved leaves the state at Wait, so its
			// release is ignored.
			if (m_State == State.Wait)
			{
				return;
			}

			switch (m_State)
			{
				//リセット処理
				case State.Touch:
					// Example: press at (0,0) and release at (0.2,0.1) after 0.5 s. The distance
					// is about 0.22, below 0.3, so onTap fires and then onRelease gets 1 (Touch).
					if (IsInRange() == true && Time.time - m_Timer < TapLimitTime)
					{
						onTap.Invoke();
					}
					OnRelease();
					break;

				//攻撃か撤退処理
				case State.MoveCenter:
				case State.MoveUp:
				case State.MoveDownWait:
				case State.MoveDown:
					// A release in a move state during the opponent's turn does nothing here;
					// Update cancels it instead.
					if (m_IsMove == true && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
					{
						OnRelease();
					}
					break;
			}
		}

		/// <summary>
		/// カーソルが置かれた時
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (m_State == State.Wait)
			{
				return;
			}

			if (m_State != State.MoveCenter)
			{
				// Re-entering the rect returns to MoveCenter. Because StateChange takes its
				// default branch, this also stops a pending pull-out timer.
				onMoveCenter.Invoke();
				StateChange(State.MoveCenter);
			}
		}

		/// <summary>
		/// カーソルを外した時
		/// </summary>
		public void OnPointerExit(PointerEventData eventData)
		{
			if (m_State == State.Wait)
			{
				return;
			}

			// The up branch is checked first, so an exit at exactly the press height counts as up
			// unless the state is already MoveUp.
			Vector3 pos = GetInputPosition();
			//クリックした位置と同じ、それよりも上
			if (pos.y >= m_TouchPos.y && m_State != State.MoveUp)
			{
				onMoveUp.Invoke();
				StateChange(State.MoveUp);
			}
			//クリックした位置より下
			else if (pos.y <= m_TouchPos.y && m_State != State.MoveDownWait && m_State != State.MoveDown)
			{
				StateChange(State.MoveDownWait);
			}
		}

		/// <summary>
		/// カード操作が可能かどうかを変更する。
		/// </summary>
		public void SetIsMove(bool isMove)
		{
			// Only turning movement off in the middle of an interaction cancels it; turning it on,
			// or any change while in Wait, just stores the flag.
			if (m_IsMove != isMove && isMove == false && m_State != State.Wait)
			{
				OnCancel();
			}
			m_IsMove = isMove;
		}

		private void OnRelease()
		{
			// Example: a release while in MoveDown sends 5.
			onRelease.Invoke((int)m_State);
			Reset();
		}

		private void OnCancel()
		{
			onCancel.Invoke();
			Reset();
		}

		private void Reset()
		{
			this.transform.SafeGetComponent<RectTransform>().sizeDelta = m_BaseSize;
			PullOutCorutineEnd();
			m_Unit.Field.SetCursorRaycast(m_Unit.Info.Index, true);
			StateChange(State.Wait);
		}

		//状態切り替え
		private void StateChange(State state)
		{
			switch (state)
			{
				//撤退タイマー作成処理
				//※撤退のみ他と違う理由は撤退のマウスエンター⇔撤退のマウスエグジットを
				//防ぐためマウスのポジションをある程度取得した。
				//他はマウスエンター⇔他のマウスエグジットで発動されるので生成不要
				case State.MoveDownWait:
					// Only one timer runs at a time. The reference stays set after the timer
					// finishes, until a default-branch state clears it.
					if (m_PullOutTimer == null)
					{
						m_PullOutTimer = StartCoroutine(PullOutEntry());
					}
					break;

				case State.MoveDown:
					// The timer itself switches to MoveDown, so this branch leaves the timer
					// alone.
					break;

				default:
					PullOutCorutineEnd();
					break;
			}

			m_State = state;
		}

		//撤退のタイマー処理
		private IEnumerator PullOutEntry()
		{
			float time = 0;
			while (time < PullOutEntryTime)
			{
				time += Time.deltaTime;
				yield return null;
			}

			//遊びで確認するけど
			if (m_State == State.MoveDownWait)
			{
				onMoveDown.Invoke();
			}

			StateChange(State.MoveDown);
		}

		private void PullOutCorutineEnd()
		{
			if (m_PullOutTimer != null)
			{
				StopCoroutine(m_PullOutTimer);
				m_PullOutTimer = null;
			}
		}
	}
}
