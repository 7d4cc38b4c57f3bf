/*
 * Plays the effect for cards removed from either player's deck and applies both players' deck
 * snapshots in Leave. Direction starts one effect for each side whose count is above zero, then
 * waits on a flag that CallBackEffectEnd sets. Only the first effect started receives that
 * callback. If both counts are zero, no effect plays, the flag stays true, and the action finishes
 * on the third Exec call.
 */
using UnityEngine;
using Battle;
using Battle.Server;

namespace Battle
{
	public class BattleActionLibraryExclusion : BaseBattleAction
	{
		//----------------------------------------------------------
		//列挙
		//----------------------------------------------------------
		private enum EDirectionState
		{
			Start,
			EffectWait,
			End,
		}

		/// <summary>
		/// Not set in Entry. A new instance starts at the default value, Start, so each instance
		/// runs the sequence once.
		/// </summary>
		private EDirectionState m_DirectionState;
		private Battle.Server.ActionInfoLibraryExclusion m_Info;
		/// <summary>
		/// True means no effect is outstanding. Start sets it true, then false for each effect it
		/// launches, and only CallBackEffectEnd sets it back.
		/// </summary>
		private bool m_EffectEnd;

		//----------------------------------------------------------
		//生成
		//----------------------------------------------------------
		public BattleActionLibraryExclusion(Battle.Server.ActionInfoLibraryExclusion info)
		{
			m_Info = info;
		}

		//----------------------------------------------------------
		//Entry
		//----------------------------------------------------------
		protected override bool Entry()
		{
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
			//山札更新
			BattleContext.Instance.PlayerSelf.Library.ParameterUpdate(m_Info.SelfPlayerInfo.LibraryInfo);
			// Both sides are updated, whichever counts were above zero.
			BattleContext.Instance.PlayerOpponent.Library.ParameterUpdate(m_Info.OpponentPlayerInfo.LibraryInfo);

			return true;
		}

		private bool Direction()
		{
			switch (m_DirectionState)
			{
				case EDirectionState.Start:
					m_EffectEnd = true;
					SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

					if(m_Info.SelfCount > 0)
					{
						GameObject target = null;
						// Which local deck counter gets the effect depends on the hand view: the
						// Large view uses the players-area counter, any other view uses the
						// indicator counter.
						if(BattleContext.Instance.PlayerSelf.Hands.WindowType == HandWindowViewType.Large)
						{
							target = BattleObjects.Get(EObject.PlayersSelfLibraryCount);
						}
						else
						{
							target = BattleObjects.Get(EObject.IndicatorsCPSelfLibraryCount);
						}
						SingletonMonoBehaviour<UIEffectManager>.Instance.ExclusionLibraryEffect(target, target.transform.position, CallBackEffectEnd);
						m_EffectEnd = false;
					}
					
					if(m_Info.OpponentCount > 0)
					{
						GameObject target = BattleObjects.Get(EObject.IndicatorsCPOpponentLibraryCount);
						// If the self effect already holds the callback, the opponent effect plays
						// without one, so EffectWait tracks only the first effect. For example,
						// SelfCount 2 and OpponentCount 1 waits on the self effect alone.
						if (m_EffectEnd)
						{
							SingletonMonoBehaviour<UIEffectManager>.Instance.ExclusionLibraryEffect(target, target.transform.position, CallBackEffectEnd);
						}
						else
						{
							SingletonMonoBehaviour<UIEffectManager>.Instance.ExclusionLibraryEffect(target, target.transform.position);
						}
						m_EffectEnd = false;
					}
					m_DirectionState = EDirectionState.EffectWait;
					break;

				case EDirectionState.EffectWait:
					if(m_EffectEnd)
					{
						m_DirectionState = EDirectionState.End;
					}
					break;

				case EDirectionState.End:
					// Releases the hand lock after the Lock taken in Start, then reports
					// completion.
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					return true;
			}

			return false;
		}

		//----------------------------------------------------------
		//コールバック処理
		//----------------------------------------------------------
		private void CallBackEffectEnd()
		{
			m_EffectEnd = true;
		}
	}
}
