/*
 * Holds the setup for a battle: the mode it runs in, optional replay data, and a BattlePlayer
 * record for each side, all reached through one lazily created instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Battle.Server;
using Battle;

namespace General
{
	public class BattleData
	{
		private static BattleData _Instance = null;
		/// <summary>
		/// The instance is created on first access and never reset here, so values set for one
		/// battle stay until they are overwritten.
		/// </summary>
		public static BattleData Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new BattleData ();
				}
				return _Instance;
			}
		}

		// バトル情報

		public eBattlePlayerMode BattlePlayerMode
		{
			get;
			set;
		}

		public BattleLogData ReplayData
		{
			get;
			set;
		}

		public BattlePlayer MyPlayer
		{
			get;
			set;
		}

		public BattlePlayer OpponentPlayer
		{
			get;
			set;
		}

		public enum eBattlePlayerMode
		{
			BATTLE,
			REPLAY,
			SPECTATOR,
		}

		/// <summary>
		/// Every field is set once in the constructor. Only the card lists can change afterwards,
		/// through the internal lists their properties return.
		/// </summary>
		public class BattlePlayer
		{
			// ターン
			private Turn m_Turn;
			public Turn Turn { get { return m_Turn; } }
			// 名前
			private string m_Name;
			public string Name { get { return m_Name; } }
			// 登録順（0、1）
			private int m_Index;
			public int Index { get { return m_Index; } }
			// エージェントID
			private int m_AgentId;
			public int AgentId { get { return m_AgentId; } }
			// カスタムID
			private int m_CustomId;
			public int CustomId { get { return m_CustomId; } }
			// ジョーカーレベル
			private int m_JokerLevel;
			public int JokerLevel { get { return m_JokerLevel; } }
			// デッキ名
			private string m_DeckName;
			public string DeckName { get { return m_DeckName; } }
			// デッキカードリスト
			private List<int> m_DeckCards = new List<int>();
			public List<int> DeckCards{get{ return m_DeckCards;} }

			private List<int> m_GoldCards = new List<int>();
			public List<int> GoldCards{get{ return m_GoldCards;} }

			public BattlePlayer(Turn turn,string name,int index,int agentId,int customId,int jokerLv,string deckName ,List<int> deckCards,List<int> goldCards)
			{
				m_Turn = turn;
				m_Name = name;
				m_Index = index;
				m_AgentId = agentId;
				m_CustomId = customId;
				m_JokerLevel = jokerLv;
				m_DeckName = deckName;
				// AddRange copies the ids, so later changes to the caller's lists do not reach
				// this player; passing a null list throws here.
				m_DeckCards.AddRange(deckCards);
				m_GoldCards.AddRange (goldCards);
			}
		}
	}
		
}
