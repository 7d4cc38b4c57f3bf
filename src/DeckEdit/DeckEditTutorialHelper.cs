/*
 * Placed on a tutorial step object, this component tells DeckEditTutorialManager to run the step
 * chosen by m_PlayType each time its GameObject becomes active. ObserveEveryValueChanged polls
 * activeSelf every frame and also emits the value it first sees. As a result, an object already
 * active at Start fires at once. Deactivation is filtered out, and each later reactivation fires
 * the step again.
 */
namespace DeckEdit
{
	using UnityEngine;
	using UniRx;
	using System;

	public class DeckEditTutorialHelper : MonoBehaviour
	{
		//-----------------------------------------------
		public enum PLAY_TYPE
		{
			/// <summary>
			/// Unity stores the inspector choice as the enum's integer, so reordering or inserting
			/// members changes which step existing objects run.
			/// </summary>
			DRAG_TO_DECK = 0,		//!< カードを引いてデッキに加える.
			DRAG_TO_CARDPOOL,		//!< デッキから引いてカードプールに戻す.
			DECK_VIEWER,			//!< デッキビューワー導入.
			DECK_VIEWER_END,		//!< デッキビューワー完了.
			CARD_DETAIL,			//!< カード詳細導入.
			CARD_DETAIL_END,		//!< カード詳細完了.
			CARD_DETAIL_CREATE,     //!< カード詳細制作時.
			SAVE_DECK,				//!< デッキセーブを促す.
			TUTORIAL_END,			//!< チュートリアル終了.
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
					// Each member maps to exactly one manager call; TUTORIAL_END finishes the
					// tutorial instead of setting up a step, and an out-of-range value does
					// nothing.
					switch( m_PlayType ) {
					case PLAY_TYPE.DRAG_TO_DECK:
						DeckEditTutorialManager.Instance.SetupDragToDeck();
						break;
					case PLAY_TYPE.DRAG_TO_CARDPOOL:
						DeckEditTutorialManager.Instance.SetupDragToCardPool();
						break;
					case PLAY_TYPE.DECK_VIEWER:
						DeckEditTutorialManager.Instance.SetupDeckViewer();
						break;
					case PLAY_TYPE.DECK_VIEWER_END:
						DeckEditTutorialManager.Instance.SetupDeckViewerEnd();
						break;
					case PLAY_TYPE.CARD_DETAIL:
						DeckEditTutorialManager.Instance.SetupCardDetail();
						break;
					case PLAY_TYPE.CARD_DETAIL_END:
						DeckEditTutorialManager.Instance.SetupCardDetailEnd();
						break;
					case PLAY_TYPE.CARD_DETAIL_CREATE:
						DeckEditTutorialManager.Instance.SetupCardDetailCreate();
						break;
					case PLAY_TYPE.SAVE_DECK:
						DeckEditTutorialManager.Instance.SetupSaveDeck();
						break;
					case PLAY_TYPE.TUTORIAL_END:
						DeckEditTutorialManager.Instance.CompleteTurtorial();
						break;
					}
				})
				.AddTo(this)
				;
		}
	}
}
