using System;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// CardRPのインターフェース
	/// </summary>
	public interface ICardRp {
		/// <summary>
		/// One RP value, keyed by version, action, foil type and rarity.
		/// </summary>
		CardDischargeVersion Version { get; }	// カード参照バージョン
		CardRpAction Action { get;}             // 実行区分
		CardRpType Type { get; }				// RP区分
		CardRpRarity Rarity { get; }			// レアリティ
		int RP { get; }							// カードRP
	}
}
