/*
 * Connects the deck list screen to the user and static data managers. Initialize must finish
 * before any deck data is read. Selecting or creating a deck hands the choice to the edit scene
 * through PlayerPrefs, deletion goes to the user deck manager, and card counts are summed per
 * color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using General;

namespace DeckEdit
{
	public class DeckListDataManager : MonoBehaviour
	{
		public IEnumerator Initialize( General.GAME_TYPE gameType = General.GAME_TYPE.NORMAL)
		{
			UserDataManager.Instance.Initialize( gameType );
			yield return UserDataManager.Instance.CoWaitInitialize();
		}

		// 指定したPlayerPrefsのキーに対して、指定した値に一致しているかチェック
		bool IsValidPlayerPrefsIntValue( string prefsKey, int validValue )
		{
			// HasKey is checked first because GetInt returns 0 for a missing key, so a missing key
			// with validValue 0 gives false rather than true.
			return PlayerPrefs.HasKey( prefsKey ) && PlayerPrefs.GetInt( prefsKey ) == validValue;
		}

		// デッキを選択
		public void SelectDeck( int deckID, DeckEditDefine.DECK_TYPE deckType = DeckEditDefine.DECK_TYPE.NORMAL, System.Action<System.Exception> callback = null )
		{
			// ロードを行うデッキのIDをPlayerPrefsに保存する
			PlayerPrefs.SetInt(DeckEditDefine.KEY_LOAD_DECK_ID, deckID);
			PlayerPrefs.SetInt(DeckEditDefine.KEY_IS_OWN_DECK, 1);
			PlayerPrefs.SetInt(DeckEditDefine.KEY_CALL_SCENE_TYPE, (int)deckType);
			// Save writes the three keys before the callback runs, so the next scene can read
			// them. The callback always gets a null exception here.
			PlayerPrefs.Save();
			if( callback != null )
			{
				callback(null);
			}
		}

		// デッキを作成
		public void CreateDeck( DeckEditDefine.DECK_TYPE deckType = DeckEditDefine.DECK_TYPE.NORMAL, System.Action<System.Exception> callback = null )
		{
			// Creating a deck only records INVALID_DECK_ID as the deck to load; nothing is stored
			// as a deck at this point.
			Debug.Log("new ID:" + DeckEditDefine.INVALID_DECK_ID );
			// ロードを行うデッキのIDをPlayerPrefsに保存する
			SelectDeck(DeckEditDefine.INVALID_DECK_ID, deckType, Exception =>
			{
				if( callback != null )
				{
					callback(Exception);
				}
			});
		}

		// デッキを削除
		public void DeleteDeck( int deleteDeckID, DeckEditDefine.DECK_TYPE deckType, Action<Exception> callbacks )
		{
			// The cast relies on DECK_TYPE and UserDeckType having matching numeric values.
			UserDataManager.Instance.m_UserDeckDataManager.Delete( deleteDeckID, (UserDeckType)deckType, callbacks );
		}

		// デッキ情報を取得
		public UserDeckData GetDeckData( int _deckID, DeckEditDefine.DECK_TYPE deckType = DeckEditDefine.DECK_TYPE.NORMAL )
		{
			// The deckType parameter selects which type is loaded.
			return UserDataManager.Instance.m_UserDeckDataManager.LoadNotOverwrite( _deckID, deckType );
		}

		// デッキ構成情報を取得
		public Dictionary<CardColor, int> GetCardStructureDictionay( UserDeckData data )
		{
			Dictionary<CardColor, int> dictionary = new Dictionary<CardColor, int>();
			foreach( CardColor color in Enum.GetValues(typeof(CardColor)) )
			{
				// Every CardColor value gets a key, with 0 when no card matches. For example, two
				// entries of red cards with Num 3 and 2 give red 5. Each color pass looks up every
				// card's static data again.
				int num = data.DeckCardInfos.Where( cardInfo => {
					var paramCard = StaticDataManager.Instance.GetCard( (int)cardInfo.CardID.Val );
					return color == paramCard.Color;
				}).Select( info => info.Num).Sum();
					dictionary.Add(color, num );

			}
			return dictionary;
		}
	}
}
