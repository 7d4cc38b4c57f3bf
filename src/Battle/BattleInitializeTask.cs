/*
 * Builds and submits the decks for both sides at battle start, then waits for an outside call
 * before asking to move on to the mulligan phase. Initialize takes one of three paths. In replay
 * mode both decks come from the recorded battle log. Otherwise the local player's deck comes from
 * the tutorial setup, the saved user deck or the starter deck, and when MageNetwork is off a CPU
 * opponent's deck comes from the CPU tables. The player's deck goes to the battle server through
 * Sender.DeckEntry and the CPU or replay opponent's through DeckEntrySingleMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using General;
using Battle.Server;

namespace Battle
{

	public sealed class BattleInitializeTask : BattleTaskBase
	{
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.Initialize;
            }
        }

        /// <summary>
        /// Read through GetTaskChangeRequest. Entry resets it to Keep, and only OnMulliganStart
        /// moves it on to ToMulliganPhase; before the first Entry it holds the enum's default
        /// value.
        /// </summary>
        private TaskChangeRequest TaskChangeRequest { get; set; }
        public override TaskChangeRequest GetTaskChangeRequest()
        {
            return this.TaskChangeRequest;
        }

        public override void Entry()
		{
			this.TaskChangeRequest = TaskChangeRequest.Keep;
			UnityEngine.Debug.Log("Entry:Initialize");
		}

		void Update()
		{
		}

		public void OnUnFreeze()
		{
			// UnFreeze is called only while the battle info reports a freeze, so calling this when
			// nothing is frozen does nothing.
			if (!Server.BattleServer.Instance.BattleInfo.OtherInfo.Freeze)
				return;

			Server.BattleServer.Instance.BattleInfo.OtherInfo.UnFreeze();
		}

		public void OnMulliganStart()
		{
			this.TaskChangeRequest = TaskChangeRequest.ToMulliganPhase;
		}
		
		public bool Initialize()
		{
            // Replay mode returns early, so neither the live player settings nor the CPU settings
            // run for a replay; every path reports true.
            if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
            {
                this.ReplaySettings();
                return true;
            }

            this.PlayerSettings();

			// Without MageNetwork the opponent is a CPU whose deck is also submitted from here.
			if( !GameManager.Instance.MageNetwork )
				this.CPUSettings();

			return true;
		}

		// プレイヤー情報初期化
		private void PlayerSettings()
		{
			BattleContext.Instance.PlayerSelf.initialize(BattleContext.Instance.UserDataSelf);
			BattleContext.Instance.PlayerOpponent.initialize(BattleContext.Instance.UserDataOpponent);

			Deck deck = new Deck();
			string playerName;
			// These defaults reach DeckEntry unchanged on the tutorial path and on the
			// starter-deck path; only a loaded user deck overrides the agent, joker, level and
			// name, and only that path fills the gold list.
			int agentId = 1;
			int jokerId = 0;
			int jokerLv = 0;
			string deckName = "スターターデッキ";
			List<int> useCardGoldEnables = new List<int>();

			// The tutorial takes its deck from the CPU deck table using the tutorial's UseDeckNo,
			// then moves the scripted stowage cards to the top.
			if( GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
			{
				BattleManagerTutorial tutorial = GameObject.FindObjectOfType<BattleManagerTutorial>();
				InitializePlayer iPlayerInfo = tutorial.Data.MyPlayer;

				var manager = UserDataManager.Instance;
				playerName = manager.User.Name;

				CPUDeckInfo dInfo = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(iPlayerInfo.UseDeckNo));

				deck.Initialize(dInfo.CardIds.Select(card => card.Val).ToArray());

				// 積み込み
				Tumikomi(deck, iPlayerInfo);
			}
			else
			{
                var deckId = 0;
                // When no GameDataManager object exists in the scene, deck id 0 is used instead of
                // reading GameDataManager.Instance.
                if (GameObject.FindObjectOfType<GameDataManager>() != null)
                {
                    deckId = GameDataManager.Instance.DeckId;
                }
                else
                {
                    deckId = 0;
                }
				var manager = UserDataManager.Instance;
				var deckType = UserDeckType.Normal;
				var loaded = manager.LoadDeck(deckType, deckId);

				playerName = manager.User.Name;

				if (loaded != null
				) {
					var userCardRepository = default(IUserInventory);
					userCardRepository = UserDataManager.Instance.Inventory;
					var cardIds = loaded.Cards;

					// Fixed at 40 slots: a loaded deck with fewer cards leaves the trailing
					// entries at 0, and all 40 entries are passed to Deck.Initialize.
					uint[] cards = new uint[40];
					for( int card = 0; card < cardIds.Count; ++card )
					{
						cards[card] = (uint)cardIds[card];

						int id = (int)cards[card];

						// Each card is looked up in the inventory, and gold-enabled ids are
						// collected once each. For example, deck ids [7, 7, 9] with 7 gold-enabled
						// give the list [7].
						IUserCard userCard = userCardRepository.LoadCard( id );
						if( userCard.IsGoldEnabled )
						{
							if( useCardGoldEnables.Contains( id ) == false )
							{
								useCardGoldEnables.Add( id );
							}
						}
					}

					deck.Initialize (cards);

					// 実際に指定したエージェントのモデルを読み込む
					agentId = loaded.AgentId;
					
					// どのジョーカーアビリティを付けているか
					jokerId = loaded.JokerAbilityId;

					// 使用したアビリティは、エージェントごとアビリティごとに保存されるので、
					// 対応するアビリティのレベルを読み込む
					var lv = manager.JokerAbilities.LoadJoker(agentId, jokerId).Level;
                    jokerLv = lv;

					// デッキ名を読み込む
					deckName = loaded.Name;
				}
				else
				{
					// With no saved deck the starter deck is used, and the default agent, joker
					// and starter name are kept.
					IEnumerable<CardID> starterCards = DeckLoader.LoadStarterDeck();
	                deck.Initialize( starterCards.Select( card => card.Val ).ToArray() );
				}
			}
            BattleServer.Instance.Sender.DeckEntry(
                playerName,
                agentId,
                jokerId,
                jokerLv,
                deckName,
                deck,
                useCardGoldEnables.ToArray()
            );
		}

		// CPU情報初期化
		private void CPUSettings() 
		{
			// number and iInfo keep these initial values for the EVENT, FRIEND and ROOM modes,
			// which only log.
			int number = -1;
			CPUInfo iInfo = null;

			switch( GameDataManager.Instance.BattleMode )
			{
			case GameDataManager.eBattleMode.EVENT:
			case GameDataManager.eBattleMode.FRIEND:
			case GameDataManager.eBattleMode.ROOM:
				Debug.Log("呼ばれちゃいけないやつ");
				break;

			case GameDataManager.eBattleMode.RANK:
				// The CPU table index is the stored CPU selection plus 4. For example, selection 1
				// reads entry 5 and selection 3 reads entry 7. Each mode then hands the CPUInfo to
				// its own battle manager through SetCPU.
				number = 5 + BattleUserDataController.Instance.CPU - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattleManagerRankMatch>().SetCPU(iInfo);
				break;

			case GameDataManager.eBattleMode.CASUAL:
				number = 5 + BattleUserDataController.Instance.CPU - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattleManagerCasualMatch>().SetCPU(iInfo);
				break;

			case GameDataManager.eBattleMode.CPU:
				number = 5 + BattleUserDataController.Instance.CPU - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattlemanagerCPU>().SetCPU(iInfo);
				break;

			case GameDataManager.eBattleMode.LOCAL_CPU:
				number = 5 + BattleUserDataController.Instance.CPU - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattleManagerLocalCPU>().SetCPU(iInfo);
				break;

			case GameDataManager.eBattleMode.STORY:
				number = 5 + BattleUserDataController.Instance.CPU - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattleManagerStory>().SetCPU(iInfo);
				break;

			case GameDataManager.eBattleMode.TUTORIAL:
				// This works out to the tutorial number itself: tutorial 2 reads CPU entry 2.
				number = 1 + GameObject.FindObjectOfType<BattleManagerTutorial>().TutorialNo - 1;
				iInfo = new CPUInfo(CPUInfoDB.GetInfo(number));

				GameObject.FindObjectOfType<BattleManagerTutorial>().SetCPU(iInfo);
				break;
			}
		
			// The CPU's DeckId picks its deck from the CPU deck table.
			CPUDeckInfo deckInfo = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(iInfo.DeckId));

			Deck deck = new Deck();
			deck.Initialize( deckInfo.CardIds.Select( card => card.Val ).ToArray() );

			// 積み込み
			if( GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL )
			{
				InitializePlayer playerInfo = GameObject.FindObjectOfType<BattleManagerTutorial>().Data.OpPlayer;
				Tumikomi( deck, playerInfo );
			}

            string playerName = string.Empty;

            int agentId = iInfo.CharacterId;

            // A CharacterId of 0 is replaced with a random agent id from RandomNumber.GetInt(1,
            // 8).
            if (agentId == 0)
            {
                agentId = RandomNumber.GetInt(1, 8);
            }

            // The CPU is registered with an empty name and no gold-enabled cards.
            BattleServer.Instance.Sender.DeckEntrySingleMode(
                playerName,
                agentId,
                iInfo.JokerCustomId,
                iInfo.JokerLv,
                deckInfo.Name,
                deck,
                new int[0]
            );
		}
        /// <summary>
        /// リプレイ用生成
        /// </summary>
        private void ReplaySettings()
        {
            // Replay runs only under the replay operation controller, whose BaseData holds the
            // recorded players. Players[0] is entered as the player through DeckEntry, and
            // Players[1] as the opponent through DeckEntrySingleMode.
            OperationControllerReplay operationCntrl = (OperationControllerReplay)OperationControllerBase.Instance;
            BattleLogData logData = operationCntrl.BaseData;
            {
                var player = logData.Players.Players[0];

                var playerName = player.PlayerName;
                var agentId = player.AgentId;
                var jokerId = player.JokerCustomId;
                var jokerLv = player.JokerLv;
                var deckName = player.DeckName;
                var deck = new Deck();
                // Recorded card values are converted to uint because Deck.Initialize takes the
                // same uint array that the live path builds.
                deck.Initialize(player.Deck.Select(val => (uint)val).ToArray());
                var useCardGoldEnables = new List<int>();
                BattleServer.Instance.Sender.DeckEntry(
                    playerName,
                    agentId,
                    jokerId,
                    jokerLv,
                    deckName,
                    deck,
                    useCardGoldEnables.ToArray()
                );

            }
            {
                var player = logData.Players.Players[1];

                var playerName = player.PlayerName;
                var agentId = player.AgentId;
                var jokerId = player.JokerCustomId;
                var jokerLv = player.JokerLv;
                var deckName = player.DeckName;
                var deck = new Deck();
                deck.Initialize(player.Deck.Select(val => (uint)val).ToArray());
                var useCardGoldEnables = new List<int>();
                BattleServer.Instance.Sender.DeckEntrySingleMode(
                    playerName,
                    agentId,
                    jokerId,
                    jokerLv,
                    deckName,
                    deck,
                    useCardGoldEnables.ToArray()
                );
            }
        }

		// カード積み込み
		private void Tumikomi(Deck deck, InitializePlayer player)
		{
			// Moves the cards at the StowageCard indices to the top of the deck, in list order.
			// Each picked slot is first overwritten with a CardID of value 0, so the later indices
			// still point at the original positions. Every zero-valued card is then stripped, and
			// the picked cards are inserted at position 0. Example: deck [A,B,C,D] with stowage
			// [2,0] picks [C,A], leaves [0,B,0,D], then [B,D], and ends as [C,A,B,D].
			List<CardID> cards = new List<CardID>();

			for( int i=0; i<player.StowageCard.Count; ++i )
			{
				CardID tmpCard = deck.Cards[ player.StowageCard[i] ];
				deck.Cards[ player.StowageCard[i] ] = new CardID(0, false);
				cards.Add( tmpCard );
			}

			for( int i=0; i<deck.Cards.Count; ++i )
			{
				if( deck.Cards[i].Val == 0 )
				{
					deck.Cards.RemoveAt(i);
					// Step back so the element that just shifted into slot i is checked as well.
					--i;
				}
			}

			deck.Cards.InsertRange( 0, cards );
		}
	}
}
