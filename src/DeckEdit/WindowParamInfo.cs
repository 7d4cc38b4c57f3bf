using Alralin.Modules.Data.interfaces;
using System.Collections.ObjectModel;
using UnityEngine;
using General;

namespace DeckEdit
{
	/// <summary>
	/// 現行ウィンドウパラメータ保持形式.
	/// </summary>
	public class WindowParamInfo
	{
		/// <summary>
		/// ウィンドウで使用するカードIDリスト取得/設定.
		/// </summary>
		public ReadOnlyCollection< int > CardIds { get ; set ; }
		/// <summary>
		/// ウィンドウで使用するイラストIDリスト取得/設定.
		/// </summary>
		public int CardIdArt { get ; set ; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="CardIds">カードIDリスト.</param>
		public WindowParamInfo( ReadOnlyCollection< int > CardIds , int CardIdArt )
		{
			// The reference is stored as given, so a null list stays null.
			this.CardIds = CardIds ;
			this.CardIdArt = CardIdArt ;
		}
	}
}
