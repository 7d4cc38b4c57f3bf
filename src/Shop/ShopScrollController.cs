/*
 * Extends ScrollRect with an animated move of the content by a vertical offset, then runs a
 * callback when it lands. The sibling ShopListBase is refreshed on each animation frame and each
 * drag frame. A new scroll request or a user drag stops any running animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Shop
{
	public class ShopScrollController : ScrollRect
	{
		private Coroutine m_Coroutine;
		private ShopListBase m_ShopList;

		private ShopListBase ShopList
		{ 
			get
			{
				if( m_ShopList == null )
				{
					m_ShopList = GetComponent<ShopListBase>();
				}
				return m_ShopList;
			}
		}

		public void ContentScrollStart( float contentAdjustY, UnityAction callBack )
		{
			StopContentScroll();
			m_Coroutine = StartCoroutine( Scroll( contentAdjustY, callBack ) );
		}

		private void StopContentScroll()
		{
			if( m_Coroutine != null )
			{
				StopCoroutine( m_Coroutine );
			}
		}

		/// <summary>
		/// Eases out quadratically over 0.2 seconds. With dist 100, at time 0.1 the remaining
		/// offset is 100 × 0.25, so the content has covered 75. Only y is driven; x keeps its
		/// current value.
		/// </summary>
		IEnumerator Scroll( float contentAdjustY, UnityAction callBack )
		{
			if( content == null ) yield break;
			Vector3 startPos = content.transform.position;
			Vector3 endPos = content.transform.position;
			endPos.y += contentAdjustY;
			float dist = endPos.y - startPos.y;
			float baseTime = 0.2f;
			float time = baseTime;

			// Clearing velocity before and after the animation stops ScrollRect inertia from
			// moving the content during or right after the move.
			StopMovement();
			while( time > 0 )
			{
				Vector3 pos = content.transform.position;
				pos.y = endPos.y - dist * ( time / baseTime ) * ( time / baseTime );
				content.transform.position = pos;

				time -= Time.deltaTime;

				//コンテンツ更新
				ShopList.ScrollUpdate();
				yield return null;
			}
			// Snaps to the exact target, since the last frame's time step usually stops short of
			// it.
			content.transform.position = endPos;
			//コンテンツ更新
			ShopList.ScrollUpdate();
			StopMovement();
			if( callBack != null )
			{
				callBack.Invoke();
			}
			Debug.Log( "Content Scroll End" );
		}

		public override void OnBeginDrag( PointerEventData eventData )
		{
			base.OnBeginDrag( eventData );
			Debug.Log( "OnBeginDrag" );
			// A drag takes over from any running animated scroll, and that scroll's callback then
			// never runs.
			StopContentScroll();
		}

		public override void OnEndDrag( PointerEventData eventData )
		{
			base.OnEndDrag( eventData );
			Debug.Log( "OnEndDrag" );
			ShopList.OnScrollDragEnd();
		}

		public override void OnDrag( PointerEventData data )
		{
			base.OnDrag( data );

			ShopList.ScrollUpdate();
		}
	}
}
