/*
 * Static helpers for the terminal screens. They build ReplayInfo so the player of interest sits in
 * slot 0, wait for animations, format numbers, compute the current half-month ranking window,
 * build agent and joker asset paths, and count a deck's cards by color. Each Setup method copies
 * players and results 0 and 1, then may call SwitchReplayInfo, which also sets FirstIndex to 1.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Alralin.Modules.Managers;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Data.interfaces;

using General;

using DeckEdit;




namespace Terminal {

	public class TerminalUtility
	{
		/// <summary>
		/// {0:00} pads the id to two digits; id 5 gives "atlas_bustup_05_00_00".
		/// </summary>
		public static readonly string TEXTURE_ATLAS_NAME_REPLAY_BUSTUP = "atlas_bustup_{0:00}_00_00";
		public static readonly string TEXTURE_ATLAS_NAME_REPLAY_FACE_ICON = "atlas_deckEdit_pc_{0:00}";
		/// <summary>
		/// Same format as the face icon atlas.
		/// </summary>
		public static readonly string TEXTURE_ATLAS_NAME_JOKER_ICON = "atlas_deckEdit_pc_{0:00}";


		/// <summary>
		/// リプレイ情報を構築
		/// </summary>
		/// <param name="i_Replay"></param>
		/// <param name="i_OwnUserId">自分のユーザーID、不明な場合にはステージタイプでアクセスしてください</param>
		/// <returns></returns>
		public static ReplayInfo SetupPlayerReplayInfo(Alralin.Modules.Data.interfaces.IReplay i_Replay, string i_OwnUserId)
		{
			ReplayInfo info = new ReplayInfo();
			info.Replay = i_Replay;
			info.Players.Add(i_Replay.Players[0]);
			info.Players.Add(i_Replay.Players[1]);
			info.Results.Add(i_Replay.Results[0]);
			info.Results.Add(i_Replay.Results[1]);
			info.FirstIndex = 0;
			info.Round = i_Replay.Rounds;
			// The replay must hold at least two players and two results. If the given id matches
			// neither player, the order is still swapped.
			if (info.Replay.Players[0].Id != i_OwnUserId)
			{
				SwitchReplayInfo(info);
			}
			return info;
		}

		/// <summary>
		/// リプレイ情報を構築（フレンド戦専用）
		/// </summary>
		/// <param name="i_Replay"></param>
		/// <returns></returns>
		public static ReplayInfo SetupFriendReplayInfo(Alralin.Modules.Data.interfaces.IReplay i_Replay)
		{
			ReplayInfo info = new ReplayInfo();
			info.Replay = i_Replay;
			info.Players.Add(i_Replay.Players[0]);
			info.Players.Add(i_Replay.Players[1]);
			info.Results.Add(i_Replay.Results[0]);
			info.Results.Add(i_Replay.Results[1]);
			info.FirstIndex = 0;
			info.Round = i_Replay.Rounds;
			
			string leftUser = info.Replay.Players[0].Id;
			string rightUser = info.Replay.Players[1].Id;

			var friends = FriendManager.Instance.Friends.ToList();
			// When both players are friends, the order is swapped only if player 2 won. When only
			// player 2 is a friend, it is always swapped. When only player 1 or neither is a
			// friend, the order is kept.
			if (friends.Find(friend => friend.UserId == leftUser) != null
			    && friends.Find(friend => friend.UserId == rightUser) != null)
			{
				// お互いフレンド戦
				if (info.Replay.Results[1].Won)
				{
					// 2P側が勝利している時は逆転
					SwitchReplayInfo(info);
				}
				else if (!info.Replay.Results[0].Won && !info.Replay.Results[1].Won)
				{
					// 両方引き分けなら1P側を表示
					// 1PがトップランカーのBot戦でありえるはず
				}
			}
			else if (friends.Find(friend => friend.UserId == rightUser) != null)
			{
				// 2P側のみフレンドの時は逆転
				SwitchReplayInfo(info);
			}

			return info;
		}

		/// <summary>
		/// ランキングリプレイ情報を構築
		/// </summary>
		/// <param name="i_Replay"></param>
		/// <param name="i_Rounds"></param>
		/// <returns></returns>
		public static ReplayInfo SetupRankerReplayInfo(Alralin.Modules.Data.interfaces.IReplay i_Replay, int i_Rounds)
		{
			ReplayInfo info = new ReplayInfo();
			info.Replay = i_Replay;
			info.Players.Add(i_Replay.Players[0]);
			info.Players.Add(i_Replay.Players[1]);
			info.Results.Add(i_Replay.Results[0]);
			info.Results.Add(i_Replay.Results[1]);
			info.FirstIndex = 0;
			// The round count comes from the argument, not from i_Replay.Rounds.
			info.Round = i_Rounds;
			// このルーチン内では自分が勝者であることは確定なので、自分が1Pに行くようにする。
			if (info.Replay.Results[1].Won)
			{
				// 2P側が勝利している時は逆転
				SwitchReplayInfo(info);
			}
			return info;
		}

		/// <summary>
		/// ReplayInfoの前後を入れ替えます
		/// </summary>
		/// <param name="i_Info"></param>
		public static void SwitchReplayInfo(ReplayInfo i_Info)
		{
			PlayerData player = i_Info.Players[0];
			i_Info.Players[0] = i_Info.Players[1];
			i_Info.Players[1] = player;

			GameResult result = i_Info.Results[0];
			i_Info.Results[0] = i_Info.Results[1];
			i_Info.Results[1] = result;

			// FirstIndex 1 marks that slot 0 now holds the replay's second player. A second swap
			// restores the order but leaves FirstIndex at 1.
			i_Info.FirstIndex = 1;
		}


		public static System.Collections.IEnumerator WaitAnimation(Animator i_anim, UnityAction i_action)
		{
			// Skips one frame before polling, so an Animator.Play issued just before this
			// coroutine started has taken effect when IsAnimationEnd is first checked.
			yield return null;
			while (!i_anim.IsAnimationEnd())
			{
				yield return null;
			}
			if (i_action != null)
			{
				i_action();
			}
		}

		/// <summary>
		/// カンマ区切りの整数値にして返す
		/// </summary>
		/// <param name="i_Value"></param>
		/// <returns></returns>
		public static string ValueToCommaString(int i_Value)
		{
			// "#,0" groups thousands and keeps at least one digit: 1234567 gives "1,234,567", 0
			// gives "0", using the current culture's separator.
			return string.Format("{0:#,0}", i_Value);
		}

		public static void GetRankingValidityPeriod(out DateTime o_Start, out DateTime o_End)
		{
			// Moving the clock back four hours makes times before 04:00 count as the previous day;
			// 03:00 on the 15th still falls in the days 1 to 14 period. For that half, o_End is
			// the 14th at 00:00.
			DateTime now = DateTime.Now.AddHours(-4.0);
			o_Start = ( now.Day <= 14 ) ? 
				UtilDateTime.BeginOfMonth(now) : new DateTime(now.Year, now.Month, 15);
			o_End = ( now.Day <= 14 ) ? 
				new DateTime(now.Year, now.Month, 14) 
				: UtilDateTime.EndOfMonth(now);
		}

		public static string GetAgentIconFileName(int agentId)
		{
			return string.Format(TEXTURE_ATLAS_NAME_REPLAY_FACE_ICON, agentId);
		}

		public static string GetAgentIconFilePath(int agentId)
		{
			string iconFileName = GetAgentIconFileName(agentId);
			// For id 7 this gives
			// "atlas_deckEdit_pc_07/atlas_deckEdit_pc_07_01/atlas_deckEdit_pc_07_01".
			return iconFileName + "/" + iconFileName + "_01/" + iconFileName + "_01";
		}

		public static string GetBustupFilePath_Replay(int agentId)
		{
			string atlasName = string.Format(TEXTURE_ATLAS_NAME_REPLAY_BUSTUP, agentId);

			string fileName = atlasName + "/" + atlasName;
			
			// The atlas name is already filled in, so this second format fills only the folder; id
			// 7 gives "Textures/Charactor/bustup/07/atlas_bustup_07_00_00/atlas_bustup_07_00_00".
			string pathFormat = "Textures/Charactor/bustup/{0:00}/" + fileName;
			return string.Format(pathFormat, agentId);
		}

		public static string GetBustupFileName_Replay(int agentId)
		{
			return string.Format("bustup_pc_{0:00}_00_00", agentId);
		}

		public static string GetFaceIconFilePath_Replay(int agentId)
		{
			string atlasName = string.Format(TEXTURE_ATLAS_NAME_REPLAY_FACE_ICON, agentId);

			string filename = "Textures/DeckEdit/UI/userROM/" + atlasName + "/" + atlasName + "_01/" + atlasName + "_01";

			return filename;
		}

		public static string GetFaceIconFileName_Replay(int agentId)
		{
			return string.Format("pc_{0:00}_01_01", agentId);
		}

		public static string GetJokerIconFilePath(int jokerId)
		{
			// Joker icons reuse the face icon atlas format, keyed by the joker id.
			string atlasName = string.Format(TEXTURE_ATLAS_NAME_REPLAY_FACE_ICON, jokerId);

			string filename = "Textures/DeckEdit/UI/userROM/" + atlasName + "/" + atlasName + "_01/" + atlasName + "_01";

			return filename;
		}

		public static string GetJokerIconFileName(int jokerId)
		{
			// Differs from the face icon name only in its last part, "_00" instead of "_01".
			return string.Format("pc_{0:00}_01_00", jokerId);
		}

		public static Dictionary<CardColor, int> GetCardStructureDictionay(DeckInstance data)
		{
			Dictionary<CardColor, int> dictionary = new Dictionary<CardColor, int>();

			foreach (CardColor cardColor in Enum.GetValues(typeof(CardColor)))
			{
				// Every CardColor value gets an entry, including zero counts. Each card's static
				// data is looked up once per color.
				int count = data.GetCards().Where(cardId => {
					int staticId = CardHelpers.GetStaticId(cardId);
					ICard card = StaticDataManager.Instance.GetCard(staticId);
					return (cardColor == card.Color) ? true : false;
				}).Count();

				dictionary.Add(cardColor, count);
			}

			return dictionary;
		}

		public static string GetBustupAgentIconFilePath(int agentId)
		{
			string iconFileName = GetAgentIconFileName(agentId);
			// Uses the "_00" folder and "_00" file, while the mini icon uses the "_00" folder with
			// file "_01".
			return iconFileName + "/" + iconFileName + "_00/" + iconFileName + "_00";
		}

		public static string GetMiniAgentIconFilePath(int agentId)
		{
			string iconFileName = GetAgentIconFileName(agentId);
			return iconFileName + "/" + iconFileName + "_00/" + iconFileName + "_01";
		}
	}
}
