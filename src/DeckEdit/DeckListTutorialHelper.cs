/*
 * Placed on a deck list tutorial step, this component calls DeckListTutorialManager whenever its
 * GameObject becomes active, including at Start if it is already active. Deactivation is ignored,
 * and each reactivation repeats the call.
 */
namespace DeckEdit
{
	using UnityEngine;
	using UniRx;
	using System;

	public class DeckListTutorialHelper : MonoBehaviour 
	{
		//-----------------------------------------------
		public enum PLAY_TYPE
		{
			NONE = 0,				//!< チュートリアル追加無し.
			SAMPLE_DECK,			//!< サンプルデッキ呼出.
			END_SAMPLE_DECK,		//!< サンプルデッキ終了.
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
					// The two checks are independent and exclusive by value, and NONE matches
					// neither, so such an object does nothing.
					if( this.m_PlayType == PLAY_TYPE.SAMPLE_DECK ){
						DeckList.DeckListTutorialManager.Instance.SetupSampleDeck();
					}
					if (this.m_PlayType == PLAY_TYPE.END_SAMPLE_DECK) {
						DeckList.DeckListTutorialManager.Instance.EndSampleDeck();
					}
				})
				.AddTo(this)
				;
		}
	}
}
