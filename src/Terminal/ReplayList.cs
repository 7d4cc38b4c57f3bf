/*
 * Builds replay rows under a layout from one prefab, either rebuilding the whole list with a click
 * action or appending a single row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Terminal
{
	public class ReplayList : MonoBehaviour
	{
		/// <summary> 各項目情報のプレハブ </summary>
		[SerializeField, TooltipAttribute("リストアイテム")]
		GameObject m_ListItem = null;
		/// <summary> スクロール後、実際に表示するGridレイアウト </summary>
		[SerializeField, TooltipAttribute("レイアウト")]
		GameObject m_Layout = null;

		// Use this for initialization
		void Start( )
		{

		}

		/// <summary> 一括でレプレイリストを表示する </summary>
		public void Initialize( List<ReplayInfo> i_InfoList , UnityAction i_Action )
		{
			// 表示リストのクリア
			foreach( Transform child in m_Layout.transform )
			{
				// Old rows are removed at the end of the frame, before the new rows are built.
				GameObject.Destroy( child.gameObject );
			}
			i_InfoList.ForEach( ( ReplayInfo info ) =>
			{
				GameObject tmpObj = UnityEx.CreateAddChild( m_Layout , m_ListItem , true );
				// Each row must hold a ReplayListItem in its children, and every row receives the
				// same action.
				tmpObj.GetComponentInChildren<ReplayListItem>( ).SetParam( info , i_Action );
			} );
		}

		/// <summary> 要素を一つ追加する </summary>
		public void SetParam( ReplayInfo i_Info )
		{
			GameObject tmpObj = UnityEx.CreateAddChild( m_Layout , m_ListItem , true );
			// The appended row is given no action.
			tmpObj.GetComponentInChildren<ReplayListItem>( ).SetParam( i_Info );
		}
	}
}
