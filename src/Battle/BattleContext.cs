/*
 * Scene singleton that holds the serialized self and opponent player controllers and the battle
 * progress, and forwards user data from BattleUserDataController. Whose turn it is comes from
 * comparing Progress.Turn with the self user data's turn; NowTurnPlayer picks a controller from
 * that, GetPlayer from a flag.
 */
namespace Battle
{
	using System;
	using UnityEngine;
	using Battle.Server;

	public sealed class BattleContext : SingletonMonoBehaviour<BattleContext>
	{
		[SerializeField]
		private PlayerController m_playerSelf;

		[SerializeField]
		private PlayerController m_playerOpponent;

		[SerializeField]
		private bool visibleOpponentTriggerZoneCard;

		/// <summary>
		/// Readonly reference; SetProgress converts server data into this same object rather than
		/// replacing it.
		/// </summary>
		private readonly ProgressInfo m_Progress = new ProgressInfo();

		#region プロパティ
		public PlayerController PlayerSelf
		{
			get
			{
				return this.m_playerSelf;
			}
		}

		public PlayerController PlayerOpponent
		{
			get
			{
				return this.m_playerOpponent;
			}
		}

		public PlayerController NowTurnPlayer
		{
			get
			{
				return this.IsSelfTurn() ? this.PlayerSelf : this.PlayerOpponent;
			}
		}
		#endregion

		#region パブリック関数
		public void SetProgress(ServerProgressInfo value)
		{
			this.m_Progress.Convert(value);
		}

		public ProgressInfo Progress
		{
			get
			{
				return this.m_Progress;
			}
		}

		public BattleUserData UserDataSelf
		{
			get
			{
				return SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf;
			}
		}

		public BattleUserData UserDataOpponent
		{
			get
			{
				return SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent;
			}
		}

		/// <summary>
		/// 自プレイヤー側かどうか.
		/// </summary>
		/// <returns>自プレイヤー側のターンであればtrue.</returns>
		public bool IsSelfTurn()
		{
			// Compares the self user data's stored turn with the current progress turn; any
			// non-matching turn counts as the opponent's.
			return this.UserDataSelf.IsMyTurn(SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn);
		}

		public bool VisibleOpponentTriggerZoneCard
		{
			get
			{
				return this.visibleOpponentTriggerZoneCard;
			}
		}
		#endregion

		public PlayerController GetPlayer(bool isSelf)
		{
			return isSelf ? this.PlayerSelf : this.PlayerOpponent;
		}
	}
}
