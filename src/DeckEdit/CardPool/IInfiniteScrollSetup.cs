/*
 * Callbacks for a card-pool scroll view's item layout and item updates.
 */
using UnityEngine;
namespace DeckEdit.CardPool
{
	// カードプールスクロールビュー内の処理
	public interface IInfiniteScrollSetup
	{
		void OnPostSetupItems(int numWidth);
		void OnUpdateItem(int itemCount,
							GameObject obj,
							bool isResize = false);
	}
}
