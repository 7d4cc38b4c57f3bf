/*
 * Plays a server-reported hand override. The card at MoveHandIndex is pulled out of the hand,
 * replacement cards are drawn, and the card at BaseHandIndex is shown with its level and BP.
 * Direction runs three steps over successive Exec calls. Start takes the large hand lock when a
 * replay shows the local player's own action. Animation waits for the hand window, plays the
 * level-dependent window effect for the local side, rebuilds the hand and shows the popup. End
 * applies the deck and graveyard snapshots.
 */
using UnityEngine;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionHandOverride : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			Start,
			Animation,
			End,
		}

		//----------------------------------------------------------
		//メンバー変数
		//----------------------------------------------------------
		private EDirectionState m_DirectionState;
		private ActionInfoHandOverride m_Info;
		private PlayerController m_Player;
		private OverrideViewController m_Window;
		private SelfHandWindowSwitchController m_HandWindow;
		/// <summary>
		/// True when the override belongs to the local player. It controls the Actis window effect,
		/// the popup and the sound, and unlike the replay checks it applies outside replay as well.
		/// </summary>
		private bool m_IsSelf;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionHandOverride(ActionInfoHandOverride info)
		{
			this.m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
			m_IsSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			m_Player = BattleContext.Instance.GetPlayer(m_IsSelf);
			m_Window = BattleObjects.Get<OverrideViewController>(EObject.OverrideEffect);
			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

			m_DirectionState = EDirectionState.Start;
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
			return true;
		}

		//----------------------------------------------------------
		//処理
		//----------------------------------------------------------
		private bool Direction()
		{
			switch (m_DirectionState)
			{
				case EDirectionState.Start:
					//リプレイ
					if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
						m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
					{
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge();
					}
					m_DirectionState = EDirectionState.Animation;
					break;

				// 実行
				case EDirectionState.Animation:
					//リプレイ
					if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
						m_Player.PlayerInfo.Index == BattleContext.Instance.PlayerSelf.PlayerInfo.Index)
					{
						// Breaking here keeps the state at Animation, so the check repeats on the
						// next Exec until the window animation ends.
						if (m_HandWindow.IsWindowAnimation() == true)
						{
							break;
						}
						SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					}
					if (m_IsSelf)
					{
						// Actisウィンドウの演出（カードマスターデータのLvによって演出を変更する）
						ServerCardInfo card = m_Info.HandInfo.GetCard(m_Info.BaseHandIndex); // 基礎カードのサーバーカード情報
						// Level 3 selects OverrideLv3, and every other level falls to OverrideLv2.
						// The level is read from the server snapshot before the hand is rebuilt.
						if (card.Lv == 3)
						{
							SingletonMonoBehaviour<ActisWindowController>.Instance.Play(ActisWindowController.Timing.OverrideLv3);
						}
						else
						{
							SingletonMonoBehaviour<ActisWindowController>.Instance.Play(ActisWindowController.Timing.OverrideLv2);
						}
					}

					// 移動するカードは手札から削除する
					m_Player.Hands.ExtractCard(m_Info.MoveHandIndex);

					// 補充カードをドローする
					m_Player.DrawCards(m_Info.DrawCards);

					// 取り出したカードを活動状態にする (カードの破棄予定をキャンセル)
					m_Player.Hands.HandObjectAllActivate();

					// 手札をセンターに揃える
					m_Player.Hands.AlignCards();

					// 実行後の手札情報を再セットして完全一致させる
					m_Player.Hands.ParameterUpdate(m_Info.HandInfo);

					// ハンド強化演出 オーバーライドされたカード
					if (m_IsSelf)
					{
						// The card is looked up after ParameterUpdate and AlignCards, so it
						// already carries the post-override level and BP, and its position is the
						// aligned one used for the popup.
						HandCardController card = m_Player.Hands.GetCardFromCardIndex(m_Info.BaseHandIndex);
						m_Window.SetWindow(card.transform.position, card.CardInfo.Lv, card.CardInfo.Bp);
						// ハンドオーバーライドSE
						SEManager<BattleSEManager.CueId>.Instance.Play(BattleSEManager.CueId.kHandOverride);
					}
					// The deck and graveyard updates are left to the next Exec, after the hand has
					// been fully rebuilt.
					m_DirectionState = EDirectionState.End;
					break;

				// 終了
				case EDirectionState.End:
					//山札情報を更新する
					m_Player.Library.ParameterUpdate(m_Info.LibraryInfo);

					//墓地情報を更新する
					m_Player.Cemetery.ParameterUpdate(m_Info.CemeteryInfo);
					return true;
			}
			return false;
		}
	}
}
