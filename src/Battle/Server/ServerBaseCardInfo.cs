/*
 * Builds a serializable snapshot of one card's static data from an ICard. The constructor copies
 * the scalar fields and exactly three battle point levels, and turns five ability entries into
 * names through the AbilityManager singleton. It also asks that singleton for the card's
 * activation count. The AbilityManager instance must be available before construction, or the
 * ability and activation-count lookups fail.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using System;
using System.Collections.Generic;

namespace Battle.Server
{
    /// <summary>
    /// サーバーカード情報
    /// </summary>
    [Serializable]
    public class ServerBaseCardInfo
    {

		//========================================================================
		// メソッド
		//========================================================================
		public ServerBaseCardInfo ( ICard baseCard )
		{
			// The source id is cast to uint before it is wrapped in a CardID.
			this.CardId = new CardID((uint)baseCard.CardId, false);
			Category = baseCard.Category;
			Element = baseCard.Color;
			Race = baseCard.Race;
			Cost = baseCard.Cost;
			Name = baseCard.Name;
			Text = baseCard.Text;

			BattlePoint = new List<int>();
			// Copies indices 0 to 2 only, so the source needs at least three entries or indexing
			// throws; any further entries are ignored.
			for ( int i = 0; i<=2; i++ )
			{
				BattlePoint.Add(baseCard.BattlePoint[i]);
			}
			Abilities = new List<string>();
			for ( int i = 0; i <= 4; i++ )
			{
				// Each of the five entries is parsed as an int with int.Parse, so a non-numeric
				// entry throws FormatException; only the resolved ability's Name is kept.
				Abilities.Add( SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityById( int.Parse(baseCard.Abilities[i]) ).Name );
			}

			TextureFileName = baseCard.TextureFileName;

			ActivationCount = SingletonMonoBehaviour<AbilityManager>.Instance.GetActivationCount( baseCard.CardId );
		}

		/// <summary>
		/// カードID
		/// </summary>
		public CardID CardId
		{
			get;
			set;
		}

		///カテゴリー
		public CardCategory Category
		{
			get;
			set;
		}
		///属性
		public CardColor Element
		{
			get;
			set;
		}
		///種族
		public CardRace Race
		{
			get;
			set;
		}
		///コスト
		public int Cost
		{
			get;
			set;
		}
		///名前
		public string Name
		{
			get;
			set;
		}
		///テキスト
		public string Text
		{
			get;
			set;
		}
		///Lv1～3のBP
		public List<int> BattlePoint
		{
			get;
			set;
		}
		///アビリティ名
		public List<string> Abilities
		{
			get;
			set;
		}
		///カードの画像ファイル名
		public string TextureFileName
		{
			get;
			set;
		}

        /// <summary>
        /// カードの使用（発動）可能回数
        /// </summary>
		public int ActivationCount
		{
			get;
			set;
		}

		public int GetBP( int lv )
		{
			// The level is 1-based: GetBP(2) returns BattlePoint[1], and GetBP(0) or GetBP(4)
			// returns 0 instead of throwing.
			if ( lv < 1 || lv > 3 )
			{
				return 0;
			}
			return BattlePoint[lv - 1];
		}


	}
}
