namespace DeckEdit
{
	/// <summary>
	/// カード拡大表示の再利用スクロール. 表示中のアイテムをまとめて作り直せる.
	/// </summary>
	public class InfiniteScrollFullScreen : InfiniteScroll
	{
		/// <summary>
		/// 生成済みのアイテムすべてに生成時の処理をもう一度かける.
		/// </summary>
		public void InitializeAttachObjectAll()
		{
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				OnAttachItem(m_ItemList[i].gameObject);
			}
		}
	}
}
