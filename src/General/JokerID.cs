/*
 * Holds a joker id and its default custom id, both set once by the constructor and read-only
 * afterwards.
 */
namespace General
{
	public class JokerID
	{
		public JokerID( uint jokerId, uint defaultId )
		{
			m_ID = jokerId;
			m_DefaultCustomID = defaultId;
		}
		private uint m_ID = 0; //　ジョーカーID
		public uint ID
		{
			get{ return this.m_ID; }
		}
		/// <summary>
		/// デフォルトカスタムID
		/// </summary>
		private uint m_DefaultCustomID = 0;
		public uint DefaultCustomID
		{
			get{ return this.m_DefaultCustomID; }
		}
	}
}
