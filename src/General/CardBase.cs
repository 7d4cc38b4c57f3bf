/*
 * Base component for card objects: both Initialize overloads store the card data and then call
 * OnInitialize, so subclasses can rely on CardInfo being set when that hook runs.
 */
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UnityEngine;

namespace General
{
	/// <summary>
	/// カード関連ゲームオブジェクトのベース
	/// </summary>
	public abstract class CardBase : MonoBehaviour
	{
		private Alralin.Modules.Data.interfaces.ICard m_cardInfo;
		/// <summary>
		/// カード情報
		/// </summary>
		public Alralin.Modules.Data.interfaces.ICard CardInfo { get { return m_cardInfo; } }

		protected abstract void OnInitialize();

		/// <summary>
		/// 初期化、CardIDから(ローカル：デバッグ)
		/// </summary>
		/// <param name="cardId">カードID</param>
		public void Initialize( CardID cardId )
		{
			// Takes whichever source BaseCardInfoDB currently selects, tutorial dummies included.
			m_cardInfo = BaseCardInfoDB.GetInfo( cardId );
			OnInitialize();
		}

		/// <summary>
		/// 初期化、CardIDから(サーバー)
		/// </summary>
		/// <param name="cardId">カードID</param>
		public void Initialize( int cardId )
		{
			// Maps the int through CardHelpers.GetStaticId before looking it up in
			// StaticDataManager.
			m_cardInfo = StaticDataManager.Instance.GetCard( CardHelpers.GetStaticId( cardId ) );
			OnInitialize();
		}
	}
}
