/*
 * Shows a message with a single text input and an OK button. SetInputField fills and length-caps
 * the input. An OK press runs the action from SetActionClickButton, or closes the dialog when no
 * action is set. Open moves the dialog canvas onto the current camera first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

namespace General
{
	public class CommonDialogInputOK : CommonDialogBase
	{
		[Tooltip("表示文字列")]
		[SerializeField]
		private Text m_Contents;
		[Tooltip("文字入力")]
		[SerializeField]
		private InputField m_Input;
		[Tooltip("文字入力欄に表示されるデフォルト文字列")]
		[SerializeField]
		private Text m_PlaceHolderText;
		[SerializeField, Tooltip("閉じる(OK)ボタン")]
		private Button m_OkButton; // ボタンList

		void Start()
		{
			// When an action is set, closing is left to that action, which can read the entered
			// text through GetInputField.
			m_OkButton.OnClickAsObservable ().Subscribe( _=>{
				if
				( OnClick != null ) { OnClick(); } 
				else
				{ Close(); }
			}).AddTo(this);

		}

		/// <summary>
		/// 入力欄設定
		/// </summary>
		/// <param name="i_text"></param>
		/// <param name="characterLimit"></param>
		public void SetInputField( string i_text = "", int characterLimit = 0)
		{ 
			m_Input.text = i_text;

			// 文字数設定
			var offsetChara = ( characterLimit == 0 ) ? 0 : 10; // バグ
			// Uses the same limit scheme as the transfer dialog: a limit of 8 allows 18 characters
			// while typing and trims to 8 when editing ends. A limit of 0 means no limit and no
			// trimming.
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

		UnityAction OnClick;

		public void SetActionClickButton( UnityAction i_action )
		{
			OnClick = i_action;
		}

		/// <summary>
		/// 終了後アクション
		/// </summary>
		public void SetActionFinishedClose( UnityAction i_action )
		{
			m_ActionClose = i_action;
		}
		
		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
			base.Open ();
		}
		
		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			// リスナー削除
			m_Input.onEndEdit.RemoveAllListeners();
			// Clearing listeners on close keeps the trimming handler from carrying into a later
			// SetInputField call that has no limit.
			base.Close ();
		}

		public InputField GetInputField()
		{
			return m_Input;
		}

		public void SetTextPlaceHolder( string i_string )
		{
			m_PlaceHolderText.text = i_string;
		}
	}
}
