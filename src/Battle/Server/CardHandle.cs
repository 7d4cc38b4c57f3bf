/*
 * Wraps an int as a card handle whose equality, inequality and hash all depend only on that int,
 * with None holding -1.
 */
using System;

namespace Battle.Server
{
	/// <summary>
	/// サーバカードハンドル構造体
	/// </summary>
	[Serializable]
	public struct CardHandle
	{
		//========================================================================
		// メソッド
		//========================================================================
		public CardHandle( int value )
		{
			this.Value = value;
		}

		/// <summary>
		/// Any handle built from -1 compares equal to None, because == looks only at Value.
		/// </summary>
		public static CardHandle None = new CardHandle( -1 );


		public override bool Equals ( object obj )
		{
			// base.Equals returns false when obj is not a CardHandle, so the cast after && only
			// runs on a matching type and cannot throw.
			return base.Equals ( obj ) && this.Value == ( (CardHandle)obj ).Value;
		}

		public override int GetHashCode ()
		{
			// The hash is the raw value, so handles that are equal under == and Equals share a
			// hash.
			return this.Value;
		}

		public static bool operator ==(CardHandle lhs, CardHandle rhs)
		{
			return lhs.Value == rhs.Value;
		}

		public static bool operator !=(CardHandle lhs, CardHandle rhs)
		{
			return !( lhs.Value == rhs.Value );
		}

		//========================================================================
		// フィールド
		//========================================================================
		/// <summary>
		/// カード構造体のInt値
		/// </summary>
		private int Value;
	}
}
