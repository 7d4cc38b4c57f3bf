/*
 * Holds a card number as two values: Val, with the foil offset removed, and ValForArt, the raw
 * number kept for art lookup. Both constructors go through SetParam. SetParam derives Val from the
 * first argument and fills ValForArt with that same argument when none is given. Equality uses Val
 * only, so foil and plain numbers of one card compare equal.
 */
using System;

[Serializable]
public struct CardNo
{
	public static readonly int FOIL_IDENTIFIER = 10000;

	// Fields

	public static CardNo Empty = new CardNo();

	[UnityEngine.SerializeField]
	private uint val;
	[UnityEngine.SerializeField]
	private uint valForArt;

	// Properties

	public uint Val { get { return val; } private set { val = value < UInt32.MaxValue ? value : UInt32.MaxValue; } }
	public uint ValForArt { get { return valForArt; } private set { valForArt = value < UInt32.MaxValue ? value : UInt32.MaxValue; } }

	//Constructor
	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="Val">カードナンバー</param>
	/// <param name="ValForArt">0のとき自動的に値が入る。（引数で指定されていないことにする。アートだけの処理がValに混ざらないよーにする）</param>
	public CardNo( uint Val, uint ValForArt = 0 ) : this()
	{
		// Example: CardNo(10005) stores val 5 and valForArt 10005. CardNo(5, 10005) stores the
		// same pair. CardNo(5) stores 5 and 5.
		this.SetParam(Val, ValForArt);
	}

	public CardNo( CardNo src ) : this()
	{
		// src.Val is already below the offset, so it passes through unchanged. src.ValForArt is
		// nonzero whenever src was built from a nonzero number, so it is kept.
		this.SetParam( src.Val, src.ValForArt );
	}

	//--------------------------------------------------
	// Method
	//--------------------------------------------------

	/// <summary>
	/// パラメータをセットする
	/// </summary>
	/// <param name="_val"></param>
	/// <param name="_valForArt">0が指定されたら_valを入れる。</param>
	private void SetParam( uint _val, uint _valForArt = 0 )
	{
		// `Foil`がついたカードID => 下駄を履かせた値に変換
		val = ConvertFromValForArt( _val );
		// アート用IDの指定がなければ、引数から取ってきた値をそのまま
		valForArt = _valForArt == 0 ? _val : _valForArt;
	}

	#region object Methhod
	public override bool Equals( object obj )
	{
		return base.Equals( obj ) && this.Val == ( (CardNo)obj ).Val;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode() ^ (int)this.Val;
	}
	#endregion

	/// <summary>
	/// 引数か、自分自身だった場合Foilであるかどうかを返す
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public bool IsFoil( uint value = 0 )
	{
		// A value of 0 means "no argument" and checks this instance's ValForArt instead. As a
		// result, an explicit 0 can't be tested on its own.
		return ( value == 0 ? ValForArt : value ) >= FOIL_IDENTIFIER;
	}

	private uint ConvertFromValForArt( uint _valForArt )
	{
		// Example: 10003 is foil and becomes 3. 42 is below the offset and is returned unchanged.
		return IsFoil( _valForArt ) ? _valForArt - (uint)FOIL_IDENTIFIER : _valForArt;
	}

	//--------------------------------------------------
	// Operator
	//--------------------------------------------------

	public static bool operator ==(CardNo lhs, CardNo rhs)
	{
		// Only Val is compared, so CardNo(5) == CardNo(10005) is true even though their ValForArt
		// values differ.
		return lhs.Val == rhs.Val;
	}

	public static bool operator !=(CardNo lhs, CardNo rhs)
	{
		return lhs.Val != rhs.Val;
	}
}
