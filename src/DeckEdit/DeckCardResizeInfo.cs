/*
 * A serializable pair of a resize kind and a Vector2 size delta. It is set by the constructor or
 * by Unity serialization, and two getter-only properties read it back.
 */
using UnityEngine;

namespace DeckEdit
{
	[System.Serializable]
	public class DeckCardResizeInfo
	{
		/// <summary>
		/// サイズ変更する箇所.
		/// </summary>
		public enum TYPE
		{
			MINIMUM,// 最小化
			NORMAL,// 通常化
			LARGE,// 拡大
		}

		/// <summary>
		/// Both fields are serialized, so values saved on an object in the inspector replace the
		/// zero size delta default.
		/// </summary>
		[SerializeField]
		private DeckCardResizeInfo.TYPE m_type ;
		[SerializeField]
		private Vector2 m_SizeDelta = Vector2.zero ;

		public DeckCardResizeInfo( DeckCardResizeInfo.TYPE type , Vector2 sizeDelta )
		{
			m_type = type;
			m_SizeDelta = sizeDelta;
		}

		/// <summary>
		/// 拡縮タイプ取得.
		/// </summary>
		public DeckCardResizeInfo.TYPE GetResizeType
		{
			get { return m_type ; }
		}

		/// <summary>
		/// SizeDelta取得.
		/// </summary>
		public Vector2 GetSizeDelta
		{
			get { return m_SizeDelta ; }
		}
	}
}
