/*
 * Urges the player to open the card detail for one of their own field units, chosen by Param1.
 * Entry caches the card detail controller. Start brings the tutorial layer to the front, shows the
 * text and locks the detail's close. Once the text ends, Actis enables card detail for that unit
 * through the function lock and places a Unit_Tap cursor on it. Urged waits until the detail
 * reports IsOpen. End resets the permits to -1 and turns CardDetail off.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 促し・ユニットカード詳細を出す
	/// </summary>
	public class TutorialEventUrgedUnitCardDetail : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			Urged,

			End,
		}

		/// <summary>
		/// 演出状態
		/// </summary>
		private EDirectionState		m_DirectionState;

		private TutorialDefine.BaseEventInfo m_Event;

		private CardDetailController		m_Detail;

		public TutorialEventUrgedUnitCardDetail(TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		//=========================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		protected override bool Entry()
		{
			m_Detail = BattleObjects.Get<CardDetailController>(EObject.CardDetail);
			return true;
		}
		//=========================================================================
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		protected override bool Exec()
		{
			if(BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.End)
			{
				return true;
			}
			return Direction();
		}
		//=========================================================================
		/// <summary>
		/// 終了
		/// </summary>
		protected override bool Leave()
		{
			if(m_Event.CursorClear)
			{
				TutorialController.Instance.HideCursor();
			}
			return true;
		}
		//=========================================================================
		/// <summary>
		/// 演出
		/// </summary>
		private bool Direction()
		{
			switch (m_DirectionState)
			{
			//!< 開始
			case EDirectionState.Start:
				Transform tf = TutorialController.Instance.transform;
				// Making the tutorial transform the last sibling of its parent puts it last in
				// draw order, so in Unity UI it renders above its siblings.
				tf.SetSiblingIndex(tf.parent.childCount - 1);
				TutorialController.Instance.SetActis(m_Event.Text, m_Event.PrevTextClear, m_Event.Text != string.Empty);
				// The close lock is set here and is not lifted at End, so the detail window stays
				// close-locked after this event returns.
				m_Detail.SetIsCloseLock(true);
				OperationControllerBase.Instance.HandLockNormal(true);
				OperationControllerBase.Instance.HandLockRelease();
				m_DirectionState = EDirectionState.Actis;
				break;

			//!< セリフ送り
			case EDirectionState.Actis:
				if(TutorialController.Instance.IsEnd())
				{
					FunctionLockController.Instance.CardDetail				= true;
					FunctionLockController.Instance.CardDetailUnitPermit	= m_Event.Param1;
					FunctionLockController.Instance.UnitPermit					= m_Event.Param1;
					// CardDetailHandPermit is held at 100 while the prompt runs and is reset to -1
					// at End together with the unit permits.
					FunctionLockController.Instance.CardDetailHandPermit	= 100;
					TutorialController.Instance.SetCursorTracking(TutorialResource.ERes.Unit_Tap, BattleContext.Instance.PlayerSelf.Field.Units[m_Event.Param1].UI.gameObject, false);
					m_DirectionState = EDirectionState.Urged;
				}
				break;

			case EDirectionState.Urged:
				if(m_Detail.IsOpen())
				{
					m_DirectionState = EDirectionState.End;
				}
				break;

			//!< 終了
			case EDirectionState.End:
				FunctionLockController.Instance.CardDetailUnitPermit = -1;
				FunctionLockController.Instance.UnitPermit = -1;
				FunctionLockController.Instance.CardDetailHandPermit = -1;
				FunctionLockController.Instance.CardDetail = false;
				return true;
			}
			return false;
		}
	}
}
