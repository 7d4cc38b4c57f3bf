using UnityEngine;

using UnityEngine.UI;
using UniRx;

namespace General
{
	/// <summary>
	/// 共通セレクトダイアログ
	/// </summary>
	public class CommonDialogDisconnect : CommonDialogBase
	{
		[SerializeField, Tooltip("表示文字列")]
		private Text m_Contents;
		[Tooltip("ボタン")]
		[SerializeField]
		private Button m_Button; // ボタンList

		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
			// Subscription lives as long as this component, so it is disposed with the dialog
			// object.
			m_Button.OnClickAsObservable ().Subscribe(_=>{
				Close();
			}).AddTo(this);
		}

		/// <summary>
		/// タイトルと内容の説明
		/// </summary>
		/// <param name="i_title">タイトル</param>
		/// <param name="i_text">内容</param>
		public void SetInfo( string i_title , string i_text , TextAnchor i_textAnhor = TextAnchor.UpperLeft )
		{
			// タイトル設定
			SetTitle( i_title );
			// 内容設定
			m_Contents.text = i_text;
			// Alignment defaults to upper left, so callers that omit it reset any earlier
			// alignment.
			m_Contents.alignment = i_textAnhor;
		}

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// The canvas camera and sorting order are set before opening so the notice draws above
			// any fade in progress.
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
			base.Open ();
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			base.Close ();
		}
	}
}
