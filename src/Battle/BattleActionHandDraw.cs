/*
 * Plays a server-reported card draw as a small state machine that Exec advances one step per call.
 * Entry picks the drawing player and applies the new deck and graveyard data straight away.
 * Direction locks the local player's hand in its large view, waits for the hand window animation,
 * starts the draw animation, then idles until the completion callback moves the state to End.
 * Leave overwrites the hand with the server's snapshot, so the shown hand matches the server
 * whatever the animation left behind.
 */
using UnityEngine;
using Battle;
using Battle.Server;


namespace Battle
{
	public class BattleActionHandDraw : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			Start,
			HandAnimWait,
			/// <summary>
			/// Only CallBackEffectEnd leaves this state; Direction does nothing while in it.
			/// </summary>
			EffectWait,//エフェクトの終了を待機
			End,
		}


		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private EDirectionState		m_DirectionState;
		private ActionInfoHandDraw	m_Info;
		private PlayerController	m_Player;

		// 手札ビュー制御クラス
		private SelfHandWindowSwitchController m_HandWindow;


		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionHandDraw(Server.ActionInfoHandDraw info)
		{
			this.m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			var isSelfPlayer = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			m_Player = BattleContext.Instance.GetPlayer(isSelfPlayer);
			m_DirectionState = EDirectionState.Start;

			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

			// With no cards to draw, the state jumps to Leave, but Entry does not return early, so
			// the deck and graveyard updates below still run.
			if (m_Info.DrawCardList.Count == 0)
			{
				StateChange(ActionState.Leave);
			}

			//デッキ・墓地更新
			m_Player.Library.ParameterUpdate(m_Info.LibraryInfo);
			m_Player.Cemetery.ParameterUpdate(m_Info.CemeteryInfo);

			return true;
		}

		//----------------------------------------------------------
		//Exec
		//----------------------------------------------------------
		protected override bool Exec()
		{
			return Direction();
		}

		//----------------------------------------------------------
		//Leave
		//----------------------------------------------------------
		protected override bool Leave()
		{
			//最終的なに手札情報と一致させる
			m_Player.Hands.ParameterUpdate(m_Info.HandInfo);
			return true;
		}

		private bool Direction()
		{
			switch (m_DirectionState)
			{
				case EDirectionState.Start:
					if (m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
					{
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge();
					}
					m_DirectionState = EDirectionState.HandAnimWait;
					break;

				case EDirectionState.HandAnimWait:
					if (m_HandWindow.IsWindowAnimation() == true)
					{
						break;
					}

					// The state is set to EffectWait before DrawCards, so a callback that fires
					// during DrawCards and sets End is not overwritten afterwards.
					m_DirectionState = EDirectionState.EffectWait;

					m_Player.DrawCards(m_Info.DrawCardList, CallBackEffectEnd, true, true);
					break;

				case EDirectionState.EffectWait:
					break;

				case EDirectionState.End:
					// Runs once the draw callback has fired: the hand is realigned and, for the
					// local player, the lock taken in Start is released before the method reports
					// completion.
					m_Player.Hands.AlignCards();

					if (m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
					{
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					}
					return true;
			}
			return false;
		}

		//----------------------------------------------------------
		//コールバック処理
		//----------------------------------------------------------
		private void CallBackEffectEnd()
		{
			m_DirectionState = EDirectionState.End;
		}
	}
}
