/*
 * Wraps one card entry of the card JSON as an immutable ICard. The constructor copies scalar
 * values by key and turns the version, category, color, rarity and race strings into enums through
 * CardHelpers. It also freezes the battle points and ability strings into read-only collections.
 * MockCards.Load builds one instance per list entry and keys it by CardId. ToString gives a
 * one-line summary for logging.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

using SimpleJSON;

namespace Alralin.Modules.Data.Mock
{
	public class MockCard : ICard
	{
		#region Properties

		private int cardId;
		public int CardId
		{ get { return cardId; } }

		private int cardNum;
		public int CardNum
		{ get { return cardNum; } }
		
		private CardVersion releaseVer;
		public CardVersion ReleaseVer
		{ get { return releaseVer; } }
		
		private CardDischargeVersion dischargeVer;
		public CardDischargeVersion DischargeVer
		{ get { return dischargeVer; } }

		private CardCategory category;
		public CardCategory Category
		{ get { return category; } }

		private CardColor color;
		public CardColor Color
		{ get { return color; } }

		private CardRace race;
		public CardRace Race
		{ get { return race; } }

		private CardRarity rarity;
		public CardRarity Rarity
		{ get { return rarity; } }

		private int cost;
		public int Cost
		{ get { return cost; } }

		private string dataId;
		public string DataId
		{ get { return dataId; } }
		
		private string name;
		public string Name
		{ get { return name; } }
		
		private string text;
		public string Text
		{ get { return text; } }
		
		private string textFlavor;
		public string TextFlavor
		{ get { return textFlavor; } }

		/// <summary>
		/// Three battle point values, in the order of the bp array.
		/// </summary>
		private ReadOnlyCollection<int> battlePoint;
		public ReadOnlyCollection<int> BattlePoint
		{ get { return battlePoint; } }

		/// <summary>
		/// Five ability strings, in the order of the ability array.
		/// </summary>
		private ReadOnlyCollection<string> abilities;
		public ReadOnlyCollection<string> Abilities
		{ get { return abilities; } }

		private string textureFileName;
		public string TextureFileName
		{ get { return textureFileName; } }

		
		private string artChangeTexture;
		public string ArtChangeTexture
		{ get { return artChangeTexture; } }

		private int limitNum;
		public int LimitNum
		{ get { return limitNum; } }

		private int minCardNum;
		public int MinCardNum
		{ get { return minCardNum; } }

		private int maxCardNum;
		public int MaxCardNum
		{ get { return maxCardNum; } }

		private int breakRp;
		public int BreakRP
		{ get { return breakRp; } }

		private int dob;
		public int DOB
		{ get { return dob; } }

		private long releasedAt;
		public long ReleasedAt
		{ get { return releasedAt; } }
		#endregion

		#region Constructors

		/// <summary>
		/// Any exception thrown while reading data propagates out of the constructor;
		/// MockCards.Load catches it and skips that card.
		/// </summary>
		public MockCard(JSONNode data)
		{
			cardId = data["マスターID"].AsInt;
			cardNum = data["カード番号"].AsInt;
			cost = data["コスト"].AsInt;
			name = data["名前"];
			text = data["テキスト"];
			dataId = data["データID"];
			
			textFlavor = data["フレーバーテキスト"];
			textureFileName = data["カードテクスチャファイル名"];
			artChangeTexture = data["アートチェンジテクスチャ"];
			
			limitNum = data["制限枚数"].AsInt;
			minCardNum = data["所持最低枚数"].AsInt;
			maxCardNum = data["所持最大枚数"].AsInt;
			// ReleasedAt, BreakRP and DOB are not read from the data: every card gets 0, 100 and 1
			// respectively.
			releasedAt = 0;
			breakRp = 100;
			dob = 1;

			releaseVer = CardHelpers.ParseVersion(data["リリースVer"]);
			dischargeVer = CardHelpers.ParseDischargeVersion(data["排出Ver"]);
			category = CardHelpers.ParseCategory(data["カテゴリー"]);
			color = CardHelpers.ParseColor(data["属性"]);
			rarity = CardHelpers.ParseRarity(data["レアリティ"]);
			race = CardHelpers.ParseRace(data["種族"]);

			// Battle points are always exactly three values, read from indices 0 to 2 of the bp
			// array.
			List<int> tempBattlePoint = new List<int>();
			tempBattlePoint.Add(data["bp"][0].AsInt);
			tempBattlePoint.Add(data["bp"][1].AsInt);
			tempBattlePoint.Add(data["bp"][2].AsInt);
			battlePoint = tempBattlePoint.AsReadOnly();

			// Ability slots are always exactly five strings, read from indices 0 to 4 of the
			// ability array.
			List<string> tempAbilities = new List<string>();
			tempAbilities.Add(data["ability"][0]);
			tempAbilities.Add(data["ability"][1]);
			tempAbilities.Add(data["ability"][2]);
			tempAbilities.Add(data["ability"][3]);
			tempAbilities.Add(data["ability"][4]);
			abilities = tempAbilities.AsReadOnly();
		}
		
		public override string ToString()
		{
			// The value printed under the label Ver is DischargeVer, not ReleaseVer.
			return string.Format("[MockCard Id:{0}, Name:{1}, Category:{2}, Race:{3}, Rarity:{4}, Cost:{5}, Ver: {6}]", this.CardId, this.Name, this.Category, this.Race, this.Rarity, this.Cost, this.DischargeVer);
		}
		
		#endregion
	}
}
