/*
 * Identifies a card by one stored number in which values of FOIL_IDENTIFIER and above mark a foil
 * print, with IsGold carried alongside. Val removes that offset so the foil and plain prints of
 * one card share an identity, while ValForArt keeps the raw number. The equality operators compare
 * Val only.
 */
using System;

[Serializable]
public struct CardID
{
	public static readonly uint FOIL_IDENTIFIER = 10000;
	public static readonly string FOIL_IDENTIFIER_SUFFIX = "_Suffix";

	// Fields

	public static CardID Empty = new CardID();

	[UnityEngine.SerializeField]
	private uint valForArt;

	// Properties

	public bool IsFoil { get { return ValForArt >= FOIL_IDENTIFIER; } }
	public bool IsGold { private set; get; }
	/// <summary>
	/// Example: a stored 10005 gives Val 5 and IsFoil true, and a stored 5 gives Val 5, so the two
	/// IDs are equal under ==.
	/// </summary>
	public uint Val { get { return ValForArt > FOIL_IDENTIFIER ? ValForArt - FOIL_IDENTIFIER : ValForArt; } }
	public uint ValForArt { get { return valForArt; } private set { valForArt = value < UInt32.MaxValue ? value : UInt32.MaxValue; } }

	//Constructor

	public CardID( uint value, bool isGold = false ) : this()
	{
		ValForArt = value;
		IsGold = isGold;
	}

	public CardID( CardID src ) : this( src.ValForArt, src.IsGold ) { }

	// Methods

	public override bool Equals(object obj)
	{
		// base.Equals compares every field of the struct, including IsGold, so Equals can be false
		// where == is true.
		return base.Equals( obj ) && this.Val == ( (CardID)obj ).Val;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode() ^ (int)this.Val;
	}

	public bool IsEmpty()
	{
		return this.Val == 0;
	}

	// デバッグ用
	public void DBG_SetID( uint value )
	{
		ValForArt = value;
	}

	// Operators

	public static bool operator ==(CardID lhs, CardID rhs)
	{
		return lhs.Val == rhs.Val;
	}

	public static bool operator !=(CardID lhs, CardID rhs)
	{
		return lhs.Val != rhs.Val;
	}
}
