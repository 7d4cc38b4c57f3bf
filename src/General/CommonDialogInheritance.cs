/*
 * Drives the account-transfer dialog. SetInfo resets the title, the description, both input fields
 * and IsYes, and caps the ID and password lengths. The Yes and No buttons only record IsYes and
 * run the action given to SetActionClickButton, which is where the caller reads the fields and
 * decides when to close. The forget button opens the reminder page in a web view and leaves the
 * dialog open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

namespace General
{
	/// <summary>
	/// 共通セレクトダイアログ
	/// </summary>
	public class CommonDialogInheritance : CommonDialogBase
	{
		[SerializeField, Tooltip("ユーザーID")]
		private InputField m_dorbetorId;
		[Tooltip("パスワード")]
		[SerializeField]
		private InputField m_password;
		[Tooltip("YESボタン")]
		[SerializeField]
		private Button m_buttonYes; 
		[SerializeField, Tooltip("Noボタン")]
		private Button m_buttonNo; 
		[SerializeField, Tooltip("SEGAID/パスワードを忘れた方ボタン")]
		private Button m_buttonForget; 

		[SerializeField, Tooltip("タイトルの簡単な説明")]
		private Text m_discription;

		/// <summary>
		/// False after each SetInfo, and set only just before the click action runs.
		/// </summary>
		public bool IsYes { get; set; }

		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
			m_buttonYes.OnClickAsObservable ().Subscribe(_=>{
				Close(true);
			}).AddTo(this);
			
			m_buttonNo.OnClickAsObservable ().Subscribe(_=>{
				Close(false);
			}).AddTo(this);
			
			m_buttonForget.OnClickAsObservable ().Subscribe(_=>{
				SingletonMonoBehaviour<WebViewController>.Instance.OpenWebViewDialog( CommonDialogDefine.URL_SEGAID_REMIND );
			}).AddTo(this);
		}

		/// <summary>
		/// タイトルと内容の説明
		/// </summary>
		/// <param name="i_title">タイトル</param>
		/// <param name="i_discription">説明</param>
		public void SetInfo( string i_title , string i_discription )
		{
			// タイトル設定
			SetTitle( i_title );
			m_discription.text = i_discription;
			IsYes = false;

			m_dorbetorId.text = string.Empty;
			m_password.text = string.Empty;

			SetInputField( m_dorbetorId, CommonDialogDefine.TEXT_DORBETOR_ID_LENGTH );
			SetInputField( m_password, CommonDialogDefine.TEXT_DORBETOR_PASS_LENGTH );
		}
		
		/// <summary>
		/// 文字入力欄を設定
		/// </summary>
		/// <param name="i_field"></param>
		/// <param name="i_charaLimit"></param>
		private void SetInputField( InputField i_field, int i_charaLimit = 0 )
		{
			var inputField = i_field;

			// 文字数設定
			var offsetChara = ( i_charaLimit == 0 ) ? 0 : 10; // バグ
			// A limit of 30 gives characterLimit 40, so typing may run 10 characters past the
			// limit. A limit of 0 stays 0, which InputField treats as no limit.
			i_field.characterLimit = i_charaLimit + offsetChara;

			if( offsetChara != 0 )
			{
				// 文字数変更
				inputField.onEndEdit.RemoveAllListeners();
				// Replaces any earlier end-edit handler, then cuts the text back when editing
				// ends: 35 characters with a limit of 30 keep the first 30.
				inputField.onEndEdit.AddListener( (str) => {
					inputField.text = str.Length > i_charaLimit ? str.Substring( 0, i_charaLimit ) : str;
				} );
			}
		}

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			base.Open ();
		}

		/// <summary>
		/// IsYesを設定し、終了する
		/// </summary>
		/// <param name="i_yes"></param>
		void Close( bool i_yes )
		{
			IsYes = i_yes;

			// Does not close the dialog; the action must call Close when it wants to.
			OnClick();
		}
		
		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			base.Close ();
		}

		//-----------------
		// Action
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

		public InputField GetInputFieldDorbetorId()
		{
			return m_dorbetorId;
		}
		
		public InputField GetInputFieldPassword()
		{
			return m_password;
		}
	}
}
