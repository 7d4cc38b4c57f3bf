/*
 * Lets the acting player choose cards for an ability and sends the chosen indexes and remaining
 * time to the server in Leave. Direction converts the offered server cards to display cards and
 * opens a window: the hand choose window when the target is the player's own hand, the general
 * choose window otherwise. It then waits until OnEntry records a result and moves to the close
 * step. Entry locks input and the graveyard button, and both are released on close. In replay mode
 * the recorded command supplies the result through the open window's timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;
using Battle.Server;

using Battle.Server.Ability;

namespace Battle
{
	//**********************************************************
	// カードセレクトクラス
	//**********************************************************
	public class BattleActionSelectCard : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			OpenWindow,
			SelectWait,
			CloseWindow,
		}

		//----------------------------------------------------------
		// メンバー変数
		//----------------------------------------------------------
		private EDirectionState m_DirectionState;
		private Battle.Server.ActionInfoSelectCard m_Info;

		//SelectIndexを配列化する 引数で渡して当てる
		private List<int> m_SelectIndexes = new List<int>();
		private int m_RemainingTime;

		private ChooseWindowController m_ChooseWindow;
		private ChooseHandWindowController m_ChooseHandWindow;
		/// <summary>
		/// True for the general choose window. It is false only when the target type is Hand and
		/// the target player is the acting player. Fixed at open, it later chooses which window to
		/// close and which timer replay uses.
		/// </summary>
		private bool m_IsWindow;

		//----------------------------------------------------------
		// コンストラクタ
		//----------------------------------------------------------
		public BattleActionSelectCard(Battle.Server.ActionInfoSelectCard info)
		{
			this.m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
			SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();

			m_DirectionState = EDirectionState.OpenWindow;
			m_ChooseWindow = BattleObjects.Get<ChooseWindowController>(EObject.ChooseWindow);
			m_ChooseHandWindow = BattleObjects.Get<ChooseHandWindowController>(EObject.ChooseHandWindow);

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
			BattleServer.Instance.Sender.SendCardSelect(m_SelectIndexes,m_RemainingTime);
			return true;
		}

		private bool Direction()
		{

			switch (m_DirectionState)
			{
				// オープンウィンドウ
				case EDirectionState.OpenWindow:
					//自分の手札が対象の場合のみ手札ウィンドウで選択する
					m_IsWindow = !(m_Info.TargetType == Ability_TargetType.Hand && m_Info.TargetPlayerIndex == m_Info.PlayerIndex);

					// サーバーカード情報を表示用カード情報に変換する
					var cards = new List<CardInfo>();
					for (int i = 0; i < m_Info.Cards.Count; i++)
					{
						CardInfo card = null;
						ServerCardInfo serverCard = m_Info.Cards[i];
						// Joker cards need the joker display type and the cast to
						// ServerJokerCardInfo; every other category uses a plain CardInfo.
						if (serverCard.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
						{
							var jokerCard = new CardJokerInfo();
							jokerCard.Convert((ServerJokerCardInfo)serverCard);
							card = jokerCard;
						}
						else
						{
							card = new CardInfo();
							card.Convert(serverCard);
						}
						cards.Add(card);
					}

					if (m_IsWindow == true)
					{
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal();
						// The bool argument tells the window whether the targeted cards belong to
						// the acting player.
						m_ChooseWindow.Open(cards,
						m_Info.SelectNum,
						m_Info.SelectMax,
						m_Info.TargetType,
						m_Info.TargetPlayerIndex == m_Info.PlayerIndex,
						OnEntry);
					}
					else
					{
						// 手札でチェインカード選択時は、画面下段表示時と同じ表示にする
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge();
						m_ChooseHandWindow.Open(cards, m_Info.SelectNum, m_Info.SelectMax, m_Info.TargetType, OnEntry);
					}
					// Set before the replay lookup, because the fallback OnEntry call below
					// switches straight to CloseWindow and that switch must not be overwritten.
					m_DirectionState = EDirectionState.SelectWait;
					if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
					{
						var opBase = SingletonMonoBehaviour<OperationControllerBase>.Instance as OperationControllerReplay;
						var command = opBase.GetCommnad(Battle.Replay.CommandData.Timing.Choose, m_Info.PlayerIndex);
						if (command != null)
						{
							var timer = (m_IsWindow) ? m_ChooseWindow.Timer : m_ChooseHandWindow.Timer;
							timer.SetWatcher(command.Time, true, () =>
							{
								OnEntry(command.Parameters, command.Time);
							});
						}
						else
						{
							opBase.DisConnectionCommand();
							// With no recorded command, the result is a single -1 with 0 remaining
							// time, and the window closes on the next Exec.
							OnEntry(new List<int> { -1 }, 0);
						}
					}
					break;

				// 選択待機
				case EDirectionState.SelectWait:
					// Nothing to do here; only OnEntry, called from the window or the replay
					// timer, leaves this state.
					break;

				// クローズウィンドウ
				case EDirectionState.CloseWindow:
					if (m_IsWindow == true)
					{
						m_ChooseWindow.Close();
					}
					else
					{
						m_ChooseHandWindow.Close();
					}
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
					return true;
			}

			return false;
		}

		private void OnEntry(List<int> indexes, int time)
		{
			// Clearing first means a repeated call replaces the earlier result instead of adding
			// to it.
			m_SelectIndexes.Clear();
			m_SelectIndexes.AddRange(indexes);
			m_RemainingTime = time;
			m_DirectionState = EDirectionState.CloseWindow;
		}
	}
}
