/*
 * Card classification enums for static data: category, color, discharge version, race, rarity and
 * version. Every enum opens with a dummy member, which takes value 0 and is the default for an
 * unset field.
 */
using System;

namespace Alralin.Modules.StaticData.Types
{
	public enum CardCategory
	{
		Dummy,
		Monster,
		EvoMonster,
		Trigger,
		Tactics,
		Intercept,
		Joker,
		Virus
	}

	public enum CardColor
	{
		Dummy,
		Red,
		Yellow,
		Blue,
		Green,
		Colorless
	}

	/// <summary>
	/// Members take consecutive implicit values from 0, so Basic is 1, PR is 2 and Tenth is 12.
	/// Inserting a member shifts every value after it. Any reference to a member marked Obsolete
	/// raises a compiler warning, not an error.
	/// </summary>
	public enum CardDischargeVersion
	{
		Dummy,
		Basic,
		PR,
		First,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Second,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Third,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Fourth,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Fifth,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Sixth,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Seventh,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Eighth,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Ninth,
		[Obsolete("これ以上定義を増やさないでください。BPCを用いて移行してください。")]
		Tenth
	}

	public enum CardRace
	{
		Dummy,
		RareAnimal,
		Warrior,
		Mage,
		Spirit,
		Devil,
		Beast,
		DragonSub,
		Machine,
		Giant,
		Marine,
		Undead,
		Hero,
		God,
		Dragon,
		Samurai,
		Ninja,
		Angel,
		Insect,
		Thief,
		Clown,
		GodBeast,
		Dancer,
		FourHolyBeast,
		Virus,
		Weapon
	}

	/// <summary>
	/// PR follows the eight obsolete members and so has value 9. Removing those members would
	/// change that number.
	/// </summary>
	public enum CardRarity
	{
		Dummy,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		C,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		UC,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		R,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		VR,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		SR,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		LR,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		Dummy_R1,
		[Obsolete("これ以上定義を増やさないでください。Cardleadから入手可能なカードを使用してください.")]
		Dummy_R2,
		PR
	}

	/// <summary>
	/// PR is 15 and EMPTY is 16, the last value.
	/// </summary>
	public enum CardVersion
	{
		DUMMY,
		Ver1_0,
		Ver1_0EX1,
		Ver1_1,
		Ver1_1EX1,
		Ver1_1EX2,
		Ver1_2,
		Ver1_2EX,
		Ver1_3,
		Ver1_3EX1,
		Ver1_3EX2,
		Ver1_4,
		Ver1_4EX,
		Ver1_4EX2,
		Ver1_4EX3,
		PR,
		EMPTY
	}
}
