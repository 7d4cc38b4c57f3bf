/*
 * Holds the server-side state of one battle: both player records, progress, counters, settings,
 * the attacking and blocking units, and the battle result. Each setter replaces its sub-object as
 * a whole, and each property returns that same reference. Players are found in three ways:
 * MyPlayer and OpponentPlayer follow the turn stored by SetMyPlayerTurn, GetTurnPlayer() follows
 * ProgressInfo.Turn, and the other lookups compare a player's Index or Turn. The card searches
 * walk both players' zones in a fixed order and return the first match.
 */
using System;
using System.Linq;

namespace Battle.Server
{
	/// <summary>
	/// サーバー対戦情報
	/// </summary>
	[Serializable]
	public class ServerBattleInfo
	{
		/// <summary>
		/// 勝敗結果
		/// </summary>
		public enum Result : int
		{
			WIN_ATK = 0,	// 自ターンの攻撃プレイヤーの勝ち
			WIN_BLK,		// 自ターン外のブロックプレイヤーの勝ち
			DRAW,			// 引き分け
			BP_DAMAGE,		// アタック側BP値ダメージ
			DIRECT_ATTACK,	// ダイレクトアタック
		}

		//========================================================================
		// フィールド
		//========================================================================
		private ServerProgressInfo m_ProgressInfo;		// 進行情報
		private ServerOtherInfo m_OtherInfo;			// その他情報
		private ServerPlayerInfo m_FirstPlayerInfo;		// 先行プレイヤー情報
		private ServerPlayerInfo m_SecondPlayerInfo;	// 後攻プレイヤー情報
		private ServerCounter m_Counter;				// カウンター情報
		private ServerGameSettings m_Settings;			// ゲーム設定
		/// <summary>
		/// Stays at the enum's default until SetMyPlayerTurn is called; MyPlayer and OpponentPlayer
		/// are chosen from it.
		/// </summary>
		private Turn m_MyPlayerTurn;					// プレイヤーターン
		private bool m_CPUInvalidation;					// CPU手札再変更フラグ
		private ServerBattleInfo.Result m_BattleResult;	// バトルの勝敗結果
		private ServerUnitInfo m_AtkUnit;				// 攻めユニット
		private ServerUnitInfo m_BlkUnit;				// 守りユニット

		//========================================================================
		// メソッド
		//========================================================================
		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.Server.ServerBattleInfo"/> class.
		/// </summary>
		public ServerBattleInfo ()
		{
			// The constructor builds every sub-object except the attacking and blocking units,
			// which stay null until SetAtkUnit or SetBlkUnit. The result stays at its default
			// WIN_ATK (0), and the CPU flag stays false.
			this.m_ProgressInfo = new ServerProgressInfo();		// 進行情報

			this.m_OtherInfo = new ServerOtherInfo(); 			// その他情報

			this.m_FirstPlayerInfo = new ServerPlayerInfo();		// 先行プレイヤー情報

			this.m_SecondPlayerInfo = new ServerPlayerInfo();		// 後攻プレイヤー情報

			this.m_Counter = new ServerCounter();		// カウンター情報

			this.m_Settings = new ServerGameSettings();	// ゲーム設定
		}

		/// <summary>
		/// 進行情報のセット
		/// </summary>
		public void SetProgressInfo(ServerProgressInfo value)
		{
			this.m_ProgressInfo = value;
		}

		public ServerProgressInfo ProgressInfo
		{
			get
			{
				return this.m_ProgressInfo;
			}

		}

		public void SetOtherInfo(ServerOtherInfo value)
		{
			this.m_OtherInfo = value;
		}

		public ServerOtherInfo OtherInfo
		{
			get
			{
				return this.m_OtherInfo;
			}
		}

		public void SetFirstPlayerInfo(ServerPlayerInfo value)
		{
			this.m_FirstPlayerInfo = value;
		}

		public ServerPlayerInfo FirstPlayerInfo
		{
			get
			{
				return this.m_FirstPlayerInfo;
			}
		}

		public void SetSecondPlayerInfo(ServerPlayerInfo value)
		{
			this.m_SecondPlayerInfo = value;
		}

		public ServerPlayerInfo SecondPlayerInfo
		{
			get
			{
				return this.m_SecondPlayerInfo;
			}
		}

		public void SetCounter(ServerCounter value)
		{
			this.m_Counter = value;
		}

		public ServerCounter Counter
		{
			get
			{
				return this.m_Counter;
			}
		}

		public void SetSettings(ServerGameSettings value)
		{
			this.m_Settings = value;
		}

		public ServerGameSettings Settings
		{
			get
			{
				return this.m_Settings;
			}
		}

		/// <summary>
		/// プレイヤーターンのセット
		/// </summary>
		public void SetMyPlayerTurn(Turn value)
		{
			this.m_MyPlayerTurn = value;
		}

		/// <summary>
		/// CPU手札再変更フラグのセット
		/// </summary>
		public void SetCPUInvalidation(bool value)
		{
			this.m_CPUInvalidation = value;
		}


		public bool CPUInvalidation
		{
			get
			{
				return m_CPUInvalidation;
			}
		}
		/// <summary>
		/// バトルの勝敗結果
		/// </summary>
		public void SetBattleResult(ServerBattleInfo.Result value)
		{
			this.m_BattleResult = value;
		}

		public ServerBattleInfo.Result BattleResult
		{
			get
			{
				return this.m_BattleResult;
			}
		}

		/// <summary>
		/// バトル中の攻めユニット情報のセット
		/// </summary>
		public void SetAtkUnit(ServerUnitInfo value)
		{
			this.m_AtkUnit = value;
		}

		public ServerUnitInfo AtkUnit
		{
			get
			{
				return this.m_AtkUnit;
			}
		}

		/// <summary>
		/// バトル中の守りユニット情報のセット
		/// </summary>
		public void SetBlkUnit(ServerUnitInfo value)
		{
			this.m_BlkUnit = value;
		}

		public ServerUnitInfo BlkUnit
		{
			get
			{
				return this.m_BlkUnit;
			}
		}

		/// <summary>
		/// 貫通条件をクリアか
		/// </summary>
		public bool IsPenetration
		{
			get;
			set;
		}

		/// <summary>
		/// プレイヤーターンのプレイヤー情報
		/// プレイヤーターンは、自プレイヤー情報とは限らない
		/// </summary>
		public ServerPlayerInfo MyPlayer
		{
			get
			{
				// Any turn value other than First selects the second player.
				if ( this.m_MyPlayerTurn == Turn.First )
				{
					return this.m_FirstPlayerInfo;
				}
				return this.m_SecondPlayerInfo;
			}
		}

		/// <summary>
		/// 相手側のプレイヤー情報
		/// </summary>
		public ServerPlayerInfo OpponentPlayer
		{
			get
			{
				if ( this.m_MyPlayerTurn == Turn.First )
				{
					return this.m_SecondPlayerInfo;
				}
				return this.m_FirstPlayerInfo;
			}
		}

		/// <summary>
		/// 指定プレイヤーIDから対戦相手のプレイヤーIDを返します
		/// </summary>
		public int GetOpponentPlayerId(int playerId)
		{
			// Any id that is not the first player's Index, including an unknown id, yields the
			// first player's Index. For example, with Index 0 and Index 1, an input of 1 gives 0,
			// and an input of 7 also gives 0.
			if ( playerId == this.m_FirstPlayerInfo.Index )
			{
				return this.m_SecondPlayerInfo.Index;
			}

			return this.m_FirstPlayerInfo.Index;
		}

		/// <summary>
		/// 指定プレイヤ―IDから対戦相手のプレイヤー情報を返す
		/// </summary>
		public ServerPlayerInfo GetRivalPlayer(int playerId)
		{
			// Goes through GetOpponentPlayerId, so an unknown id ends up returning the first
			// player.
			if ( GetOpponentPlayerId ( playerId ) == this.m_FirstPlayerInfo.Index )
			{
				return this.m_FirstPlayerInfo;
			}
			return this.m_SecondPlayerInfo;
		}

		public ServerPlayerInfo PlayerInfo(int index)
		{
			// An index that matches neither player falls back to the second player.
			if( this.m_FirstPlayerInfo.Index == index ){
				return this.m_FirstPlayerInfo;
			}
			return this.m_SecondPlayerInfo;
		}

		/// <summary>
		/// 進行情報から現在のアクティブプレイヤーの情報を返す
		/// </summary>
		public ServerPlayerInfo GetTurnPlayer()
		{
			// Reads ProgressInfo.Turn, not m_MyPlayerTurn, so the result can differ from MyPlayer.
			if ( this.m_ProgressInfo.Turn == Turn.First )
			{
				return this.m_FirstPlayerInfo;
			}
			return this.m_SecondPlayerInfo;
		}

		/// <summary>
		/// 指定ターンプレイヤー情報を返します
		/// </summary>
		public ServerPlayerInfo GetTurnPlayer( Turn turn )
		{
			// Compares against the first player's own Turn field; GetRivalTurnPlayer returns the
			// other record for the same test.
			if ( this.m_FirstPlayerInfo.Turn == turn )
			{
				return this.m_FirstPlayerInfo;
			}

			return this.m_SecondPlayerInfo;
		}

		/// <summary>
		/// 指定ターンの対戦相手のプレイヤー情報を返します
		/// </summary>
		public ServerPlayerInfo GetRivalTurnPlayer( Turn turn )
		{
			if ( this.m_FirstPlayerInfo.Turn != turn )
			{
				return this.m_FirstPlayerInfo;
			}

			return this.m_SecondPlayerInfo;
		}

		/// <summary>
		/// ハンドとユニットのロケーションがセットされている場所の状態を更新
		/// </summary>
		public void HandsAndUnitsStateUpdate()
		{
			this.m_FirstPlayerInfo.HandsAndUnitsStateUpdate();
			this.m_SecondPlayerInfo.HandsAndUnitsStateUpdate();
		}

		/// <summary>
		/// プレイヤーIDとユニットIDをセットする
		/// </summary>
		public bool GetPlayerUnitIndex( CardHandle cardHandle, ref int playerId, ref int unitIndex )
		{
			// 先攻プレイヤーのフィールドにユニットが存在しているか
			unitIndex = this.m_FirstPlayerInfo.FieldInfo.GetUnitIndex( cardHandle );
			// The first player is checked first, so if both fields held the handle the first
			// player would win. A result of -1 means the handle was not found.
			if ( unitIndex != -1 )
			{
				playerId = this.m_FirstPlayerInfo.Index;
				return true;
			}
			// 後攻プレイヤーのフィールドにユニットが存在しているか
			unitIndex = this.m_SecondPlayerInfo.FieldInfo.GetUnitIndex( cardHandle );
			// When neither field matches, unitIndex is left at -1 from this second lookup and
			// playerId is set to -1.
			if ( unitIndex != -1 )
			{
				playerId = this.m_SecondPlayerInfo.Index;
				return true;
			}

			// どちらのフィールドにも存在しない場合
			playerId = -1;
			return false;
		}

		/// <summary>
		/// フィールドに一致したカードハンドルのユニットを持つプレイヤーを返す
		/// </summary>
		public ServerPlayerInfo GetPlayerAtCardHandle( CardHandle cardHandle )
		{
			// 先攻プレイヤーのフィールドにユニットが存在しているか
			if ( this.m_FirstPlayerInfo.FieldInfo.GetUnitIndex( cardHandle ) != -1 )
			{
				return this.m_FirstPlayerInfo;
			}
			else if ( this.m_SecondPlayerInfo.FieldInfo.GetUnitIndex( cardHandle ) != -1 )
			{
				// 後攻プレイヤーのフィールドにユニットが存在しているか
				return this.m_SecondPlayerInfo;
			}
			// カードハンドルが一致しなかった場合はNULLを返す
			return null;
		}

		/// <summary>
		/// 自→相手陣地の順に全カードをサーチ
		/// ※ Handは検索しない
		/// </summary>
		public ServerCardInfo SearchCard( CardHandle cardHandle )
		{
			// Search order is field units of either player, then MyPlayer's trigger zone, then the
			// opponent's. Cemetery and library are skipped here as well as the hand.
			int playerId = -1;
			int unitIndex = -1;
			// 場のユニットからサーチ
			if ( this.GetPlayerUnitIndex( cardHandle, ref playerId, ref unitIndex ) )
			{
				// The unit index found above is not used; the unit is fetched again by handle from
				// the owning player's field.
				return this.PlayerInfo(playerId).FieldInfo.GetUnit( cardHandle ).CardInfo;
			}
			// 自陣地のトリガーゾーンからサーチ
			ServerCardInfo result = MyPlayer.TriggerZoneInfo.GetCardInfo( cardHandle );
			if ( result != null )
			{
				return result;
			}
			// 相手陣地の検索
			result = OpponentPlayer.TriggerZoneInfo.GetCardInfo( cardHandle );
			if ( result != null )
			{
				return result;
			}
			// 該当するカードが見つからなかった
			return null;
		}

		/// <summary>
		/// 自→相手陣地の順に全カードをサーチ
		/// </summary>
		public ServerCardInfo SearchCard( CardHandle cardHandle, ref ServerPlayerInfo player, ref Ability.Ability_TargetType target )
		{
			// Searches MyPlayer and then OpponentPlayer, each in the order field, trigger zone,
			// hand, cemetery, library. target is set before each lookup, so on a hit it names the
			// zone that matched. On a miss, player ends as OpponentPlayer, target ends as Deck,
			// and null is returned.
			player = MyPlayer;
			for ( ;; )
			{
				target = Ability.Ability_TargetType.Monster;
				ServerCardInfo result = player.FieldInfo.GetUnit ( cardHandle ).CardInfo;
				if ( result != null )
				{
					return result;
				}
				target = Ability.Ability_TargetType.Reserve;
				result = player.TriggerZoneInfo.GetCardInfo ( cardHandle );
				if ( result != null )
				{
					return result;
				}
				target = Ability.Ability_TargetType.Hand;
				result = player.HandInfo.GetCardInfo ( cardHandle );
				if ( result != null )
				{
					return result;
				}
				target = Ability.Ability_TargetType.Trash;
				result = player.CemeteryInfo.GetCardInfo ( cardHandle );
				if ( result != null )
				{
					return result;
				}
				target = Ability.Ability_TargetType.Deck;
				result = player.LibraryInfo.GetCardInfo ( cardHandle );
				if ( result != null )
				{
					return result;
				}

				// Ends the loop after the opponent has been searched, so the search takes at most
				// two passes.
				if ( player == this.OpponentPlayer )
				{
					break;
				}
				player = this.OpponentPlayer;
			}

			return null;
		}

	}
}
