/*
 * Ends a deck list tutorial each time its GameObject becomes active, including at Start if it is
 * already active. NORMAL completes the regular tutorial, and PLAYING_DECKEDIT calls the variant
 * used on returning from deck editing.
 */
namespace DeckList
{
	using UnityEngine;
	using UniRx;
	using System;

	public class DeckListTutorialEnd : MonoBehaviour 
	{
		//-----------------------------------------------
		public enum PLAY_TYPE
		{
			NORMAL = 0,				//!< いわゆるデッキ一覧で最新SWで見たらデッキ編成チュートリアル導入する.
			PLAYING_DECKEDIT,		//!< デッキ編成チュートリアルを進行中で、デッキ一覧からの戻りで終了確認.
		}
		//-----------------------------------------------


		//----------------------------------------------------------
		#region inspector 
		//----------------------------------------------------------

		[SerializeField]
		private PLAY_TYPE m_PlayType;

		//----------------------------------------------------------
		#endregion inspector
		//----------------------------------------------------------
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
			// 自分もアクティブになったら進行させる
			this.gameObject.ObserveEveryValueChanged( obj => obj.activeSelf )
				.Where( activeSelf => { bool SELF = true; return activeSelf == SELF; } )
				.Subscribe( _ =>  {
					// Any value outside the two members falls through the switch without a call.
					switch( m_PlayType ) {
					case PLAY_TYPE.NORMAL:
						DeckListTutorialManager.Instance.CompleteTurtorial ();
						break;
					case PLAY_TYPE.PLAYING_DECKEDIT:
						DeckListTutorialManager.Instance.CompleteTurtorialPlayingDeckEdit ();
						break;
					}
				})
				.AddTo(this)
				;
		}
	}
}
