/*
 * Shows and hides the auto-attack button through Animator clips, driven by ViewUpdate and clicks.
 * The state is Open once the In clip starts, Hide while the Out clip plays, and Wait after Update
 * sees that clip end and deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;

// オートアタック演出用スクリプト
namespace Battle
{
	/// <summary>
	/// オートアタックボタン.
	/// </summary>
	public class AutoAttackButton : MonoBehaviour
	{
		private enum EState : int
		{ 
			Wait = 0,
			Open,
			Hide,
		}
		EState m_State;
		UnityAction onClick;
		Animator m_Anim;

		private static readonly int AnimHash_In = Animator.StringToHash("In");
		private static readonly int AnimHash_Out = Animator.StringToHash("AutoAttack_Out");

		private void Awake()
		{
			m_Anim = GetComponent<Animator>();
		}

		private void Update()
		{
			// Layer 0 is the one checked for the end of the Out clip.
			if (m_State == EState.Hide && m_Anim.IsAnimationEnd(0))
			{
				gameObject.SetActive(false);
				m_State = EState.Wait;
			}
		}

		/// <summary>
		/// オートアタックボタン自体のクリック処理を設定する。
		/// </summary>
		/// <param name="func"></param>
		public void SetClickEvent(UnityAction func)
		{
			onClick = func;
		}

		/// <summary>
		/// 本体のクリック時処理。
		/// </summary>
		public void OnClick()
		{
			// Without a handler, clicks are ignored and the button stays open.
			if (onClick != null)
			{
				onClick();

				// Actis演出を再生する
				SingletonMonoBehaviour<ActisWindowController>.Instance.Play(ActisWindowController.Timing.AutoAttack);

				Hide();
			}
		}

		/// <summary>
		/// ユニットの攻撃可能状態をもとに表示状態を更新。
		/// </summary>
		public void ViewUpdate()
		{
			// チュートリアルなら非アクティヴ
			{
				var mode = General.GameDataManager.Instance.BattleMode;
				if (mode == General.GameDataManager.eBattleMode.TUTORIAL)
				{
					Hide();
					return;
				}
			}

			bool viewing = false;

			var fieldInfo = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.FieldInfo;
			for (int i = 0; i < fieldInfo.UnitList.Count; i++)
			{
				if (fieldInfo.UnitList[i].IsAttack)
				{
					viewing = true;
					break;
				}
			}

			bool isMyTurn = SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn();
			bool enermyUnitChk = SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Field.UnitCount == 0;

			// 自分のターンであり、攻撃可能なユニットがあり、
			// かつ相手フィールドにユニットがいない場合に表示する
			if (isMyTurn && viewing && enermyUnitChk)
			{
				// Calling this again while the button is open does not restart the In clip.
				if (m_State != EState.Open)
				{
					gameObject.SetActive(true);
					m_Anim.Play(AnimHash_In);
					m_State = EState.Open;
				}
			}
			else
			{
				Hide();
			}
		}
		public void Hide()
		{
			if (m_State == EState.Open)
			{
				m_Anim.Play(AnimHash_Out);
				// Evaluating the Animator at once makes Play take effect now, so the check in
				// Update sees the Out clip rather than the clip that was playing before.
				m_Anim.Update(0.0f);
				m_State = EState.Hide;
			}
		}
	}
}
