/*
 * Static helpers for deck editing. They read the tutorial flag from PlayerPrefs and wrap the
 * singleton loaders for sprites, materials and text asset bundles. They also format card numbers
 * and in-deck counts, map rarities and colours, and look up error messages and gold ticket counts.
 * Two of them set up the shared OK and YES/NO dialogs, whose actions forward to the caller's
 * callback. Nothing is cached here: each call reads the managers' current state.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using DeckEdit;
using General;
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

namespace DeckEdit
{
	/// <summary>
	/// デッキ編集専用のユーティリティクラス
	/// </summary>
	public static class DeckEditHelper
	{
		/// <summary>
		/// デッキ編集のチュートリアルを実施済みか判定.
		/// </summary>
		public static bool IsDeckEditTutorialEnd( )
		{
			// Only a stored value of exactly 1 counts as finished. A missing key or any other
			// value returns false.
			if( PlayerPrefs.HasKey( DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2 ) &&
			    PlayerPrefs.GetInt( DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2 ) == 1 )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is a thin wrapper that returns the texture loader's observable unchanged, so
		/// subscribers get whatever it emits for this path and sprite name.
		/// </summary>
		public static IObservable<Sprite> LoadSpriteAsObservable( string path , string name )
		{
			return TextureLoadManager.Instance.LoadAllResourceAsObservable( path , name );

		}

		public static IObservable<Material> LoadMaterialAsObservable( string path )
		{
			return MaterialLoadManager.Instance.LoadResourceAsObservable( path );
			
		}

		public static IObservable<TextAsset> LoadTextAsObservable( string path )
		{
			// The bundle name is built from the path plus ".txt", and the asset name is then
			// derived from that bundle name before the asset loader is asked for a TextAsset.
			string assetBundleName = GetAssetBundleNameToLower( path, ".txt" );
			string assetName       = AssetNameUtil.GetAssetName( assetBundleName );
			return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<TextAsset>( assetBundleName , assetName );
		}

		public static string GetAssetBundleNameToLower( string filepath , string extension = null )
		{
			// ToLower applies to the prefix, path and extension, and ".asset" is appended
			// afterwards. For example, "DeckEdit/DeckList" with ".txt" gives
			// "resources/deckedit/decklist.txt.asset", and with a null extension gives
			// "resources/deckedit/decklist.asset".
			return ("resources/" + filepath + (extension == null ? string.Empty : extension )).ToLower() + ".asset";
		}

		/// <summary>
		/// カード番号作成.
		/// </summary>
		public static string GetStringCardNumber( ICard card )
		{
			string carNumberHeader = null;
			if ( card.DischargeVer == CardDischargeVersion.Basic )
			{
				carNumberHeader = "B" ;
			}
			else if ( card.DischargeVer == CardDischargeVersion.PR )
			{
				carNumberHeader = "P" ;
			}
			else if ( ( int ) card.DischargeVer == 0 )
			{
				// A release version whose value is 0 gets no number, so an empty string is
				// returned before any formatting.
				return string.Empty ;
			}
			else
			{
				// VerUpで数字増えます.
				carNumberHeader = ( ( int ) card.DischargeVer - 3 + 1 ).ToString() ;
			}
			
			// The header and a three-digit zero-padded card number are joined by a hyphen. Header
			// "B" with CardNum 7 gives "B-007". A version value of 5 takes the numeric branch: 5 -
			// 3 + 1 gives header "3", so the result is "3-007".
			return string.Format( "{0}-{1:000}" , carNumberHeader , card.CardNum ) ;
		}

		/// <summary>
		/// デッキとカード一覧の枚数希望.
		/// </summary>
		public static string GetStringCardCountInDeckAndInventory( IUserCard userCard )
		{
			int countInDeckCurrent = UserDeckDataManager.Instance.GetCountInCurrentDeck( userCard , true ) ;
			// The first figure is the in-deck count unless it exceeds the owned count, in which
			// case it becomes owned minus in-deck. For example, owning 3 with 2 in the deck gives
			// "×2/3", while owning 2 with 3 in the deck gives "×-1/2".
			return string.Format( "×{0}/{1}" , ( countInDeckCurrent > userCard.Count ) ? userCard.Count - countInDeckCurrent : countInDeckCurrent , userCard.Count ) ;
		}

		/// <summary>
		/// 通信エラー共通処理.
		/// </summary>
		public static void CommonProcessNetworkError( Action<Exception> callback , Exception exception , string message = "" )
		{
			Debug.LogError( message + exception );
			SingletonMonoBehaviour< ErrorLogging >.Instance.OnNetworkErrorFromErrorList( exception.Message );
			// The callback is optional. The error log and the network error report happen whether
			// or not it is supplied.
			if ( callback != null )
			{
				callback( exception );
			}
		}

		/// <summary>
		/// エラーメッセージ取得.
		/// </summary>
		public static DeckEditDefine.ErrorMessage GetErrorMessage( DeckEditDefine.ERROR_ID errorId )
		{
			// An unknown ID falls back to a fresh ErrorMessage with default title and message, so
			// the method never returns null.
			DeckEditDefine.ErrorMessage message = new DeckEditDefine.ErrorMessage() ;
			if ( DeckEditDefine.ErrorInfos.ContainsKey( errorId ) )
			{
				message = DeckEditDefine.ErrorInfos[ errorId ] ;
			}

			return message ;
		}


		/// <summary>
		/// 現在所持しているチケット枚数.
		/// </summary>
		public static int GetTicketCount( CardRarity rarity )
		{
			System.Collections.Generic.Dictionary<CardRpRarity, int> ticket = Alralin.Modules.Managers.UserDataManager.Instance.Items.Gold;
			CardRpRarity rpRarity           = GetCardRpRarity( rarity ) ;
			// A missing gold dictionary or a rarity without an entry logs an error and reports 0
			// tickets instead of throwing.
			if ( ticket == null || !ticket.ContainsKey( rpRarity ) )
			{
				Debug.LogError( "GetTicketCount CardRpRarity is invalid" );
				return 0;
			}

			return ticket[ rpRarity ] ;
		}

		/// <summary>
		/// レアリティに応じたチケット名.
		/// </summary>
		public static string GetTicketName( CardRarity rarity )
		{
			// The name is the rarity enum's name followed by a fixed suffix, so SR gives
			// "SRゴールドフレームチケット".
			string ticketName = string.Format( "{0}ゴールドフレームチケット" , rarity.ToString() ) ;
			return ticketName ;
		}


		/// <summary>
		/// ゴールド枠が作成可能状態か.
		/// </summary>
		public static bool IsGoldEnabled( int cardIdArt )
		{
			return UserPossessionCardDataManager.Instance.IsGoldEnabled( cardIdArt ) ;
		}

		/// <summary>
		/// ゴールド枠か.
		/// </summary>
		public static bool IsGold( int cardIdArt )
		{
			return UserPossessionCardDataManager.Instance.IsGold( cardIdArt ) ;
		}

		/// <summary>
		/// カードOP取得.
		/// </summary>
		public static int GetCardOp( int cardId )
		{
			return SingletonMonoBehaviour<GeneralSystemDataManager>.Instance.GetCardOp( cardId ) ;
		}

		public static int GetJokerJop( int jokerId, int customId )
		{
			return SingletonMonoBehaviour<GeneralSystemDataManager>.Instance.GetJokerJop( jokerId, customId ) ;
		}

		/// <summary>
		/// DOBランク取得.
		/// </summary>
		public static ReadOnlyCollection< IDobRank > GetDOBRank()
		{
			return StaticDataManager.Instance.GetDobRank() ;
		}

		/// <summary>
		/// OKダイアログセットアップ.
		/// </summary>
		public static CommonDialogOK SetupDialogOk( string title , string message , Action OnEventProcessEnd )
		{
			CommonDialogOK dialog        = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK ;
			dialog.SetInfo( title , message ) ;
			// OnEventProcessEnd is called directly from the wrapper with no null check, so it must
			// be non-null.
			dialog.SetAction( null , new UnityAction( () => OnEventProcessEnd() ) ) ;
			dialog.Open( CommonDialogOK.ButtonType.CLOSE ) ;
			return dialog ;
		}

		/// <summary>
		/// YES/NOダイアログセットアップ.
		/// </summary>
		public static CommonDialogSelect SetupDialogSelect( string title , string message , Action< bool > OnEventProcessEnd )
		{
			CommonDialogSelect dialog        = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect ;
			dialog.SetInfo( title , message , TextAnchor.MiddleCenter ) ;
			dialog.SetActionOutsideWindowTap( null ) ;
			// dialog.IsYes is read inside the lambda, so the callback gets the dialog's state at
			// the moment the action fires, not at setup.
			dialog.SetAction( null , new UnityAction( () => OnEventProcessEnd( dialog.IsYes ) ) ) ;
			dialog.Open( CommonDialogSelect.ButtonType.YES_NO ) ;
			return dialog ;
		}

		public static void PlaySEBackButton()
		{
			SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play( CommonSEManager.CueId.kCancele, null );

		}




		/// <summary>
		/// AlraLin CardRpType → DeckEdit CardRpType.
		/// </summary>
		public static CardRpType GetCardRpType( IUserCard userCard )
		{
			// Foil cards map to Foil, and every other card maps to Normal.
			return userCard.IsFoil ? CardRpType.Foil : CardRpType.Normal ;
		}

		/// <summary>
		/// AlraLin CardRpRarity → DeckEdit CardRpRarity.
		/// </summary>
		public static CardRpRarity GetCardRpRarity( CardRarity rarity )
		{
			if ( rarity == CardRarity.PR ) return CardRpRarity.PR ;
			if ( rarity == CardRarity.VR ) return CardRpRarity.VR ;
			if ( rarity == CardRarity.SR ) return CardRpRarity.SR ;
			if ( rarity == CardRarity.R )  return CardRpRarity.R ;
			if ( rarity == CardRarity.UC ) return CardRpRarity.UC ;
			
			// Any rarity not matched above, including unknown values, maps to C.
			return CardRpRarity.C ;
		}

		/// <summary>
		/// 属性による文字色.
		/// </summary>
		public static string GetStringCardColor( CardColor color )
		{
			if ( color == CardColor.Red )    return "#ff4400ff";
			if ( color == CardColor.Yellow ) return "yellow" ;
			if ( color == CardColor.Blue )   return "cyan" ;
			if ( color == CardColor.Green )  return "lime" ;
			
			// Red is given as a hex RGBA string and Yellow, Blue and Green as colour names. Any
			// other colour gets the grey hex value.
			return "#a0a0a0ff" ;
		}


		/// <summary>
		/// 「デッキに入れられない」カード用の色調整.
		/// </summary>
		public static Color GetToneDownColor( bool isDoNotAddInDeck )
		{
			return ( isDoNotAddInDeck ) ? DeckEditDefine.COLOR_DONOT_ADDINDECK_CARD : Color.white ;
		}

		/// <summary>
		/// 「デッキに入れられないカード」か.
		/// デッキに入っている枚数が規定数以上か.
		/// </summary>
		public static bool IsDoNotAddInDeck( IUserCard userCard )
		{
			// Cards with zero or fewer owned copies are never toned down.
			if( userCard.Count <= 0 ) return false ;

			int deckCount = UserDeckDataManager.Instance.GetCountInCurrentDeck( userCard, false);
			int currentDeckCount = UserDeckDataManager.Instance.GetCountInCurrentDeck( userCard, true ) ;

			// The result is true when the card's limit is already reached by the first count, or
			// when the owned count does not exceed the second count. With limit 3 and a first
			// count of 3, it returns true. With a first count of 1, owning 2 with 2 counted gives
			// true, while owning 3 gives false.
			return userCard.CardData.LimitNum <= deckCount || ( !( userCard.Count > currentDeckCount ) ) ;
		}

	}
}
