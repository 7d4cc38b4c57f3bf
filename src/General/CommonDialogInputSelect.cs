/*
 * Shows a message with a text input and a pair of buttons chosen from five. Open(ButtonType)
 * resets IsYes and ErrorType, shows the chosen affirmative and negative buttons, and rewires the
 * empty-input check. A negative press records IsYes as false and closes. An affirmative press
 * passes the text to the word checker and closes only when the checker calls back, after setting
 * ErrorType from the exception it returns.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

namespace General
{
	public class CommonDialogInputSelect : CommonDialogBase
	{
		//入力欄のエラー種別
		public enum Error : int
		{
			/// <summary>
			/// Set from the checker's callback. No exception gives None, an exception whose Message
			/// is exactly "NGWord" gives NGWord, and any other exception gives Exception.
			/// </summary>
			None,
			NGWord,
			Exception
		}
		/// <summary>
		/// Values are indexes into m_ButtonList, so the inspector order must be YES, CHANGE,
		/// DECIDE, NO, CANCEL. Start wires indexes 0 to 2 as affirmative and 3 to 4 as negative.
		/// </summary>
		enum ButtonKind : int
		{
			YES,
			CHANGE,
			DECIDE,
			NO,
			CANCEL
		}
		/// <summary>
		/// Each type shows one pair. YES_NO uses YES and NO, and the other two share CANCEL as the
		/// negative button.
		/// </summary>
		public enum ButtonType : int
		{
			YES_NO,
			CHANGE_CANCEL,
			DECIDE_CANCEL
		}
		[Tooltip("表示文字列")]
		[SerializeField]
		private Text m_Contents;
		[Tooltip("文字入力")]
		[SerializeField]
		private InputField m_Input;
		[Tooltip("文字入力欄に表示されるデフォルト文字列")]
		[SerializeField]
		private Text m_PlaceHolderText;
		[SerializeField, Tooltip("ボタンリスト")]
		private Button[] m_ButtonList; // ボタンList
		/// <summary>
		/// The pair shown by the last SetupButton call; null until the first Open(ButtonType).
		/// </summary>
		private Button m_YesButton;
		private Button m_NoButton;

		/// <summary>
		/// Receives the input text and a callback. After an affirmative press, the dialog stays
		/// open until the callback is invoked.
		/// </summary>
		UnityAction<string, UnityAction<System.Exception>> m_CheckNGWords = null;

		/// <summary>
		/// Yesボタンフラグ
		/// </summary>
		public bool IsYes { get; set; }

		/// <summary>
		/// 入力欄のエラー
		/// </summary>
		public Error ErrorType { set; get; }

		/// <summary>
		/// 空ワードを入力不可にするかフラグ
		/// </summary>
		private bool IsInvalidEmptyWords { set; get; }

		/// <summary>
		/// 空ワードのInputField監視用IDispose
		/// </summary>
		private IDisposable DisposeCheckIsInvalidEmptyWords { set; get; }

		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
			m_ButtonList [0].OnClickAsObservable ().Subscribe (_=>{
				Close(true);
			}).AddTo(this);

			m_ButtonList [1].OnClickAsObservable ().Subscribe (_=>{
				Close(true);
			}).AddTo(this);

			m_ButtonList [2].OnClickAsObservable ().Subscribe (_=>{
				Close(true);
			}).AddTo(this);

			m_ButtonList [3].OnClickAsObservable ().Subscribe (_=>{
				Close(false);
			}).AddTo(this);

			m_ButtonList [4].OnClickAsObservable ().Subscribe (_=>{
				Close(false);
			}).AddTo(this);

			// 初期化
			_initialize();
			// Uses the default only when no checker was set before Start.
			if( m_CheckNGWords == null )
			{
				SetCheckNGWords ( DefaultCheckNGWords );
			}
		}

		/// <summary>
		/// デフォルトのチェックメソッド
		/// </summary>
		/// <param name="str">入力文字列</param>
		/// <param name="callback">Callback.</param>
		static void DefaultCheckNGWords( string str, UnityAction<System.Exception> callback )
		{
			// Accepts every input by reporting no exception at once.
			callback( null );
		}

		/// <summary>
		/// 外部でNGワードのチェックメソッドを上げることを可能に(引数はstring,return値はvoid)
		/// </summary>
		/// <param name="i_Check">NGワードチェックメソッド</param>
		public void SetCheckNGWords( UnityAction<string, UnityAction<System.Exception>> i_Check )
		{
			m_CheckNGWords = i_Check;
		}

		/// <summary>
		/// 入力欄設定
		/// </summary>
		/// <param name="i_text"></param>
		/// <param name="characterLimit"></param>
		public void SetInputField( string i_text = "", int characterLimit = 0, InputField.ContentType contentType = InputField.ContentType.Standard, bool isInvalidEmptyWords = false )
		{ 
			m_Input.text = i_text;
			m_Input.contentType = contentType;
			// Stored and applied again in Open(ButtonType), so the setting takes effect on the Yes
			// button chosen there.
			IsInvalidEmptyWords = isInvalidEmptyWords;
			SetupCheckIsInvalidEmptyWords();

			// 文字数設定
			var offsetChara = ( characterLimit == 0 ) ? 0 : 10; // バグ
			// A limit of 12 allows 22 characters while typing and trims to 12 when editing ends; 0
			// leaves no limit.
			m_Input.characterLimit = characterLimit + offsetChara;
			
			if( offsetChara != 0 )
			{
				// 文字数変更
				m_Input.onEndEdit.RemoveAllListeners();
				m_Input.onEndEdit.AddListener( (str) => {
					m_Input.text = str.Length > characterLimit ? str.Substring( 0, characterLimit ) : str;
				} );
			}
		}
		
		/// <summary>
		/// タイトル、本文設定
		/// </summary>
		/// <param name="i_title">タイトル</param>
		/// <param name="i_text">テキスト</param>
		public void SetInfo( string i_title , string i_text )
		{ 
			// タイトル設定
			SetTitle( i_title );
			
			m_Contents.text = i_text;
		}

		/// <summary>
		/// 開く(選択肢あり)
		/// </summary>
		public void Open( ButtonType i_type = ButtonType.YES_NO )
		{
			// Only this overload moves the canvas to the current camera and resets the buttons;
			// the parameterless Open below skips both.
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();

			// 初期化
			_initialize();

			// ボタン設定
			SetupButton(i_type);
			SetupCheckIsInvalidEmptyWords();
			
			base.Open ();
		}
		
		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			base.Open ();
		}
		
		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			// リスナー削除
			m_Input.onEndEdit.RemoveAllListeners();
			base.Close ();
		}

		/// <summary>
		/// ボタンの押下処理
		/// </summary>
		/// <param name="i_yes"></param>
		private void Close( bool i_yes )
		{
			IsYes = i_yes;

			if( i_yes )
			{
				//OKを押下したらコールバックでワードチェック
				m_CheckNGWords( GetInputField().text, Exception => {

					if( Exception != null )
					{
						//callbackでErrorが帰ってきたら
						if( Exception.Message.Equals( "NGWord" ) )
						{
							//NGワード
							Debug.Log( "Input String is NG Words" );
							ErrorType = Error.NGWord;
						}
						else
						{
							//存在しないエラー
							Debug.LogError( "Input Error" );
							ErrorType = Error.Exception;
						}
					}
					else
					{
						//エラーなし
						Debug.Log( "Input Success" );
						ErrorType = Error.None;
					}
					// Closes whatever the result, so callers must check ErrorType to reject the
					// input.
					Close();
				} );


			}
			else
			{
				Close();
			}
		}

		public InputField GetInputField()
		{
			return m_Input;
		}

		public void SetTextPlaceHolder( string i_string )
		{
			m_PlaceHolderText.text = i_string;
		}

		private void _initialize()
		{
			// 初期化
			IsYes = false;
			ErrorType = Error.None;
		}

		private void SetupButton( ButtonType i_type = ButtonType.YES_NO )
		{
			// Hides all five buttons first so buttons from an earlier type do not stay visible.
			foreach( var button in m_ButtonList )
			{
				button.gameObject.SetActive( false );
			}
			
			if( i_type == ButtonType.YES_NO )
			{
				m_YesButton = m_ButtonList[(int)ButtonKind.YES];
				m_NoButton = m_ButtonList[(int)ButtonKind.NO];
			}
			else if( i_type == ButtonType.CHANGE_CANCEL )
			{
				m_YesButton = m_ButtonList[(int)ButtonKind.CHANGE];
				m_NoButton = m_ButtonList[(int)ButtonKind.CANCEL];
			}
			else if( i_type == ButtonType.DECIDE_CANCEL )
			{
				m_YesButton = m_ButtonList[(int)ButtonKind.DECIDE];
				m_NoButton = m_ButtonList[(int)ButtonKind.CANCEL];
			}
			else
			{
				// プログラム的にこない
				return;
			}
			
			m_YesButton.gameObject.SetActive( true );
			m_NoButton.gameObject.SetActive( true );
		}

		private void SetupCheckIsInvalidEmptyWords()
		{
			if( IsInvalidEmptyWords )
			{
				if( DisposeCheckIsInvalidEmptyWords != null )
				{
					DisposeCheckIsInvalidEmptyWords.Dispose();
				}
				// Any earlier subscription is disposed before the new one, so only one watcher
				// updates the Yes button.
				DisposeCheckIsInvalidEmptyWords = m_Input.OnValueChangedAsObservable().Subscribe( _ => {
					if( m_YesButton != null )
					{
						// Yes is clickable only while the input has at least one character.
						m_YesButton.interactable = m_Input.text.Length > 0;
					}
				});
			}
		}
	}
}
