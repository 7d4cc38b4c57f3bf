/*
 * Server-side battle tasks, each built on Entry, Exec and Leave. A task usually queues its
 * successor with AddTaskInterruptBehind, so the flow runs Initialize → deck entry → battle entry,
 * mulligan → battle start, and overclock → event check → overclock ability. All of them share
 * battle state through the BattleServer.Instance and SingletonMonoBehaviour singletons rather than
 * through fields passed between tasks. ServerTaskResult is the longest: it decides the outcome,
 * reports it, waits on network callbacks with timed resends, and finally clears the task queue.
 */
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;

namespace Battle.Server
{
	/// <summary>
	/// Copies both players' battle data into the server player records and starts loading unit
	/// voices for every deck card. It creates the CPU AI when needed, then queues
	/// ServerTaskBattleEntry.
	/// </summary>
	public class ServerTaskDeckEntry : ServerTaskBase
	{
		/// <summary>
		/// Only the voice loader's completion callback sets this to true; Exec returns it, so the
		/// task waits here until loading finishes.
		/// </summary>
		private bool							m_UnitVoiceLoad;
		/// <summary>
		/// Filled by both SetPlayer calls, so it holds both decks in one list; index i matches
		/// m_uCardId[i].
		/// </summary>
		private List<ICard>						m_ICardList		= new List<ICard>();
		private List<uint>						m_uCardId		= new List<uint>();

		public ServerTaskDeckEntry()
		{
		}

		protected override bool Entry()
		{
			// Debug log line (the text reads "deck registration").
			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("デッキ登録:" + m_PlayerId);
			// Both SetPlayer calls must run before the Load call below, because they fill the
			// lists that Load receives.
			SetPlayer(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.MyPlayer);
			SetPlayer(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.OpponentPlayer);

			// Reset before the coroutine starts, so a value left over from an earlier run cannot
			// end Exec early.
			m_UnitVoiceLoad = false;

			// m_ICardList is passed as the list object itself, while m_uCardId is copied into an
			// array at this moment.
			SingletonMonoBehaviour<UnitVoiceGenerator>.Instance.StartCoroutine( SingletonMonoBehaviour<UnitVoiceGenerator>.Instance.Load( m_ICardList, m_uCardId.ToArray(),
				() => { m_UnitVoiceLoad = true; }));

			// The AI is only created offline (MageNetwork false) and only in BATTLE player mode;
			// otherwise the opponent is not driven locally.
			if (
				!GameManager.Instance.MageNetwork
				&&
				SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.BATTLE
				)
			{
				CreateAI();
			}

			return true;
		}

		protected override bool Exec()
		{
			return m_UnitVoiceLoad;
		}

		protected override bool Leave()
		{
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskBattleEntry());
			return true;
		}

		/// <summary>
		/// Finds the server player by the turn stored in the battle data, then copies name, agent,
		/// deck name and joker data into it. It builds a ServerDeck from the deck and gold card
		/// lists and uses that deck to set up the library.
		/// </summary>
		private void SetPlayer( General.BattleData.BattlePlayer playerInfo )
		{
			ServerPlayerInfo	player = BattleServer.Instance.BattleInfo.GetTurnPlayer( playerInfo.Turn );

			player.SetUserName( playerInfo.Name );
			player.SetAgentId( playerInfo.AgentId );

			player.BaseDeck.SetName( playerInfo.DeckName );

			player.JokerInfo.Initialize( playerInfo.AgentId, playerInfo.CustomId, playerInfo.JokerLevel );

			// Duplicate card ids are kept, so a deck holding three copies of a card adds three
			// entries to each list.
			for( int i = 0; i < playerInfo.DeckCards.Count; i++ )
			{
				// Ids are stored as int in the battle data and cast to uint here and on the next
				// line.
				m_ICardList.Add( General.BaseCardInfoDB.GetInfo( new CardID( (uint)playerInfo.DeckCards[i], false ) ) );
				m_uCardId.Add( (uint)playerInfo.DeckCards[i] );
			}

			ServerDeck	deck = new ServerDeck();
			deck.Initialize( playerInfo.DeckCards.ToArray(), playerInfo.GoldCards.ToArray() );

			player.SetBaseDeck( deck );
			// This reads player.BaseDeck, so it must come after SetBaseDeck; otherwise the library
			// would be built from the previous deck.
			player.LibraryInfo.Initialize( player.Turn, player.BaseDeck.Cards, player.BaseDeck.GoldCards );
		}

		/// <summary>
		/// Takes the CPU definition from the scene's manager object that matches the battle mode.
		/// EVENT, FRIEND and ROOM only log (the text reads "should not be called"), and any mode
		/// not listed also leaves cpu null.
		/// </summary>
		private void CreateAI()
		{
			General.CPUInfo	cpu = null;
			switch( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode )
			{
				case General.GameDataManager.eBattleMode.EVENT:
				case General.GameDataManager.eBattleMode.FRIEND:
				case General.GameDataManager.eBattleMode.ROOM:
					Debug.Log("呼ばれちゃいけないやつ");
					break;

				case General.GameDataManager.eBattleMode.RANK:
					cpu = GameObject.FindObjectOfType<BattleManagerRankMatch>().CPU;
					break;

				case General.GameDataManager.eBattleMode.CASUAL:
					cpu = GameObject.FindObjectOfType<BattleManagerCasualMatch>().CPU;
					break;

				case General.GameDataManager.eBattleMode.CPU:
					cpu = GameObject.FindObjectOfType<BattlemanagerCPU>().CPU;
					break;

				case General.GameDataManager.eBattleMode.LOCAL_CPU:
					cpu = GameObject.FindObjectOfType<BattleManagerLocalCPU>().CPU;
					break;

                case General.GameDataManager.eBattleMode.STORY:
					cpu = GameObject.FindObjectOfType<BattleManagerStory>().CPU;
					break;

				case General.GameDataManager.eBattleMode.TUTORIAL:
					cpu = GameObject.FindObjectOfType<BattleManagerTutorial>().CPU;
					break;
			}

			// With a null cpu no AI is made, so ServerTaskCPUCommand later ends at once because no
			// AI exists.
			if( cpu != null )
			{
				BattleServer.Instance.CPUManager.CreateAI( cpu.AiScript );
			}
		}
	}

	/// <summary>
	/// First task in the chain. It resets progress, tells the battle manager, then sends an
	/// initialize action and queues deck entry.
	/// </summary>
	public class ServerTaskInitialize : ServerTaskBase
	{
		public ServerTaskInitialize()
		{
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			ServerBattleInfo	battle = BattleServer.Instance.BattleInfo;
			ServerProgressInfo	progress = battle.ProgressInfo;

			// Starting state: round 1, not the final round, first player's turn, Setup phase.
			progress.SetRound( 1 );
			progress.SetIsFinalRound( false );
			progress.SetTurn( Turn.First );
			progress.SetGameState( Battle.EGamePhase.Setup );

			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("初期化");

			BattleServer.Instance.BattleManager.OnInitialize();

			return true;
		}

		protected override bool Leave()
		{
			// CreateAction runs in Leave, after Exec has updated progress, so the action carries
			// the round 1 / Setup state.
			BattleServer.Instance.ActionManagerServer.AddAction( CreateAction(), false );

			// Deck entry is queued after the initialize action has been added.
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskDeckEntry());
			return true;
		}

		ActionInfoInitialize CreateAction()
		{
			ServerBattleInfo	battle = BattleServer.Instance.BattleInfo;

			return 	new ActionInfoInitialize
					( battle.ProgressInfo
					, battle.MyPlayer
					, battle.OpponentPlayer
					);
		}
	}

	/// <summary>
	/// Handles one mulligan message for one player. First deals the opening hand, Done redeals
	/// after a redraw choice, and End marks that player finished. When both players have finished,
	/// Leave starts the battle.
	/// </summary>
	public class ServerTaskMulligan : ServerTaskBase
	{
		private ServerBattleInfo						m_Battle;
		private ServerPlayerInfo						m_Player;
		/// <summary>
		/// Cards drawn by this instance. Leave forwards them in the opponent's draw action.
		/// </summary>
		private List<ServerCardInfo>					m_DrawList		= new List<ServerCardInfo>();

		public enum ECallState
		{
			/// <summary>
			/// 初回
			/// </summary>
			First,
			
			/// <summary>
			/// 引き直しを選択した
			/// </summary>
			Done,
			
			/// <summary>
			/// マリガン終了
			/// </summary>
			End,
		}
		
		private ECallState	m_CallState;

		/// <summary>
		/// sendPlayer is the player index the message came from; the state selects which branch
		/// Entry and Exec take.
		/// </summary>
		public ServerTaskMulligan(int sendPlayer, ECallState state)
		{
			m_PlayerId					= sendPlayer;
			m_CallState					= state;
		}

		protected override bool Entry()
		{
			m_Battle						= BattleServer.Instance.BattleInfo;
			m_Player						= m_Battle.PlayerInfo( m_PlayerId );
			
			// マリガン終了していたら即座にバトル開始
			if ( m_Battle.OtherInfo.IsMulliganEnd )
			{
				TaskStateChange(TaskState.End);
			}
		
			// Only the First branch switches the phase to Mulligan. Done and First both call the
			// rival connection check, with 0 for a redraw and 5 for the first deal.
			if ( m_Battle.Settings.IsMulligan )
			{
				if ( m_CallState == ECallState.Done )
				{
					SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("引き直し："+m_PlayerId);
					BattleServer.Instance.Listener.RivalConnectionCheck(m_PlayerId, ConnectionCheck.RivalConnection.EType.Mulligan, 0f);
				}
				else if( m_CallState == ECallState.First )
				{
					m_Battle.ProgressInfo.SetGameState(EGamePhase.Mulligan);
					SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("マリガン開始："+m_PlayerId);
					BattleServer.Instance.Listener.RivalConnectionCheck(m_PlayerId, ConnectionCheck.RivalConnection.EType.Mulligan, 5f );
				}
				else if( m_CallState == ECallState.End )
				{
					SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("マリガン終了："+m_PlayerId);
					// Marks this player's mulligan as ended and answers the listener, then
					// requests Leave so no hand is dealt.
					BattleServer.Instance.BattleInfo.OtherInfo.SetIsMulliganEnd(m_PlayerId, true);
					BattleServer.Instance.Listener.ReceiveResponse(m_PlayerId);
					TaskStateChange(TaskState.Leave);
				}
			}
			else
			{
				// When mulligan is turned off, the player is marked ended right away; Exec then
				// deals the hand through the no-mulligan branch.
				BattleServer.Instance.BattleInfo.OtherInfo.SetIsMulliganEnd(m_PlayerId, true);
			}

			return true;
		}

		protected override bool Exec()
		{
			// 選択または引き直しがきたら
			if( m_CallState == ECallState.First || m_CallState == ECallState.Done )
			{
				// 引く枚数

				int num =
					m_Player.Turn == Turn.First
					? BattleServer.Instance.BattleInfo.Settings.FirstHandNumFirst
					: BattleServer.Instance.BattleInfo.Settings.FirstHandNumFirstSecond;

				// Mulliganありの場合
				if( m_Battle.Settings.IsMulligan )
				{
					// The current hand goes through HandInfo.Mulligan with the library before the
					// reshuffle and redraw below. The draw count comes from the turn:
					// FirstHandNumFirst for the first player, FirstHandNumFirstSecond otherwise.
					m_Player.HandInfo.Mulligan(m_Player.LibraryInfo);

					// The shuffle is skipped only for the first deal in TUTORIAL mode.
					// TUTORIAL+First gives false, TUTORIAL+Done gives true, and every other mode
					// gives true, so the tutorial opening hand comes from the library's existing
					// order.
					if(
						SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode != General.GameDataManager.eBattleMode.TUTORIAL
						||
						SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.TUTORIAL && m_CallState != ECallState.First
					)
					{
						// Each side's library is shuffled with the next value from its own
						// BattleRandom stream: self for the server's own player, opponent
						// otherwise.
						if( m_Player.Turn == m_Battle.MyPlayer.Turn )
						{
							m_Player.LibraryInfo.Shuffle( SingletonMonoBehaviour<BattleRandom>.Instance.SelfShuffleNext() );

							if( m_CallState == ECallState.Done )
							{
								// The mulligan mission counts only redraws by the server's own
								// player, not the first deal.
								BattleServer.Instance.Mission.DoMulligan();
							}
						}
						else
						{
							m_Player.LibraryInfo.Shuffle( SingletonMonoBehaviour<BattleRandom>.Instance.OpponentShuffleNext() );
						}
					}

					m_DrawList.AddRange( m_Player.DrawCard( num ) );

					for (int i = 0; i < m_DrawList.Count; i++)
					{
						// Every card drawn by this instance is flagged as in use.
						m_DrawList[i].SetIsUse(true);
					}
				}
				// Mulliganボタンを押すと同時に手札が配られる場合
				else
				{
					m_DrawList.AddRange( m_Player.DrawCard( num ) );
					// With mulligan off, the hand is announced at once as a normal hand draw.
					BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoHandDraw( m_Player.Index, m_DrawList, m_Player ), false );
				}
			}
			return true;
		}

		protected override bool Leave()
		{
			// 双方のマリガンが終了したら
			if( BattleServer.Instance.BattleInfo.OtherInfo.IsMulliganEnd )
			{
				// Debug log line (the text reads "both players finished mulligan").
				SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("両プレイヤーマリガン終了");

				BattleServer.Instance.BattleManager.OnMulliganEnd();
				// The battle start task is queued only once the shared flag reports that both
				// players have ended.
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskBattleStart());
			}
			// マリガン終了ではない＝選択時か引き直し時
			else if( m_CallState != ECallState.End && BattleServer.Instance.BattleInfo.Settings.IsMulligan )
			{
				// サーバーが持つMyPlayerか
				if( m_PlayerId == BattleServer.Instance.BattleInfo.MyPlayer.Index )
				{
					// The own player gets a selection action carrying the hand, library and
					// progress. Only the First call also fires OnMulliganStart.
					SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("マリガンチェック："+m_PlayerId);
					BattleServer.Instance.ActionManagerServer.AddAction(
						new ActionInfoSelectMulligan(m_Player.HandInfo.CardList, m_Player.LibraryInfo, BattleServer.Instance.BattleInfo.ProgressInfo), false);

					if( m_CallState == ECallState.First && m_Player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index ){
						BattleServer.Instance.BattleManager.OnMulliganStart();
					}
				}
				else
				{
					// For the opponent, only the drawn cards are sent as a mulligan draw action.
					BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoMulliganHandDraw( m_Player.Index, m_DrawList, m_Player), false);
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Works out the final outcome and saves the score, then reports it: a server result, a
	/// tutorial step, or an immediate local end. It waits for callbacks, resending on a timer, and
	/// in Leave clears the task queue and sends the result actions.
	/// </summary>
	public class ServerTaskResult : ServerTaskBase
	{
		/// <summary>
		/// A resend happens when more than 10 seconds pass since the last send. After the fourth
		/// resend, the next timeout (count 5 &gt; 4) ends with EndDisConnect.
		/// </summary>
		private static readonly float	ReSendInterval	= 10.0f;
		private static readonly int		RetryLimit		= 4;

		private ServerProgressInfo		m_Progress;
		private ServerPlayerInfo		m_MyPlayer;
		private ServerPlayerInfo		m_Oppoonet;

		private ResultType				m_ResultType;
		private Result					m_Result;

		private enum ExecState
		{
			Send,
			ResultCallBackWait,
			MissionCallBackWait,
		}

		private ExecState				m_ExecState;
		private float					m_SendTime;

		/// <summary>
		/// Win flags for the own and opposing player passed to ConfirmResult. Both stay false for a
		/// double KO.
		/// </summary>
		private bool					m_My;
		private bool					m_Op;
		/// <summary>
		/// Set by the mission callback; MissionCallBackWait finishes once it is true.
		/// </summary>
		private bool					m_MissionUpdate;

		private int						m_RetryCount;

		public ServerTaskResult( ResultType type )
		{
			m_ResultType				= type;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("リザルト開始");

			m_Progress				= BattleServer.Instance.BattleInfo.ProgressInfo;
			m_MyPlayer				= BattleServer.Instance.BattleInfo.MyPlayer;
			m_Oppoonet				= BattleServer.Instance.BattleInfo.OpponentPlayer;
			

			// Guard: the task is only valid in the Result phase. Otherwise it logs (the text reads
			// "result task called outside result") and requests End.
			if( m_Progress.GameState != EGamePhase.Result )
			{
				Debug.Log("リザルトじゃないのにリザルトタスクが呼ばれた");
				TaskStateChange(TaskState.End);
				return true;
			}
			// The option settings object is hidden for the rest of the result flow.
			BattleObjects.Get(EObject.OptionSettings).gameObject.SetActive( false );

			BattleServer.Instance.Mission.GameEnd();

			m_RetryCount			= 0;
			
						m_ExecState				= ExecState.Send;
			return true;
		}

		protected override bool Exec()
		{
			switch( m_ExecState )
			{
				case ExecState.Send:
				{
					// Win is the default for any result type not matched below.
					m_Result								= Result.Win;

					if( m_ResultType == ResultType.KO )
					{
						// If both LP are 0, the type becomes DoubleKO and the result is Lose.
						if( m_MyPlayer.Lp == 0 && m_Oppoonet.Lp == 0 )
						{
							m_ResultType					= ResultType.DoubleKO;
							m_Result						= Result.Lose;
						}
						else
						{
							m_Result						= IsLpWin();
						}
					}
					else if( m_ResultType == ResultType.RoundLimit )
					{
						m_ResultType						= ResultType.RoundLimit;

						// A round-limit tie goes to the second player. For example, with both at 5
						// LP and the own turn Second, the result is Win; with the own turn First,
						// it is Lose.
						if( m_MyPlayer.Lp == m_Oppoonet.Lp )
						{
							m_Result						= m_MyPlayer.Turn == Turn.Second ? Result.Win : Result.Lose;
						}
						else
						{
							m_Result						= IsLpWin();
						}
					}
					else if( m_ResultType == ResultType.Surrender || m_ResultType == ResultType.DisConnection )
					{
						// Surrender and disconnection are also decided by LP only; equal LP gives
						// Lose because IsLpWin uses a strict comparison.
						m_Result							= IsLpWin();
					}

					m_My									= false;
					m_Op									= false;

					if( m_ResultType != ResultType.DoubleKO )
					{
						m_My								= m_Result == Result.Win;
						m_Op								= !( m_Result == Result.Win );
					}

					// The state is set before any send, so the callbacks and the resend check
					// below see ResultCallBackWait.
					m_ExecState	= ExecState.ResultCallBackWait;

					// The score is saved from the local outcome before any server reply can change
					// m_Result.
					ScoreSave();

					if( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.TUTORIAL )
					{
						// Only a tutorial win on a step beyond the last completed one is reported.
						// Replays and losses end locally.
						if(
							m_Result == Result.Win
							&&
							Alralin.Modules.Managers.UserDataManager.Instance.Tutorial.LastCompletedStep < SingletonMonoBehaviour<General.GameDataManager>.Instance.SelectTutorialBattleNo
						)
						{
							SendResultTutorial();
						}
						else
						{
							EndResult();
						}
					}
					else
					{
						// In CPU mode and online modes the result is sent. LOCAL_CPU and
						// non-BATTLE player modes end without a server call.
						if( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.BATTLE )
						{
							if( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CPU )
							{
								SendResult();
							}
							else if( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.LOCAL_CPU )
							{
								EndResult();
							}
							else
							{
								SendResult();
							}
						}
						else
						{
							EndResult();
						}
					}

							BattleServer.Instance.TaskManager.Lock();
					break;
				}

				case ExecState.ResultCallBackWait:
					// EndResult or an error callback has set a final phase, so the wait is over.
					if( m_Progress.GameState == EGamePhase.End || m_Progress.GameState == EGamePhase.EndDisConnect )
					{
						return true;
					}

					// m_SendTime is refreshed by every send, so each of the 10-second intervals is
					// measured from the latest attempt.
					if( UnityEngine.Time.time - m_SendTime > ReSendInterval )
					{
						SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.m_PublicLog += "Retry\n";

						++m_RetryCount;
						if( m_RetryCount > RetryLimit )
						{
							m_Progress.SetGameState(EGamePhase.EndDisConnect);
							return true;
						}

						// The connection check resends before the result request is issued again
						// on the same path as the first send.
						BattleServer.Instance.ConnectionCheck.Resend();

						if(
							SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.TUTORIAL
						)
						{
							SendResultTutorial();
						}
						else
						{
							SendResult();
						}
					}
					break;

				case ExecState.MissionCallBackWait:
					if( m_MissionUpdate )
					{
						return true;
					}
					break;
			}

			// Returning false keeps the task in Exec while it waits.
			return false;
		}

		protected override bool Leave()
		{
			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.SetResult( m_ResultType, m_Result );
			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.LogOutPut();

			SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("リザルト終了");

			// The whole task queue is cleared before the result actions are queued, so no task
			// left behind runs after the result.
			BattleServer.Instance.TaskManager.Clear();
		
			CreateAction();

			return true;
		}

		private void SendResult()
		{
			m_SendTime = UnityEngine.Time.time;

			// Sends both win flags and the current round from BattleContext; ConfirmedResult
			// receives the reply.
			GameManager.Instance.ConfirmResult(
				m_My,
				m_Op,
				SingletonMonoBehaviour<BattleContext>.Instance.Progress.Round,
				ConfirmedResult
			);
		}

		private void SendResultTutorial()
		{
			m_SendTime								= UnityEngine.Time.time;

			UserDataManager.Instance.Tutorial.CompleteStep( SingletonMonoBehaviour<General.GameDataManager>.Instance.SelectTutorialBattleNo, ConfirmeResultTutorial );
		}

		/// <summary>
		/// Moves into the mission wait and asks for the mission update; ConfirmeMission ends it.
		/// </summary>
		private void CallMission()
		{
			m_MissionUpdate							= false;
			m_ExecState								= ExecState.MissionCallBackWait;
			BattleServer.Instance.Mission.UpdateMission( ConfirmeMission);
		}

		/// <summary>
		/// Ignores late replies once the mission wait has started, for example after a resend. An
		/// error ends the battle as EndDisConnect. On success it stores the close-application
		/// status, may replace the result with the server's, then updates missions.
		/// </summary>
		private void ConfirmedResult(System.Exception error)
		{
			if (m_ExecState == ExecState.MissionCallBackWait)
			{
				// 両プレイヤーが通信ロストした場合もあり得る
				return;
			}

			if (error != null)
			{
				UnityEngine.Debug.Log(error.Message);
					SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.m_PublicLog += "ConfirmedResult error\n"+error.Message;
					m_Progress.SetGameState(EGamePhase.EndDisConnect);
			}
			else
			{
				General.GameDataManager.SaveCloseApplicationSupportStatus( General.CloseApplicationSupport.Status.BATTLE, false );

				if
				(
					SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.STORY
					||
					SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CASUAL
					||
					SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.FRIEND
					||
					SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.ROOM
				) {
					// Only STORY, CASUAL, FRIEND and ROOM store the BATTLE_RESULT status.
					General.GameDataManager.SaveCloseApplicationSupportStatus( General.CloseApplicationSupport.Status.BATTLE_RESULT, true );
				}

				if (GameManager.Instance.GameResult != null)
				{
					// When the server returns a game result, its Won flag overrides the locally
					// computed result.
					m_Result = GameManager.Instance.GameResult.Won ? Result.Win : Result.Lose;
				}
				CallMission();
			}
		}

		private void ConfirmeResultTutorial(Alralin.Modules.Data.interfaces.ITutorialComplete reward, System.Exception error)
		{
			// A reply that arrives after the battle has already ended is ignored.
			if ( m_Progress.GameState == EGamePhase.End)
			{
				// 両プレイヤーが通信ロストした場合もあり得る
				return;
			}

			if (error != null)
			{
				UnityEngine.Debug.Log(error.Message);
				SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.m_PublicLog += "ConfirmeResultTutorial error\n" + error.Message ;
				m_Progress.SetGameState(EGamePhase.EndDisConnect);
			}
			else
			{
				EndResult();
			}
		}

		/// <summary>
		/// Called when the mission update completes. It releases MissionCallBackWait and ends the
		/// battle.
		/// </summary>
		private void ConfirmeMission()
		{
			m_MissionUpdate				= true;

			EndResult();
		}

		private void EndResult()
		{
			// 全バトル終わり
			m_Progress.SetGameState(EGamePhase.End);
		}

		/// <summary>
		/// Strict comparison: equal LP counts as Lose.
		/// </summary>
		private Result IsLpWin()
		{
			return m_MyPlayer.Lp > m_Oppoonet.Lp ? Result.Win : Result.Lose;
		}

		private void ScoreSave()
		{
			General.ScoreManager	score = SingletonMonoBehaviour<General.GameDataManager>.Instance.Score;

			ServerCounter	counter = BattleServer.Instance.BattleInfo.Counter;
			score.RemainSecond = counter.ResultRemainSecond;
			// Rounds left out of 10; for example, ending in round 7 stores 3.
			score.RemainRound = 10 - m_Progress.Round;
			score.KillNum = counter.ResultKillNum;
			score.BattleNum = counter.ResultBattleNum;
			score.Damage = counter.ResultDamage;
			score.Life = m_MyPlayer.Lp;

			score.DrawJokerCard = m_MyPlayer.JokerInfo.IsDraw;
			score.UseJokerCard = counter.ResultUseJokerCard;
			score.OverClockNum = counter.ResultOverClockNum;
			// A new list is created and filled, so the score does not hold the counter's own
			// collection.
			score.AbilityNum = new List<int>();
			score.AbilityNum.AddRange( counter.ResultAbilityNum );
		}

		/// <summary>
		/// Order matters: the result action is queued first, then the manager is notified, then the
		/// result-end action is queued.
		/// </summary>
		private void CreateAction()
		{
			BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoResult( m_ResultType, m_Result, m_Progress, m_MyPlayer, m_Oppoonet ), false );
			BattleServer.Instance.BattleManager.OnResult( m_Result == Result.Win );
			BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoResultEnd( m_Result ), false );
		}
	}

	/// <summary>
	/// Drives the opponent AI: each Exec performs at most one AI action until none remain. It may
	/// adjust a full hand if nothing was played, then reports the turn end.
	/// </summary>
	public class ServerTaskCPUCommand : ServerTaskBase
	{
		private ServerPlayerInfo			m_Player;
		private int							m_ActionCount;

		/// <summary>
		/// Pause tokens. While any remain, Exec does nothing. List.Remove drops only one
		/// occurrence, so a number locked twice needs two releases.
		/// </summary>
		private List<int>					m_LockNumber		= new List<int>();

		public ServerTaskCPUCommand()
		{
			// The opponent is fixed when the task is constructed, not when it runs.
			m_Player						= BattleServer.Instance.BattleInfo.OpponentPlayer;
			m_PlayerId						= m_Player.Index;
			m_ActionCount					= 0;
		}

		public int ActionCount{ get { return m_ActionCount; } }

		public void Lock( int number )
		{
			m_LockNumber.Add( number );
		}

		public void LockRelease( int number )
		{
			m_LockNumber.Remove( number );
		}

		protected override bool Entry()
		{
			// With no AI created, the task requests End right away.
			if( !BattleServer.Instance.CPUManager.IsExist() )
			{
				Debug.Log("AIが作られていない");
				TaskStateChange(TaskState.End);
				return false;
			}

			BattleServer.Instance.CPUManager.InitAction();
			BattleServer.Instance.CPUManager.InitHandAdjust();

			return true;
		}

		protected override bool Exec()
		{
			// 強制無効フラグがあったらきこーるしない
			if( BattleServer.Instance.BattleInfo.CPUInvalidation ){
				return true;
			}
			
			if( m_LockNumber.Count > 0 )
			{
				return false;
			}

			// A successful action is counted, and returning false lets the next Exec try another
			// action.
			if( BattleServer.Instance.CPUManager.Action( this ) )
			{
				++m_ActionCount;
				return false;
			}
			else if( m_ActionCount == 0 )
			{
				// Hand adjustment is only tried when the AI took no action this turn and the hand
				// holds exactly BattleDefine.NumHandCards cards.
				if( m_Player.HandInfo.CardList.Count == BattleDefine.NumHandCards && BattleServer.Instance.CPUManager.HandAdjust( this ) )
				{
					return false;
				}
			}

			return true;
		}

		protected override bool Leave()
		{
			// The turn end is reported with the time still left on the turn-end checker, in
			// hundredths of a second.
			int	remainingCentiSecond = SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond;

			BattleServer.Instance.Listener.OnServerTurnEnd( m_Player.Index, remainingCentiSecond, null );

			return true;
		}
	}

	/// <summary>
	/// Forwards one event timing to the battle manager.
	/// </summary>
	public class ServerTaskEventCheck : ServerTaskBase
	{
		private EventDefine.Timing		m_Timing;

		public ServerTaskEventCheck( EventDefine.Timing timing )
		{
			m_Timing			= timing;
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			IBattleManager		bm = BattleServer.Instance.BattleManager;
			ServerCounter		ec = BattleServer.Instance.BattleInfo.Counter;

			switch( m_Timing )
			{
				case EventDefine.Timing.BattleStart:			bm.OnBattleStart();												break;
				case EventDefine.Timing.MulliganStart:			bm.OnMulliganStart();											break;
				case EventDefine.Timing.MulliganEnd:			bm.OnMulliganEnd();												break;
				case EventDefine.Timing.TurnStart:				bm.OnTurnStart();												break;
				case EventDefine.Timing.TurnEnd:				bm.OnTurnEnd();													break;
				case EventDefine.Timing.TurnChange:				bm.OnTurnChange();												break;
				// Counted timings pass the counter's current value, then increment it; the first
				// call passes 0 and leaves the counter at 1.
				case EventDefine.Timing.UnitSummmonAfter:		bm.OnUnitSummmonAfter(				ec.UnitSummmonAfter			++ );	break;
				case EventDefine.Timing.UnitSummmonAfterAll:	bm.OnUnitSummmonAfterAll(			ec.UnitSummmonAfterAll		++ ); 	break;
				case EventDefine.Timing.UnitEvolveAfter:		bm.OnUnitEvolveAfter(				ec.UnitEvolveAfter			++ ); 	break;
				case EventDefine.Timing.UnitEvolveAfterAll:		bm.OnUnitEvolveAfterAll(			ec.UnitEvolveAfterAll		++ ); 	break;
				case EventDefine.Timing.UnitBattleEndAfter:		bm.OnUnitBattleEndAfter(			ec.UnitBattleEndAfter		++ ); 	break;
				case EventDefine.Timing.UnitBlockBefore:		bm.OnUnitBlockBefore(				ec.UnitBlockBefore			++ ); 	break;
				case EventDefine.Timing.UnitBlockAfter:			bm.OnUnitBlockAfter(				ec.UnitBlockAfter			++ ); 	break;
				case EventDefine.Timing.UnitClockupAfter:		bm.OnUnitClockupAfter(				ec.UnitClockupAfter			++ ); 	break;
				case EventDefine.Timing.UnitOverClockAfter:		bm.OnUnitOverClockAfter(			ec.UnitOverClockAfter		++ ); 	break;
				case EventDefine.Timing.HandOverrideAfter:		bm.OnHandOverrideAfter(				ec.HandOverrideAfter		++ ); 	break;
				case EventDefine.Timing.TriggerSetAfter:		bm.OnTriggerSetAfter(				ec.TriggerSetAfter			++ );	break;
				case EventDefine.Timing.DrawJoker:				bm.OnDrawJoker(						ec.DrawJoker				++ );	break;
				case EventDefine.Timing.UseJokerAfter:			bm.OnUseJokerAfter(					ec.UseJokerAfter			++ );	break;
				case EventDefine.Timing.TargetSelectBefore:		bm.OnTargetSelectBefore(			ec.TargetSelectBefore		++ );	break;
				case EventDefine.Timing.InterceptSelect:		bm.OnInterceptSelect(				ec.InterceptSelect			++ );	break;

				default:
					// Timings without a case only log (the text reads "timing not added").
					Debug.Log(m_Timing + " タイミングが追加されていない！！！！");
					break;
			}

			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}

	/// <summary>
	/// Overclocks one field unit and queues the overclock event check and the overclock ability
	/// right after it.
	/// </summary>
	public class ServerTaskUnitOverclock : ServerTaskBase
	{
		private int							m_UnitIndex;

		public ServerTaskUnitOverclock( int sendPlayer, int unitIndex )
		{
			m_PlayerId						= sendPlayer;
			m_UnitIndex						= unitIndex;
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			ServerPlayerInfo	player		= BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
			ServerUnitInfo		unit		= player.FieldInfo.GetUnit( m_UnitIndex );

			if( unit != null )
			{
				// Nothing happens if the slot is empty, the unit cannot overclock, or it is dead.
				if( unit.IsOverClockOk() && !unit.IsDead )
				{
					ServerTaskBase		now					= this;
					ServerTaskBase		task				= null;

					unit.OverClock();
					BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoUnitOverClock( ActionInfoUnitOverClock.Label.Summons, player.Index, unit.Index, unit ), false );

					// オーバークロック時アビリティ
					task							= new ServerTaskEventCheck( EventDefine.Timing.UnitOverClockAfter );
					// Each new task is inserted behind the previous one ("now" moves forward), so
					// the order is this task, then the event check, then the ability task.
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind( now, task );
					now								= task;

					task							= new ServerTaskAbilityOverclock( m_PlayerId, unit.CardHandle );
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind( now, task );
					now								= task;
					
				}
			}

			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
