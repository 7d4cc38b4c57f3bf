/*
 * Yes/no style dialog that can show one of several button pairs. Every button in m_ButtonList is
 * subscribed once in Start. Open records the requested ButtonType, and SetupButton hides all
 * buttons and then shows only the pair for that type. A click on a shown button goes through
 * Close(bool), which stores the answer in IsYes and then closes through the base class, so callers
 * read IsYes after the dialog closes. The contact button is the exception: it opens a URL and
 * leaves the dialog open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace General
{
	public class CommonDialogSelect : CommonDialogBase
	{
		/// <summary>
		/// Each value is used as an index into m_ButtonList, so the serialized array must hold a
		/// button at every position in this order, up to CLOSE. Adding a kind means adding a button
		/// at the matching index.
		/// </summary>
		private enum ButtonKind
		{
			YES,		//	ボタンリストでの添字
			CHANGE,
			BUY,
			DECIDE,
			NO,
			CANCEL,
			RETRY,
			OFFICIAL,
			STORE,
			DOWNLOAD,
			CONTACT,
			CLOSE,
		}
		/// <summary>
		/// Each type picks one ButtonKind for the yes slot and one for the no slot in SetupButton.
		/// </summary>
		public enum ButtonType
		{
			YES_NO,
			CHANGE_CANCEL,
			BUY_CANCEL,
			DECIDE_CANCEL,
			RETRY_CANCEL,
			OFFICIAL_RETRY,
			STORE_CANCEL,
			DOWNLOAD_CANCEL,
			CONTACT_CLOSE,
		}
		[SerializeField]
		[Tooltip("表示文字列")]
		private Text m_Contents;
		
		/// <summary>
		/// These hold the pair chosen by the last SetupButton call and are used only to make that
		/// pair visible.
		/// </summary>
		private Button m_YesButton;	
		private Button m_NoButton;	
		[SerializeField]
		[Tooltip("ボタンリスト")]
		private Button[] m_ButtonList;

		//	プロパティ
		public bool IsYes { get; set; }

		// ========================================
		//
		// メソッド
		//
		// ========================================
		// ---------------------------
		//	初期化
		// ---------------------------
		private void Start()
		{
			// ------------
			//	はい/いいえ
			// ------------
			m_ButtonList[ (int)ButtonKind.YES  ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);
			// These subscriptions are tied to this component by AddTo and are made regardless of
			// which pair is later shown. NO and CANCEL report false.
			m_ButtonList[ (int)ButtonKind.NO   ].OnClickAsObservable().Subscribe( _ => Close(false) ).AddTo(this);
			// ------------
			//	変更/キャンセル
			// ------------
			m_ButtonList[ (int)ButtonKind.CHANGE ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);
			// CANCEL is the no button for most ButtonType values.
			m_ButtonList[ (int)ButtonKind.CANCEL ].OnClickAsObservable().Subscribe( _ => Close(false) ).AddTo(this);
			// -------------
			//	購入/キャンセル
			// -------------
			m_ButtonList[ (int)ButtonKind.BUY    ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);

			// --------------
			//	決定/キャンセル
			// --------------
			m_ButtonList[ (int)ButtonKind.DECIDE ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);

			// -------------
			//	リトライ/キャンセル 
			// -------------
			m_ButtonList[ (int)ButtonKind.RETRY  ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);

			// -------------
			//	リトライ/取消し
			// -------------
			m_ButtonList[ (int)ButtonKind.OFFICIAL ].OnClickAsObservable().Subscribe( _ => Close(false) ).AddTo(this);

			// -------------
			//	移動する/取消し
			// -------------
	        m_ButtonList[ (int)ButtonKind.STORE ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);

			// -------------
			//	DLする/取消し
			// -------------
	        m_ButtonList[ (int)ButtonKind.DOWNLOAD].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);

			// ----------------
			//	お問い合わせ/閉じる
			// ----------------
			m_ButtonList[ (int)ButtonKind.CONTACT ].OnClickAsObservable().Subscribe( _ => Application.OpenURL(CommonDialogDefine.URL_CONTACT_US) ).AddTo(this);
	        // CONTACT only opens the contact URL and never closes the dialog. CLOSE ends the
	        // dialog and reports true.
	        m_ButtonList[ (int)ButtonKind.CLOSE ].OnClickAsObservable().Subscribe( _ => Close(true)  ).AddTo(this);
		}

		// ---------------------------
		//	初期設定
		// ---------------------------
		public void SetInfo(string i_title, string i_text, TextAnchor i_textAnhor = TextAnchor.MiddleCenter)
		{
			SetTitle(i_title);

			m_Contents.text      = i_text;
			// Alignment defaults to MiddleCenter when the caller gives none.
			m_Contents.alignment = i_textAnhor;
		}

		// ---------------------------
		//	ダイアログ表示
		// ---------------------------
		public void Open(ButtonType i_type = ButtonType.YES_NO)
		{
			// Cleared on every open, so an answer left over from an earlier use is not read as
			// this one.
			IsYes = false;

			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

			// Buttons are arranged before base.Open, so the right pair is visible when the window
			// appears.
			SetupButton(i_type);

			base.Open();
		}

		// ---------------------------
		//	ダイアログ閉じる
		// ---------------------------
		private void Close(bool i_yes)
		{
			// The answer is stored before base.Close runs, so it is already set while the dialog
			// closes.
			IsYes = i_yes;
			
			base.Close();
		}

		// ---------------------------
		//	ボタン設定
		// ---------------------------
		private void SetupButton(ButtonType i_type = ButtonType.YES_NO)
		{
			// -----------------------
			//	ボタンを全部非表示に
			// -----------------------
			foreach(Button l_btn in m_ButtonList)
			{ l_btn.gameObject.SetActive(false); }
			
			// Every branch assigns both slots. The final else returns early and leaves all buttons
			// hidden.
			if( i_type == ButtonType.YES_NO )
			{
				m_YesButton = m_ButtonList[ (int)ButtonKind.YES ];
				m_NoButton  = m_ButtonList[ (int)ButtonKind.NO  ];
			}
			else if( i_type == ButtonType.CHANGE_CANCEL )
			{
				m_YesButton = m_ButtonList[ (int)ButtonKind.CHANGE ];
				m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
			else if( i_type == ButtonType.BUY_CANCEL )
			{
				m_YesButton = m_ButtonList[ (int)ButtonKind.BUY    ];
				m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
			else if( i_type == ButtonType.DECIDE_CANCEL )
			{
				m_YesButton = m_ButtonList[ (int)ButtonKind.DECIDE ];
				m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
			else if( i_type == ButtonType.RETRY_CANCEL)
			{
			  m_YesButton = m_ButtonList[ (int)ButtonKind.RETRY ];
			  m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
	        else if( i_type == ButtonType.OFFICIAL_RETRY)
			{
			  // RETRY takes the yes slot and OFFICIAL the no slot, so pressing OFFICIAL leaves
			  // IsYes false.
			  m_YesButton = m_ButtonList[ (int)ButtonKind.RETRY   ];
			  m_NoButton  = m_ButtonList[ (int)ButtonKind.OFFICIAL ];
			}
	        else if( i_type == ButtonType.STORE_CANCEL)
			{
	          m_YesButton = m_ButtonList[ (int)ButtonKind.STORE   ];
			  m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
	        else if( i_type == ButtonType.DOWNLOAD_CANCEL)
			{
			  m_YesButton = m_ButtonList[ (int)ButtonKind.DOWNLOAD ];
			  m_NoButton  = m_ButtonList[ (int)ButtonKind.CANCEL ];
			}
	        else if( i_type == ButtonType.CONTACT_CLOSE)
			{
			  // In this pair the yes slot is CONTACT, which only opens a URL, so the dialog ends
			  // through CLOSE.
			  m_YesButton = m_ButtonList[ (int)ButtonKind.CONTACT ];
			  m_NoButton  = m_ButtonList[ (int)ButtonKind.CLOSE ];
			}
			else
			{
				return;
			}
			// Only the chosen pair becomes visible. All other buttons stay inactive from the loop
			// above.
			m_YesButton.gameObject.SetActive(true);
			m_NoButton.gameObject.SetActive(true);
		}
	}
}
