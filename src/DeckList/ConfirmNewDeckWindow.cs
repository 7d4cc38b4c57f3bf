/*
 * Turns the new-deck confirmation buttons into one of three choices passed to a caller's callback:
 * sample deck, new deck, or cancel. A tap on the mask also counts as cancel. Initialize only
 * subscribes and finishes at once; this code neither shows nor hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace DeckList
{
    /// <summary>
    /// 新規デッキ作成の確認ウインドウ
    /// </summary>
    public class ConfirmNewDeckWindow : MonoBehaviour{


        #region inspector

        [SerializeField]
        private Button m_BtnSampleDeck; // サンプルデッキボタン

        [SerializeField]
        private Button m_BtnNewDeck; // 新規デッキボタン

        [SerializeField]
        private Button m_BtnCancel; // キャンセルボタン

        [SerializeField]
        private Button m_BtnMask;

        #endregion


        #region method
		/// <summary>
		/// 最初と再初期化時に必ず呼ばれるコールバック。
		/// 外 からフルパスで呼ばれる
		/// </summary>
		/// <returns></returns>
        public IEnumerator Initialize(Action<CONFIRM_CREATE_DECK> callback)
        {
            // ボタンのコールバック設定
            m_BtnSampleDeck
                .OnClickAsObservable()
                .Subscribe( _ => {
                    Close(CONFIRM_CREATE_DECK.SAMPLE_DECK, callback);
                })
                .AddTo( this );

            m_BtnNewDeck
                .OnClickAsObservable()
                .Subscribe( _ => {
                    Close(CONFIRM_CREATE_DECK.NEW_DECK, callback);
                })
                .AddTo( this );
            
            m_BtnCancel
                .OnClickAsObservable()
                .Subscribe( _ => {
                    Close(CONFIRM_CREATE_DECK.CANCEL, callback);
                })
                .AddTo( this );

            // A tap on the mask is treated exactly like the Cancel button.
            m_BtnMask
                .OnClickAsObservable()
                .Subscribe(_ => {
                    Close(CONFIRM_CREATE_DECK.CANCEL, callback);
                })
                .AddTo( this );

	    	yield break;
        }

        #endregion

        void Close(CONFIRM_CREATE_DECK type, Action<CONFIRM_CREATE_DECK> callback){
            // Only forwards the choice, so the callback given to Initialize must be non-null.
            callback(type);
        }
    }
}
