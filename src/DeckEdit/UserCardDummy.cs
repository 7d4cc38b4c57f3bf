/*
 * Stands in for an owned card when only a card id is known. The count, status and flags are fixed
 * defaults, and only the foil flag is worked out from the id. Static card data is looked up on
 * each read through CardHelpers and StaticDataManager.
 */
using System;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;

namespace DeckEdit
{
	/// <summary>
	/// カードを並べるのに使うダミーのカードデータ。
	/// MySQLデータを借りるのにカードIDしか使わないので、Countなどは偽物。
	/// </summary>
	public class UserCardDummy : IUserCard
	{
		public UserCardDummy( int id )
		{
			this.cardId = id;
			this.count = 0;
			this.status = CardStatus.Normal;
			this.isGold = false;
			this.isGoldEnabled = false;
			// Ids above 10000 count as foil art, so 10001 is foil and 10000 is not.
			this.isFoil = this.cardId > 10000; // とりあえずカードIDが10000を超えていたらアートにしておく。
			this.isFavourite = false;
			this.hasSeen = false;
		}

		int cardId;
		int count;
		CardStatus status;
		bool isGold;
		bool isGoldEnabled;
		bool isFoil;
		bool isFavourite;
		bool hasSeen;

		public event EventHandler OnChanged;

		/// <summary>
		/// Maps the stored id to its static id, while CardIdArt returns the stored id unchanged.
		/// </summary>
		public int CardId 
		{ 
			get 
			{
				return CardHelpers.GetStaticId( cardId );
			}
		}

		public int CardIdArt 
		{ 
			get 
			{
				return cardId;
			}
		}

		public ICard CardData 
		{ 
			get 
			{
				return StaticDataManager.Instance.GetCard( CardHelpers.GetStaticId( cardId ) );
			}
		}

		public int Count 
		{ 
			get 
			{
				return count;
			}
		}

		public CardStatus Status 
		{ 
			get 
			{
				return status;
			}
		}

		public bool IsGold 
		{ 
			get 
			{
				return isGold;
			}
		}

		public bool IsGoldEnabled 
		{ 
			get 
			{
				return isGoldEnabled;
			}
		}

		public bool IsFoil 
		{ 
			get 
			{
				return isFoil;
			}
		}

		public bool IsFavourite 
		{ 
			get 
			{
				return isFavourite;
			}
		}

		public bool HasSeen 
		{ 
			get 
			{
				return hasSeen;
			}
		}

		public override string ToString()
		{
			// Does a static-data lookup through CardData for each call, once for the id and once
			// for the card text.
			return $"[UserCard Id:{( this as IUserCard ).CardData.CardId}, Gold:{isGold}, Foil:{isFoil}, isFavourite:{isFavourite}] {(this as IUserCard).CardData}";
		}
	}
}
