/*
 * Records one battle (setup values, both players' decks, an ordered command list and a result) as
 * a JsonUtility-serializable object, and converts it to and from JSON. A log is filled in one of
 * two ways: piece by piece through SetInitParam, AddPlayer, AddCommand and SetResult, or all at
 * once by IReplayToData, which translates a server replay. DataToJson serializes the log and also
 * writes it to a file under LogPath. JsonToData turns such text back into a log. The four nested
 * section objects are created by the constructor and shared through read-only properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// Serialized by JsonUtility, which writes only the serialized private fields below, so the
	/// property getters add nothing to the JSON.
	/// </summary>
	[Serializable]
	public class BattleLogData
	{
		/// <summary>
		/// バトルログに記録される初期化のデータ
		/// </summary>
		[Serializable]
		public class LogDataInit
		{
			// ------------------------------------		
			// メンバ変数
			[SerializeField] private int iMode = -1;	// 記録されたモード
			/// <summary>
			/// IReplayToData fills this from the replay's seed.
			/// </summary>
			[SerializeField] private int iSeed = -1;	// 記録された乱数シード
			/// <summary>
			/// IReplayToData stores 0 when the viewpoint player moved first and 1 otherwise. The
			/// constructor sets 0, not the initializer's -1.
			/// </summary>
			[SerializeField] private int iMyTurn = -1;	// 自分側のターン
			[SerializeField] private float fCardRevision = 0f;	// 戦闘に使われたカードバージョン
			[SerializeField] private string sGameId = string.Empty;	// 記録されたゲームID
			[SerializeField] private string sSHA = string.Empty;	// 記録された02
			// メソッド
			public LogDataInit()
			{
				this.iMode = -1;
				this.iSeed = -1;
				this.iMyTurn = 0;
				this.fCardRevision = 0f;
				this.sGameId = string.Empty;
				this.sSHA = string.Empty;
			}
			public int Mode { get { return this.iMode; } }
			public int Seed { get { return this.iSeed; } }
			public int MyTurn { get { return this.iMyTurn; } }
			public float CardRevision { get { return this.fCardRevision; } }
			public string GameId { get { return this.sGameId; } }
			public string SHA { get { return this.sSHA; } }
			/// <summary>
			/// Overwrites all six values together without checking them. Calling it again replaces
			/// the earlier setup.
			/// </summary>
			public void SetData(int mode, int seed, int myTurn, float cardRevision, string gameId, string sha)
			{
				this.iMode = mode;
				this.iSeed = seed;
				this.iMyTurn = myTurn;
				this.fCardRevision = cardRevision;
				this.sGameId = gameId;
				this.sSHA = sha;
			}
		}


		/// <summary>
		/// バトルログに記録されるプレイヤーのデータ
		/// </summary>
		[Serializable]
		public class LogDataPlayers
		{
			/// <summary>
			/// バトルログに記録される選手に関するデータ
			/// </summary>
			[Serializable]
			public class LogDataPlayer
			{
				// ------------------------------------		
				// メンバ変数
				[SerializeField] private int iPlayerId = -1;	// プレイヤーID							
				[SerializeField] private int iUserId = -1;	// サーバーユーザーID
				[SerializeField] private int iAgentId = -1;	// エージェントID
				[SerializeField] private int iJokerCustomId = -1;// ジョーカーカスタムID
				[SerializeField] private int iJokerLv = -1;		// ジョーカーレベル
				[SerializeField] private string sPlayerName = string.Empty;	// プレイヤー名
				[SerializeField] private string sDeckName = string.Empty;	// デッキ名
				/// <summary>
				/// Holds one card id per copy, so a card held three times appears three times (see
				/// the expansion in IReplayToData).
				/// </summary>
				[SerializeField] private List<int> aDeck = new List<int>();	// デッキのカードデータ
				[SerializeField] private List<int> aGoldCards = new List<int>();	// 金カードの位置

				// メソッド
				public LogDataPlayer(int playerId, int userId, int agentId, int jokerCustomId, int jokerLv, string playerName, string deckName, List<int> deck, List<int> goldCards)
				{
					this.iPlayerId = playerId;
					this.iUserId = userId;
					this.iAgentId = agentId;
					this.iJokerCustomId = jokerCustomId;
					this.iJokerLv = jokerLv;
					this.sPlayerName = playerName;
					this.sDeckName = deckName;
					// The entries are copied into this object's own list, so later changes to the
					// caller's list do not reach the log. A null deck or goldCards makes AddRange
					// throw.
					this.aDeck.Clear();
					this.aDeck.AddRange(deck);
					this.aGoldCards.Clear();
					this.aGoldCards.AddRange(goldCards);
				}
				public int PlayerId { get { return this.iPlayerId; } }
				public int UserId { get { return this.iUserId; } }
				public int AgentId { get { return this.iAgentId; } }
				public int JokerCustomId { get { return this.iJokerCustomId; } }
				public int JokerLv { get { return this.iJokerLv; } }
				public string PlayerName { get { return this.sPlayerName; } }
				public string DeckName { get { return this.sDeckName; } }
				/// <summary>
				/// Returns the stored list itself, so changes made by callers change the log.
				/// </summary>
				public List<int> Deck { get { return this.aDeck; } }
				public List<int> GoldCards { get { return this.aGoldCards; } }
			}
			/// <summary>
			/// Order is meaningful. IReplayToData adds the viewpoint player first and the rival
			/// second, and BattleLogLoader.ViewText reads index 0 as 自分 and index 1 as 相手.
			/// </summary>
			[SerializeField] private List<LogDataPlayer> aPlayers = new List<LogDataPlayer>();
			// メソッド
			public LogDataPlayers() {}
			public List<LogDataPlayer> Players { get { return this.aPlayers; } }
			public void AddPlayer(LogDataPlayer value) { this.aPlayers.Add(value); }
		}


		/// <summary>
		/// バトルログに記録されるコマンドのデータ
		/// </summary>
		[Serializable]
		public class LogDataCommands
		{
			/// <summary>
			/// バトルログに記録されるコマンド1件に関するデータ
			/// </summary>
			[Serializable]
			public class LogDataCommand
			{
				// ------------------------------------		
				// メンバ変数
				[SerializeField] private int iCommandType = -1;	// コマンド種別
				/// <summary>
				/// BattleLogData.AddCommand code paths pass the list count at insertion time,
				/// giving 0, 1, 2 and so on with no gaps.
				/// </summary>
				[SerializeField] private int iIndex = -1;		// インデックス
				[SerializeField] private int iSendPlayer = -1;	// 送信プレイヤー
				/// <summary>
				/// Filled from the message's remainingSecond value when converting a replay.
				/// </summary>
				[SerializeField] private int iTime = -1;		// 送信時時間
				[SerializeField] private List<int> aParameters = new List<int>();	// パラメーター

				// メソッド
				public LogDataCommand(int command, int index, int sendPlayer, int time, List<int> parameters)
				{
					this.iCommandType = command;
					this.iIndex = index;
					this.iSendPlayer = sendPlayer;
					this.iTime = time;
					// The parameters are copied here too. A null list throws.
					this.aParameters.Clear();
					this.aParameters.AddRange(parameters);
				}
				public int CommandType { get { return this.iCommandType; } }
				public int Index { get { return this.iIndex; } }
				public int SendPlayer { get { return this.iSendPlayer; } }
				public int Time { get { return this.iTime; } }
				public List<int> Parameters { get { return this.aParameters; } }
			}
			/// <summary>
			/// Kept in the order commands were added, which is replay history order for
			/// IReplayToData.
			/// </summary>
			[SerializeField] private List<LogDataCommand> aCommands = new List<LogDataCommand>();
			// メソッド
			public LogDataCommands() {}
			public List<LogDataCommand> Commands { get { return this.aCommands; } }
			public void AddCommand(LogDataCommand value) { this.aCommands.Add(value); }
		}


		/// <summary>
		/// バトルログに記録されるリザルトのデータ
		/// </summary>
		[Serializable]
		public class LogDataResult
		{
			// ------------------------------------		
			// メンバ変数
			[SerializeField] private int iResultType = -1;	// リザルト種別
			[SerializeField] private int iResult = -1;		// リザルト
			// メソッド
			public LogDataResult() 
			{
				this.iResultType = -1;
				this.iResult = -1;
			}
			public int ResultType { get { return this.iResultType; } }
			public int Result { get { return this.iResult; } }
			public void SetData(int resultType, int result)
			{
				this.iResultType = resultType;
				this.iResult = result;
			}
		}

		// ------------------------------------
		// メンバ変数
		[SerializeField] private LogDataInit			_InitParam;
		[SerializeField] private LogDataPlayers			_Players;
		[SerializeField] private LogDataCommands		_Commands;
		[SerializeField] private LogDataResult			_Result;

		// ------------------------------------
		// プロパティ
		public static string LogPath { get { return Path.Combine(Application.temporaryCachePath, "LogData"); } }
		public LogDataInit InitParam { get { return _InitParam; } }
		public LogDataPlayers Players { get { return _Players; } }
		public LogDataCommands Commands { get { return _Commands; } }
		public LogDataResult Result { get { return _Result; } }

		// ------------------------------------
		// メソッド
		public BattleLogData()
		{
			this._InitParam = new LogDataInit();
			this._Players = new LogDataPlayers();
			this._Commands = new LogDataCommands();
			this._Result = new LogDataResult();
		}

		public void SetInitParam(int mode, int seed, int myTurn, float cardRevision, string gameId, string sha)
		{
			this._InitParam.SetData(mode, seed, myTurn, cardRevision, gameId, sha);
		}

		public void AddPlayer(int playerId, int userId, int agentId, int jokerCustomId, int jokerLv, string playerName, string deckName, List<int> deck, List<int> goldCards)
		{
			this._Players.AddPlayer(new LogDataPlayers.LogDataPlayer(playerId, userId, agentId, jokerCustomId, jokerLv, playerName, deckName, deck, goldCards));
		}

		public void AddCommand(int command, int index, int sendPlayer, int time, List<int> parameters)
		{
			this._Commands.AddCommand(new LogDataCommands.LogDataCommand(command, index, sendPlayer, time, parameters));
		}

		public void SetResult(int resultType, int result)
		{
			this._Result.SetData(resultType, result);
		}

		/// <summary>
		/// Pretty-printed JSON is saved to disk before it is returned, so every call also writes a
		/// file.
		/// </summary>
		public string DataToJson()
		{
			var ans = JsonUtility.ToJson(this, prettyPrint: true);
			Save(ans);
			return ans;
		}
		private void Save(string txt)
		{
			if (!Directory.Exists(LogPath))
			{
				Directory.CreateDirectory(LogPath);
			}
			var now = DateTime.Now;
			// The name is BattleLog plus the zero-padded year, month, day, hour and minute.
			// Because append is false, a second save in the same minute replaces the earlier file.
			var sw = new System.IO.StreamWriter(LogPath + "/BattleLog" + now.Year.ToString().PadLeft(4, '0') + now.Month.ToString().PadLeft(2, '0') + now.Day.ToString().PadLeft(2, '0') + now.Hour.ToString().PadLeft(2, '0') + now.Minute.ToString().PadLeft(2, '0') + ".json", false);
			sw.WriteLine(txt);
			sw.Flush();
			sw.Close();
		}

		/// <summary>
		/// Reverses DataToJson by rebuilding the serialized private fields from the JSON text.
		/// </summary>
		public static BattleLogData JsonToData(string text)
		{
			return JsonUtility.FromJson<BattleLogData>(text);
		}

		/// <summary>
		/// Builds a log from a server replay as seen by one side. isFirst picks which of the
		/// replay's two players is stored first and sets MyTurn. Each history entry becomes a
		/// command, and entries whose op code is not mapped are skipped.
		/// </summary>
		public static BattleLogData IReplayToData(Alralin.Modules.Data.interfaces.IReplay replay, bool isFirst)
		{
			BattleLogData logData = new BattleLogData();

			// 自分側のパラメータ設定
			int playerId = 0;
			logData.InitParam.SetData(
				playerId,
				replay.Seed,
				isFirst ? 0 : 1,
				0f,
				replay.GameId,
				string.Empty);

			// Expands the deck's card-to-count pairs into a flat id list. For example, {101:3,
			// 205:1} becomes [101, 101, 101, 205]. Player and user ids are both written as 0.
			var getPlayerData = new Func<Alralin.Modules.MatchMaking.Data.PlayerData, Battle.BattleLogData.LogDataPlayers.LogDataPlayer>(
				(player) =>
				{
					List<int> deck = new List<int>();
					foreach (var pair in player.Deck.Cards)
					{
						for( int i = 0; i < pair.Value; i++)
						{
							deck.Add(pair.Key);
						}
					}
					// 仮置きの為、プレイヤーIDは0に、ユーザーIDにもなんも当たらずに
					return new BattleLogData.LogDataPlayers.LogDataPlayer(0, 0, player.JokerId, player.CustomId, player.JokerLevel, player.Name, player.Deck.Name, deck, player.GoldCards);
				});

			// With isFirst true, replay player 0 is stored first and player 1 second. With isFirst
			// false, the order is reversed. The replay must contain at least two players.
			var replayPlayer = getPlayerData(replay.Players[(isFirst ? 0 : 1)]);
			var rivalPlayer = getPlayerData(replay.Players[(isFirst ? 1 : 0)]);
			logData.Players.AddPlayer(replayPlayer);
			logData.Players.AddPlayer(rivalPlayer);

			// Converts one history entry and appends it. The index passed is the current command
			// count, so skipped entries leave no gaps in Index.
			var addCommand = new Action<Alralin.Modules.Replay.Data.ReplayHistory>(
				(command) =>
				{
					// コマンドタイプ
					var GetCommandType = new Func<Alralin.Modules.Game.Network.GameEventOps, int>(
						(ops) =>
						{
							// -1 means "not recorded". This is the result for Default and for any
							// op code with no case below.
							int ans = -1;
							switch (ops)
							{
								case Alralin.Modules.Game.Network.GameEventOps.Default:
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitDrive:
									ans = 2;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitAttack:
									ans = 4;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitEvolve:
									ans = 3;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitBlock:
									ans = 12;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitEvacuation:
									ans = 5;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.UnitTarget:
									ans = 14;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.InterceptIsUse:
									ans = 13;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.AutoAttack:
									ans = 10;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.TriggerZoneSet:
									ans = 9;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.HandDiscard:
									ans = 6;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.HandOverride:
									ans = 8;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.HandUse:
									ans = 7;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.TurnEnd:
									ans = 11;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.Mulligan:
									ans = 0;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.Surrender:
									ans = 1;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.CardSelect:
									ans = 15;
									break;
								case Alralin.Modules.Game.Network.GameEventOps.DisConnectionResult:
									ans = 18;
									break;
								default:
									break;
							}
							return ans;
						});

					// コマンドデータ展開(送信プレイヤー要素を省く）
					int commandType = GetCommandType((Alralin.Modules.Game.Network.GameEventOps)command.OpCode);
					// Unmapped op codes are dropped here, before their message data is read.
					if( commandType == -1)
					{
						return;
					}
					List<int> parameters = new List<int>();
					// Flattens the remaining message values in their enumeration order. For
					// example, {sendPlayer:1, remainingSecond:30, cards:[5,7], slot:2} gives
					// parameters [5, 7, 2], SendPlayer 1 and Time 30.
					foreach (var param in command.MessageData)
					{
						// These two keys become SendPlayer and Time rather than parameters. Both
						// are read by key when the command is added, so every mapped entry needs
						// them.
						if( param.Key == "sendPlayer" ||
							param.Key == "remainingSecond")
						{
							continue;
						}

						if (param.Value.Type == JTokenType.Array)
						{
							var list = param.Value.ToObject<List<int>>();
							parameters.AddRange(list);
						}
						else
						{
							// Any value that is not an array must convert to a single int.
							parameters.Add(param.Value.ToObject<int>());
						}
					}

					// 送信用データの作成（データの出力用にもなる
					logData.AddCommand(
						commandType,
						logData.Commands.Commands.Count,
						command.MessageData["sendPlayer"].ToObject<int>(),
						command.MessageData["remainingSecond"].ToObject<int>(),
						parameters);
				});

			// リプレイデータからコマンドを取得する
			for( int i = 0; i < replay.History.Count; i++)
			{
				// History is processed in order, so command indexes follow the replay's sequence.
				addCommand(replay.History[i]);
			}

			// 勝敗データをどうするか

			// 現時点では取得できる箇所が皆無
			logData.SetResult(0, 0);

			// The result section holds 0 and 0 from the SetResult call above, whatever the replay
			// contains.
			return logData;
		}
	}
}// namespace Battle
