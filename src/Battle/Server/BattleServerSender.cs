/*
 * Sits between the battle logic and the network layer in both directions. The receive methods pass
 * each incoming ActionInfo object unchanged to BattleServer.Instance.Listener. The send methods
 * turn local input, deck entry and debug commands into calls on the IEventSender assigned through
 * NetworkSender, which must be set before any send method runs; several of them reorder their
 * arguments. SendMulligan alone keeps extra state: it queues a mulligan task and, while the battle
 * info's Freeze flag is set, buffers the request in MulliganCall until SendMulliganList flushes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.Game.Network;

namespace Battle.Server
{
	public class BattleServerSender : MonoBehaviour
	{
		//====================================================================================================
		//	変数
		//====================================================================================================
		private IEventSender m_networkSender;

		//====================================================================================================
		//	プロパティ
		//====================================================================================================
		public IEventSender NetworkSender {  set { m_networkSender = value; } }

		//====================================================================================================
		//	関数
		//====================================================================================================

		#region 受信関数

		/// <summary>
		/// 都度初期化処理 ( 試合前は別 ( ActionInfoBattleEntry ) を呼び出す)
		/// </summary>
		/// <param name="data"></param>
		public void ActionInitialize( ActionInfoInitialize data )
		{
			// Like every receive method below, this looks up the server singleton and its Listener
			// at call time and forwards synchronously. The listener's handler therefore runs
			// before this method returns, and any exception it throws reaches the caller.
			BattleServer.Instance.Listener.OnActionInitialize( data );
		}

		/// <summary>
		/// バトル参加
		/// </summary>
		/// <param name="data"></param>
		public void ActionBattleEntry( ActionInfoBattleEntry data )
		{
			BattleServer.Instance.Listener.OnActionBattleEntry( data );
		}

		/// <summary>
		/// バトル開始
		/// </summary>
		public void ActionBattleStart( ActionInfoBattleStart data )
		{
			BattleServer.Instance.Listener.OnActionBattleStart( data );
		}

		/// <summary>
		/// バトルメイン移行
		/// </summary>
		/// <param name="data"></param>
		public void ActionToBattleMain( ActionInfoToBattleMain data )
		{
			BattleServer.Instance.Listener.OnActionToBattleMain( data );
		}

		/// <summary>
		/// リザルト
		/// </summary>
		/// <param name="data"></param>
		public void ActionResult( ActionInfoResult data )
		{
			BattleServer.Instance.Listener.OnActionResult( data );
		}

		/// <summary>
		/// リザルト終了
		/// </summary>
		/// <param name="data"></param>
		public void ActionResultEnd( ActionInfoResultEnd data )
		{
			BattleServer.Instance.Listener.OnActionResultEnd( data );
		}

		/// <summary>
		/// ターン開始
		/// </summary>
		public void ActionTurnStart( ActionInfoTurnStart data )
		{
			BattleServer.Instance.Listener.OnActionTurnStart( data );
		}

		/// <summary>
		/// ターン開始更新
		/// </summary>
		public void ActionTurnStartUpdate( ActionInfoTurnStartUpdate data )
		{
			BattleServer.Instance.Listener.OnActionTurnStartUpdate( data );
		}

		/// <summary>
		/// ターン終了
		/// </summary>
		public void ActionTurnEnd( ActionInfoTurnEnd data )
		{
			BattleServer.Instance.Listener.OnActionTurnEnd( data );
		}

		/// <summary>
		/// ターン交代
		/// </summary>
		public void ActionTurnChange( ActionInfoTurnChange data )
		{
			BattleServer.Instance.Listener.OnActionTurnChange( data );
		}

		/// <summary>
		/// CP変化
		/// </summary>
		public void ActionCpChange( ActionInfoCpChange data )
		{
			BattleServer.Instance.Listener.OnActionCpChange( data );
		}

		/// <summary>
		/// ユニットバトル開始
		/// </summary>
		public void ActionUnitBattleStart( ActionInfoUnitBattleStart data )
		{
			BattleServer.Instance.Listener.OnActionUnitBattleStart( data );
		}

		/// <summary>
		/// ユニットブロック
		/// </summary>
		public void ActionUnitBlock( ActionInfoUnitBlock data )
		{
			BattleServer.Instance.Listener.OnActionUnitBlock( data );
		}

		/// <summary>
		/// ユニットバトル
		/// </summary>
		/// <param name="data"></param>
		public void ActionUnitBattle( ActionInfoUnitBattle data )
		{
			BattleServer.Instance.Listener.OnActionUnitBattle( data );
		}

		/// <summary>
		/// ユニットバトルキャンセル
		/// </summary>
		public void ActionUnitBattleCancel( ActionInfoUnitBattleCancel data )
		{
			BattleServer.Instance.Listener.OnActionUnitBattleCancel( data );
		}

		/// <summary>
		/// ユニットブレイク
		/// </summary>
		public void ActionUnitBreak( ActionInfoUnitBreak data )
		{
			BattleServer.Instance.Listener.OnActionUnitBreak( data );
		}

		/// <summary>
		/// ユニット跳ね返り
		/// </summary>
		public void ActionUnitBounce( ActionInfoUnitBounce data )
		{
			BattleServer.Instance.Listener.OnActionUnitBounce( data );
		}

		/// <summary>
		/// ユニットアビリティ ( セレモニー用 )
		/// </summary>
		public void ActionUnitAbility( ActionInfoUnitAbility data )
		{
			BattleServer.Instance.Listener.OnActionUnitAbility( data );
		}

		/// <summary>
		/// ユニットサモン
		/// </summary>
		public void ActionUnitSummons( ActionInfoUnitSummons data )
		{
			BattleServer.Instance.Listener.OnActionUnitSummons( data );
		}

		/// <summary>
		/// ユニット進化
		/// </summary>
		public void ActionUnitEvolve( ActionInfoUnitEvolve data )
		{
			BattleServer.Instance.Listener.OnActionUnitEvolve( data );
		}

		/// <summary>
		/// ユニット退避
		/// </summary>
		public void ActionUnitEvacuation( ActionInfoUnitEvacuation data )
		{
			BattleServer.Instance.Listener.OnActionUnitEvacuation( data );
		}

		/// <summary>
		/// ユニットクロックアップ
		/// </summary>
		public void ActionUnitClockUp( ActionInfoUnitClockUp data )
		{
			BattleServer.Instance.Listener.OnActionUnitClockUp( data );
		}

		/// <summary>
		/// ユニットオーバークロック
		/// </summary>
		public void ActionUnitOverClock( ActionInfoUnitOverClock data )
		{
			BattleServer.Instance.Listener.OnActionUnitOverClock( data );
		}

		/// <summary>
		/// ユニット非活性
		/// </summary>
		public void ActionUnitDeactivate( ActionInfoUnitDeactivate data )
		{
			BattleServer.Instance.Listener.OnActionUnitDeactivate( data );
		}

		/// <summary>
		/// トリガーセット
		/// </summary>
		public void ActionTriggerZoneSet( ActionInfoTriggerZoneSet data )
		{
			BattleServer.Instance.Listener.OnActionTriggerZoneSet( data );
		}

		/// <summary>
		/// トリガーブレイク
		/// </summary>
		public void ActionTriggerZoneBreak( ActionInfoTriggerZoneBreak data )
		{
			BattleServer.Instance.Listener.OnActionTriggerZoneBreak( data );
		}

		/// <summary>
		/// インターセプト選択
		/// </summary>
		public void ActionInterceptSelect( ActionInfoInterceptSelect data )
		{
			BattleServer.Instance.Listener.OnActionInterceptSelect( data );
		}

		/// <summary>
		/// 手札ドロー ( マリガン )
		/// </summary>
		public void ActionMulliganHandDraw( ActionInfoMulliganHandDraw data )
		{
			// Mulligan draws and ordinary draws arrive on separate methods and reach separate
			// listener handlers, so each handler sees only its own kind of draw.
			BattleServer.Instance.Listener.OnActionMulliganHandDraw( data );
		}

		/// <summary>
		/// 手札ドロー ( 通常 )
		/// </summary>
		public void ActionHandDraw( ActionInfoHandDraw data )
		{
			BattleServer.Instance.Listener.OnActionHandDraw( data );
		}

		/// <summary>
		/// 手札使用
		/// </summary>
		public void ActionHandUse( ActionInfoHandUse data )
		{
			BattleServer.Instance.Listener.OnActionHandUse( data );
		}

		/// <summary>
		/// 手札オーバーライド
		/// </summary>
		public void ActionHandOverride( ActionInfoHandOverride data )
		{
			BattleServer.Instance.Listener.OnActionHandOverride( data );
		}

		/// <summary>
		/// 手札破棄
		/// </summary>
		public void ActionHandDiscard( ActionInfoHandDiscard data )
		{
			BattleServer.Instance.Listener.OnActionHandDiscard( data );
		}

		/// <summary>
		/// 手札破壊
		/// </summary>
		public void ActionHandBreak( ActionInfoHandBreak data )
		{
			BattleServer.Instance.Listener.OnActionHandBreak( data );
		}

		/// <summary>
		/// デッキのカード
		/// </summary>
		public void ActionDeckCard( ActionInfoDeckCard data )
		{
			BattleServer.Instance.Listener.OnActionDeckCard( data );
		}

		/// <summary>
		/// ガベージのカード ( 消失する )
		/// </summary>
		public void LibraryExclusion( ActionInfoLibraryExclusion data )
		{
			BattleServer.Instance.Listener.OnLibraryExclusion( data );
		}

		/// <summary>
		/// マリガン選択
		/// </summary>
		public void ActionSelectMulligan( ActionInfoSelectMulligan data )
		{
			BattleServer.Instance.Listener.OnActionSelectMulligan( data );
		}

		/// <summary>
		/// ターゲット選択
		/// </summary>
		public void ActionSelectTarget( ActionInfoSelectTarget data )
		{
			BattleServer.Instance.Listener.OnActionSelectTarget( data );
		}

		/// <summary>
		/// ブロック選択
		/// </summary>
		public void ActionSelectBlock( ActionInfoSelectBlock data )
		{
			BattleServer.Instance.Listener.OnActionSelectBlock( data );
		}

		/// <summary>
		/// カード選択
		/// </summary>
		public void ActionSelectCard( ActionInfoSelectCard data )
		{
			BattleServer.Instance.Listener.OnActionSelectCard( data );
		}

		/// <summary>
		/// プレイヤー情報更新
		/// </summary>
		public void ActionPlayerUpdate( ActionInfoPlayerUpdate data )
		{
			BattleServer.Instance.Listener.OnActionPlayerUpdate( data );
		}

		/// <summary>
		/// エラー
		/// </summary>
		public void ActionError( ActionInfoError data )
		{
			// Errors take the same path as game events: nothing is handled here, and the listener
			// decides what to do with the error data.
			BattleServer.Instance.Listener.OnActionError( data );
		}

		/// <summary>
		/// アビリティUI
		/// </summary>
		public void ActionAbilityUi( ActionInfoAbilityUi data )
		{
			BattleServer.Instance.Listener.OnActionAbilityUi( data );
		}
		#endregion

		#region 送信関数

		/// <summary>
		/// 手札のユニットを展開
		/// </summary>
		/// <param name="cardIndex"></param>
		/// <param name="remainingSecond"></param>
		public void SendUnitDrive( int cardIndex , int remainingSecond )
		{
			// IEventSender.UnitDrive takes the time first and the card index second, the reverse
			// of this method's parameters. Swapping them here would send the time as the index.
			m_networkSender.UnitDrive( remainingSecond , cardIndex );
		}

		/// <summary>
		/// 手札のユニットで進化
		/// </summary>
		public void SendUnitEvolve( int cardIndex , int unitIndex , int remainingSecond )
		{
			// Reordered to time, then cardIndex, then unitIndex, keeping the two indexes in the
			// caller's order.
			m_networkSender.UnitEvolve( remainingSecond , cardIndex , unitIndex );
		}

		/// <summary>
		/// ユニットアタック
		/// </summary>
		public void SendUnitAttack( int unitIndex , int remainingSecond )
		{
			// Same time-first reordering as SendUnitDrive.
			m_networkSender.UnitAttack( remainingSecond , unitIndex );
		}

		/// <summary>
		/// ユニットブロック
		/// </summary>
		public void SendUnitBlock( int unitIndex , int remainingSecond )
		{
			// Same time-first reordering as SendUnitDrive.
			m_networkSender.UnitBlock( remainingSecond , unitIndex );
		}

		/// <summary>
		/// ユニットの退避
		/// </summary>
		public void SendUnitEvacuation( int unitIndex , int remainingSecond )
		{
			// Same time-first reordering as SendUnitDrive.
			m_networkSender.UnitEvacuation( remainingSecond , unitIndex );
		}

		/// <summary>
		/// ユニットのターゲット
		/// </summary>
		public void SendUnitTarget( int[] unitIndexes , int remainingSecond )
		{
			// The index array is handed on as received, with the time moved to the front.
			m_networkSender.UnitTarget( remainingSecond , unitIndexes );
		}

		/// <summary>
		/// インターセプトの使用
		/// </summary>
		public void SendInterceptIsUse( int exec , int remainingSecond )
		{
			// exec is an int rather than a bool and is forwarded unchanged after the time.
			m_networkSender.InterceptIsUse( remainingSecond , exec );
		}

		/// <summary>
		/// 手札から破棄
		/// </summary>
		public void SendHandDiscard( int index , int remainingSecond )
		{
			// The hand methods keep the index first and the time last, unlike the unit methods
			// above. The two groups of IEventSender calls use opposite argument orders, so check
			// which group a new call belongs to.
			m_networkSender.HandDiscard( index , remainingSecond );
		}

		/// <summary>
		/// 手札の使用
		/// </summary>
		public void SendHandUse( int index , int remainingSecond )
		{
			m_networkSender.HandUse( index , remainingSecond );
		}

		/// <summary>
		/// 手札からオーバーライド
		/// </summary>
		public void SendHandOverride( int baseIndex , int moveIndex , int remainingSecond )
		{
			// baseIndex and moveIndex keep their order, with the time last.
			m_networkSender.HandOverride( baseIndex , moveIndex , remainingSecond );
		}

		/// <summary>
		/// 手札を一部トリガーゾーンに設置
		/// </summary>
		public void SendTriggerZoneSet( int index , int remainingSecond )
		{
			// Time goes first here, matching the unit methods rather than the hand methods above.
			m_networkSender.TriggerZoneSet( remainingSecond , index );
		}

		/// <summary>
		/// ターン終了
		/// </summary>
		public void SendTurnEnd( int remainingSecond )
		{
			// Turn end, direction end, surrender and auto attack send only the time.
			m_networkSender.TurnEnd( remainingSecond );
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public void SendDirectionEnd( int remainingSecond )
		{
			m_networkSender.DirectionEnd( remainingSecond );
		}

		/// <summary>
		/// マリガン
		/// </summary>
		public void SendMulligan( bool isDone , int remainingSecond )
		{
			// Both branches queue the task for the local player, with call state Done when isDone
			// is true and End otherwise. BattleServerTaskManager.AddTask silently drops the task
			// once that manager has been locked.
			if ( isDone )
			{
				BattleServer.Instance.TaskManager.AddTask( new ServerTaskMulligan( BattleServer.Instance.BattleInfo.MyPlayer.Index , ServerTaskMulligan.ECallState.Done ) );
			}
			else
			{
				BattleServer.Instance.TaskManager.AddTask( new ServerTaskMulligan( BattleServer.Instance.BattleInfo.MyPlayer.Index , ServerTaskMulligan.ECallState.End ) );
			}

			// The task is queued before this check, so it is added even while frozen; only the
			// network call is held back.
			if( BattleServer.Instance.BattleInfo.OtherInfo.Freeze)
			{
				// 一時停止中は一時保存
				BattleServer.Instance.BattleInfo.OtherInfo.MulliganCall.Add( new ServerOtherInfo.KeyMulligan( isDone , remainingSecond ) );
			}
			else
			{
				// Flushing the buffer first preserves order. For example, two calls made while
				// frozen followed by one after the freeze ends are sent as first, second, third.
				SendMulliganList();
				m_networkSender.Mulligan( isDone , remainingSecond );
			}
		}

		/// <summary>
		/// マリガン送信
		/// </summary>
		public void SendMulliganList()
		{
			// Sends every buffered request in the order it was added, each with the isDone and
			// time it was stored with, then empties the buffer. An empty buffer sends nothing.
			// Being public, it can also be called on its own.
			if( BattleServer.Instance.BattleInfo.OtherInfo.MulliganCall.Count > 0 )
			{
				foreach ( var item in BattleServer.Instance.BattleInfo.OtherInfo.MulliganCall )
				{
					m_networkSender.Mulligan( item.IsDone , item.Time );
				}
				BattleServer.Instance.BattleInfo.OtherInfo.MulliganCall.Clear();
			}
		}

		/// <summary>
		/// 降参
		/// </summary>
		public void SendSurrender( int remainingSecond )
		{
			m_networkSender.Surrender( remainingSecond );
		}

		/// <summary>
		/// カード選択
		/// </summary>
		public void SendCardSelect( List<int> indexes , int remainingSecond)
		{
			// Copies the list into a new array in the same order, because IEventSender.CardSelect
			// takes an int array. An empty list sends an empty array.
			int[] sendIndex = new int[indexes.Count];
			for( int i = 0 ; i < indexes.Count ; ++i )
			{
				sendIndex[i] = indexes[i];
			}
			m_networkSender.CardSelect( sendIndex , remainingSecond );
		}

		/// <summary>
		/// オート攻撃
		/// </summary>
		/// <param name="remainingSecond"></param>
		public void SendAutoAttack( int remainingSecond )
		{
			m_networkSender.AutoAttack( remainingSecond );
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public void DirectionEnd()
		{
		}

		/// <summary>
		/// デッキエントリー送信
		/// </summary>
		public void DeckEntry( string playerName , int agentId , int customId , int jokerLv , string deckName , Deck deck , int[] goldCards )
		{
			// Only each card's ValForArt, cast to int, is sent, in deck order, so the array length
			// equals the deck's card count: a 40-card deck sends 40 ints.
			int[] cardArray = new int[deck.Cards.Count];
			for( int i = 0 ; i < deck.Cards.Count ; ++i )
			{
				cardArray[i] = (int)deck.Cards[i].ValForArt;
			}

			m_networkSender.DeckEntry( playerName , agentId , customId , jokerLv , deckName , cardArray , goldCards );

		}

		/// <summary>
		/// デッキエントリー送信 単身プレイ用
		/// </summary>
		public void DeckEntrySingleMode( string playerName , int agentId , int customId , int jokerLv , string deckName , Deck deck , int[] goldCards )
		{
			// Same conversion as DeckEntry; only the IEventSender method differs.
			int[] cardArray = new int[deck.Cards.Count];
			for( int i = 0 ; i < deck.Cards.Count ; ++i )
			{
				cardArray[i] = (int)deck.Cards[i].ValForArt;
			}

			m_networkSender.DeckEntrySingleMode( playerName , agentId , customId , jokerLv , deckName , cardArray , goldCards );
		}

		/// <summary>
		/// 切断結果送信
		/// </summary>
		public void SendDisConnectionResult( int disConnectionPlayer )
		{
			// The time is read from UITurnEndChecker's RemainingCentiSecond rather than passed in,
			// and the same value goes to both the debug record and the network call.
			int remainingSecond = UITurnEndChecker.Instance.RemainingCentiSecond;

			// 送信前に切断 → 回線切断の表示へ移行する。自分が切断側. 相手が切断側
			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddCommand
			(
				Battle.Dbg.CommandDefine.ECommand.DisConnection , 
				BattleServer.Instance.BattleInfo.MyPlayer.Index , 
				remainingSecond , 
				new int[] { disConnectionPlayer  } 
			);
			// Sent after the debug command is recorded, with the disconnected player's index as
			// given.
			m_networkSender.DisConnectionResult( disConnectionPlayer , remainingSecond );
		}

		/*
		 *	▼▼ここからデバッグコマンド▼▼
		 */

		/// <summary>
		/// 召喚権コマンドで召喚
		/// </summary>
		public void DebugUnitSummons( int playerIndex , int cardId , int lv , bool isGold , bool isFoil , bool isToken , int remainingSecond )
		{
			// Every debug method below forwards its arguments to the IEventSender method of the
			// same name, in the same order with the time last, and changes no local state.
			m_networkSender.DebugUnitSummons( playerIndex , cardId , lv , isGold , isFoil , isToken , remainingSecond );
		}

		/// <summary>
		/// カードIDを指定して手札に追加
		/// </summary>
		public void DebugAddCard( int playerIndex , int cardId , int lv , bool isGold , bool isFoil , bool isToken , int remainingSecond )
		{
			m_networkSender.DebugAddCard( playerIndex , cardId , lv , isGold , isFoil , isToken , remainingSecond );
		}

		/// <summary>
		/// トリガーゾーンにセット
		/// </summary>
		public void DebugTriggerSet( int playerIndex , int cardId , int lv , bool isGold , bool isFoil , bool isToken , int remainingSecond )
		{
			m_networkSender.DebugTriggerSet( playerIndex , cardId , lv , isGold , isFoil , isToken , remainingSecond );
		}

		/// <summary>
		/// 対象のUnitを活性状態化
		/// </summary>
		public void DebugUnitActivate( int playerIndex , int listIndex , bool isActivate , int remainingSecond )
		{
			m_networkSender.DebugUnitActivate( playerIndex , listIndex , isActivate , remainingSecond );
		}

		/// <summary>
		/// 対象のUnitをAttackにか否か
		/// </summary>
		public void DebugUnitAttack( int playerIndex , int listIndex , bool isAttack , int remainingSecond )
		{
			m_networkSender.DebugUnitAttack( playerIndex , listIndex , isAttack , remainingSecond );
		}


		/// <summary>
		/// 対象のユニットBP調整
		/// </summary>
		public void DebugUnitBpChange( int playerIndex , int listIndex , int value , int remainingSecond )
		{
			m_networkSender.DebugUnitBpChange( playerIndex , listIndex , value , remainingSecond );
		}

		/// <summary>
		/// 対象のユニットBaseBP調整
		/// </summary>
		public void DebugUnitBaseBpChange( int playerIndex , int listIndex , int value , int remainingSecond )
		{
			m_networkSender.DebugUnitBaseBpChange( playerIndex , listIndex , value , remainingSecond );
		}

		/// <summary>
		/// ジョーカーを2枚ストアに追加
		/// </summary>
		public void DebugAddJoker( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugAddJoker( playerIndex , remainingSecond );
		}

		/// <summary>
		/// ジョーカーのIDを変更
		/// </summary>
		public void DebugJokerId( int playerIndex , int value , int remainingSecond )
		{
			m_networkSender.DebugJokerId( playerIndex , value , remainingSecond );
		}

		/// <summary>
		/// ジョーカーの表示IDを変更
		/// </summary>
		public void DebugJokerCustomId( int playerIndex , int value , int remainingSecond )
		{
			m_networkSender.DebugJokerCustomId( playerIndex , value , remainingSecond );
		}

		/// <summary>
		/// 手札をドロー
		/// </summary>
		public void DebugHandDraw( int playerIndex , int num , int remainingSecond )
		{
			m_networkSender.DebugHandDraw( playerIndex , num , remainingSecond );
		}

		/// <summary>
		/// すべての手札を除外
		/// </summary>
		public void DebugHandClear( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugHandClear( playerIndex , remainingSecond );
		}

		/// <summary>
		/// すべてのユニットを除外
		/// </summary>
		public void DebugUnitClear( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugUnitClear( playerIndex , remainingSecond );
		}

		/// <summary>
		/// すべてのトリガーゾーンを除外
		/// </summary>
		public void DebugTriggerZoneClear( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugTriggerZoneClear( playerIndex , remainingSecond );
		}

		/// <summary>
		/// ストアを最大にする
		/// </summary>
		public void DebugCpMax( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugCpMax( playerIndex , remainingSecond );
		}

		/// <summary>
		/// ストアから全て消失
		/// </summary>
		public void DebugCpZero( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugCpZero( playerIndex , remainingSecond );
		}

		/// <summary>
		/// LPを最大にする
		/// </summary>
		public void DebugLPMax( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugLPMax( playerIndex , remainingSecond );
		}

		/// <summary>
		/// LPに最大値の1/2のダメージ
		/// </summary>
		public void DebugLpDamage( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugLpDamage( playerIndex , remainingSecond );
		}

		/// <summary>
		/// 使用可能なジョーカーを最大に
		/// </summary>
		public void DebugJokerMax( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugJokerMax( playerIndex , remainingSecond );
		}

		/// <summary>
		/// ストアに存在しているジョーカーを削除
		/// </summary>
		public void DebugJokerZero( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugJokerZero( playerIndex , remainingSecond );
		}

		/// <summary>
		/// 考慮中ON / 終了でOFF
		/// </summary>
		public void DebugTimerLock( int playerIndex , int remainingSecond )
		{
			m_networkSender.DebugTimerLock( playerIndex , remainingSecond );
		}

		/// <summary>
		/// コマンド送信数のチェック
		/// </summary>
		/// <param name="commandIndex"></param>
		/// <param name="data"></param>
		public void CheckParameter( int commandIndex , string data )
		{
			// commandIndex and data pass through unchanged; the result goes out separately through
			// CheckParameterResult.
			m_networkSender.ParameterCheck( commandIndex , data );
		}

		/// <summary>
		/// 結果送信
		/// </summary>
		public void CheckParameterResult( int result )
		{
			m_networkSender.ParameterCheckResult( result );
		}

		/// <summary>
		/// 最初の1ターン目で毎回おなじ乱数を選んでいないかチェックする
		/// </summary>
		/// <param name="firstSeed"></param>
		public void CheckFirstSeed( int firstSeed )
		{
			// The seed is sent with no time argument, and so are the freeze calls below.
			m_networkSender.CheckFirstSeed( firstSeed );
		}


		/// <summary>
		/// デバッグコマンド関係を続けて表示するための時間を設定する
		/// </summary>
		public void FreezeTime()
		{
			// FreezeTime, UnFreezeTime and UnFreezeResponse only forward to the sender. The Freeze
			// flag that SendMulligan checks lives in BattleServer's OtherInfo, and these methods
			// do not set it.
			m_networkSender.FreezeTime();
		}

		/// <summary>
		/// デバッグコマンド関係を続けて表示するための時間を解除する
		/// </summary>
		public void UnFreezeTime()
		{
			m_networkSender.UnFreezeTime();
		}

		/// <summary>
		/// デバッグコマンド関係を続けて表示するための時間を設定終了
		/// </summary>
		public void UnFreezeResponse()
		{
			m_networkSender.UnFreezeResponse();
		}

		/// <summary>
		/// マリガン回数のチェック
		/// </summary>
		/// <param name="num"></param>
		public void CheckMulliganNum( int num )
		{
			// num is forwarded as given, with no time argument.
			m_networkSender.CheckMulliganNum( num );
		}
		#endregion
	}
}
