/*
 * Raw card record as loaded from serialized data, together with CardHelpers, which turns that
 * record's text fields into enums and answers id and legality questions. Most Parse methods first
 * match fixed Japanese labels and then fall back to Enum.Parse on the value itself, so they accept
 * both the source labels and the enum member names. Any other value is rethrown as
 * FormatException. Card.SetData calls these parsers in turn on a single CardData. Ids at or above
 * FoilIdentifier mark foil copies, and the remainder gives the base id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.StaticData.Data
{
	[Serializable]
	public class CardData
	{
		/// <summary>
		/// cardId is numeric, while id is a separate string that Card stores as DataId.
		/// </summary>
		public int cardId { get; set; }

		public int cardNum { get; set; }

		public string releaseVer { get; set; }

		public string dischargeVer { get; set; }

		public string category { get; set; }

		public string color { get; set; }

		public string race { get; set; }

		public string rarity { get; set; }

		public int cp { get; set; }

		public string id { get; set; }

		public string cardTexture { get; set; }

		public string artChangeTexture { get; set; }

		public int deckLimit { get; set; }

		public int minOwnLimit { get; set; }

		public int maxOwnLimit { get; set; }

		public long releasedAt { get; set; }

		public int rp { get; set; }

		/// <summary>
		/// Card requires at least three entries here.
		/// </summary>
		public List<int> battlePoint { get; set; }

		/// <summary>
		/// May be null, in which case Card uses an empty ability list.
		/// </summary>
		public List<string> abilityIds { get; set; }

		public override string ToString ()
		{
			return string.Format ("[CardData id:{0}]", cardId);
		}
	}

	public static class CardHelpers
	{
		/// <summary>
		/// Ids from 10000 up are foil, and the id modulo 10000 is the base id, so 10363 maps to
		/// 363.
		/// </summary>
		public const int FoilIdentifier = 10000;
		
		#region ParsingFunctions
		public static CardVersion ParseVersion(string str)
		{
			switch(str)
			{
			case "ダミー":
				return CardVersion.DUMMY;
			// Empty maps to EMPTY here, whereas ParseDischargeVersion maps it to Dummy.
			case "":
				return CardVersion.EMPTY;
			default:
				try
				{
					// Dots become underscores before matching, so "Ver1.1" resolves to Ver1_1.
					// This match is case-sensitive, unlike the color, category, race and rarity
					// parsers. A null input fails inside the try and also ends up as a
					// FormatException.
					return (CardVersion)Enum.Parse(typeof(CardVersion), str.Replace(".","_"));
				}
				catch
				{
					throw new FormatException(string.Format("This value '{0}' is unknown as a CardVersion", str));
				}
			}
		}

		public static CardDischargeVersion ParseDischargeVersion(string str)
		{
			switch (str)
			{
			case "":
			case "ダミー":
			{
				return CardDischargeVersion.Dummy;
			} break;

			case "ベーシック":
				return CardDischargeVersion.Basic;

			case "PR":
				return CardDischargeVersion.PR;

			case "第一弾":
				return CardDischargeVersion.First;

			case "第二弾":
				return CardDischargeVersion.Second;

			case "第三弾":
				return CardDischargeVersion.Third;

			case "第四弾":
				return CardDischargeVersion.Fourth;

			case "第五弾":
				return CardDischargeVersion.Fifth;

			case "第六弾":
				return CardDischargeVersion.Sixth;

			case "第七弾":
				return CardDischargeVersion.Seventh;

			case "第八弾":
				return CardDischargeVersion.Eighth;

			case "第九弾":
				return CardDischargeVersion.Ninth;
				
			case "第十弾":
				return CardDischargeVersion.Tenth;

			default:
			{
				try
				{
					// The fallback accepts an enum member name, with the same dot-to-underscore
					// rewrite as ParseVersion.
					return (CardDischargeVersion)Enum.Parse(typeof(CardDischargeVersion), str.Replace(".","_"));
				}
				catch
				{
					throw new FormatException(string.Format("This value '{0}' is unknown as a CardVersion", str));
				}
			} break;
			}
		}

		public static CardColor ParseColor(string str)
		{
			switch (str)
			{
			case "ダミー":
				return CardColor.Dummy;

			case "赤":
				return CardColor.Red;

			case "黄":
				return CardColor.Yellow;

			case "青":
				return CardColor.Blue;

			case "緑":
				return CardColor.Green;

			case "無色":
				return CardColor.Colorless;

			default:
				{
					try
					{
						// The match ignores case, so "red" and "RED" both give Red.
						return (CardColor)Enum.Parse(typeof(CardColor), str, true);
					}
					catch
					{
						throw new FormatException(string.Format("This value '{0}' is unknown as a CardColor", str));
					}
				};
			}
		}

		public static CardCategory ParseCategory(string str)
		{
			switch (str)
			{
			case "ダミー":
				return CardCategory.Dummy;
			case "モンスター":
				return CardCategory.Monster;
			case "進化獣":
				return CardCategory.EvoMonster;
			case "トリガー":
				return CardCategory.Trigger;
			case "タクティクス":
				return CardCategory.Tactics;
			case "インターセプト":
				return CardCategory.Intercept;
			case "ジョーカー":
				return CardCategory.Joker;
			case "ウィルス":
				return CardCategory.Virus;
			default:
				{
					try
					{
						return (CardCategory)Enum.Parse(typeof(CardCategory), str, true);
					}
					catch
					{
						throw new FormatException(string.Format("This value '{0}' is unknown as a CardCategory", str));
					}
				};
			}
		}

		/// <summary>
		/// Card calls this only for categories other than Trigger and Intercept.
		/// </summary>
		public static CardRace ParseRace(string str)
		{
			switch (str)
			{
			case "":
			case "ダミー":		return CardRace.Dummy;
			case "珍獣":		return CardRace.RareAnimal;
			case "戦士":		return CardRace.Warrior;
			case "魔導士":		return CardRace.Mage;
			case "精霊":		return CardRace.Spirit;
			case "悪魔":		return CardRace.Devil;
			case "獣":			return CardRace.Beast;
			case "亜竜":		return CardRace.DragonSub;
			case "機械":		return CardRace.Machine;
			case "巨人":		return CardRace.Giant;
			case "海洋":		return CardRace.Marine;
			case "不死":		return CardRace.Undead;
			case "英雄":		return CardRace.Hero;
			case "神":			return CardRace.God;
			case "竜":			return CardRace.Dragon;
			case "侍":			return CardRace.Samurai;
			case "忍者":		return CardRace.Ninja;
			case "天使":		return CardRace.Angel;
			case "昆虫":		return CardRace.Insect;
			case "盗賊":		return CardRace.Thief;
			case "道化師":		return CardRace.Clown;
			case "神獣":		return CardRace.GodBeast;
			case "舞姫":		return CardRace.Dancer;
			case "四聖獣":		return CardRace.FourHolyBeast;
			case "ウィルス":	return CardRace.Virus;
			case "武神":
			case "takemi":		return CardRace.Weapon;

			default:
			{
				try
				{
					return (CardRace)Enum.Parse(typeof(CardRace), str, true);
				}
				catch
				{
					throw new FormatException(string.Format("This value '{0}' is unknown as a CardRace", str));
				}
			} break;
			}
		}

		public static CardRarity ParseRarity(string str)
		{
			switch (str)
			{
			case "ダミー":
				return CardRarity.Dummy;

			default:
				{
					try
					{
						// Apart from the dummy label there are no fixed labels, so source values
						// must match an enum member name, ignoring case.
						return (CardRarity)Enum.Parse(typeof(CardRarity), str, true);
					}
					catch
					{
						throw new FormatException(string.Format("This value '{0}' is unknown as a CardRarity", str));
					}
				} break;
			}
		}

		public static CardStatus ParseCardStatus(string str)
		{
			// Null or empty means Normal. Any other unknown value lets Enum.Parse throw its
			// ArgumentException directly.
			if (string.IsNullOrEmpty(str))
			{
				return CardStatus.Normal;
			}

			return (CardStatus)Enum.Parse(typeof(CardStatus), str, true);
		}
		#endregion

		/// <summary>
		/// Works for both foil and non-foil ids. Ids below 10000 come back unchanged.
		/// </summary>
		public static int GetStaticId(int cardId)
		{
			return cardId % FoilIdentifier;
		}

		public static bool IsFold(int cardId)
		{
			return cardId >= FoilIdentifier;
		}

		// Mettre ici la validation des cartes 
		public static bool IsValid(ICard card)
		{
			// Starts true only for Basic. The checks below can only switch it to true, so their
			// order does not matter. For example, a PR card from Ver1_1 is valid, a PR card from
			// any other version is not, and a Second card is valid only with one of the two listed
			// ids.
			bool		valid = card.DischargeVer == CardDischargeVersion.Basic;

			if (card.DischargeVer == CardDischargeVersion.First)
			{
				valid = true;
			}

			if (card.DischargeVer == CardDischargeVersion.PR)
			{
				if (card.ReleaseVer == CardVersion.Ver1_0 
					|| card.ReleaseVer == CardVersion.Ver1_1)
				{
					valid = true;
				}
			}

			// Chakuriki and his foil should be considered valid
			if (card.CardId == 363
				|| card.CardId == 367
				)
			{
				valid = true;
			}

			return valid;
		}

	}
}
