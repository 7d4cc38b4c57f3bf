/*
 * Holds the constants shared by the common dialogs: close-animation timing and clip names, web
 * pages opened from dialog buttons, fixed display strings, and the input length limits used by the
 * account-transfer dialog.
 */
using UnityEngine;

namespace General
{
	/// <summary>
	/// 共通ダイアログ用定数定義
	/// </summary>
	public class CommonDialogDefine 
	{
		// ウィンドウアニメーション
		public static readonly float WINDOW_ANIMATION_TIME = 0.5f;
		public static readonly string WINDOW_OUT_ANIMATION_NAME = "Dialog_Out";
		public static readonly string WINDOW_OUT_ANIMATION_REWARD = "CommonDialogReward_Out";

		// URL
		public static readonly string URL_SEGAID_REMIND = "http://app.example/app/doc/account/remind.html";
		public static readonly string URL_SEGAID_CREATE = "http://app.example/app/doc/account/create.html";
		public static readonly string URL_OFFICIAL = "http://app.example/app/";
		public static readonly string URL_INFO = "http://notice.example/";
		public static readonly string URL_TERMS_OF_SERVICE = "http://app.example/app/doc/terms-of-service/";
		public static readonly string URL_LICENSE = "http://app.example/app/doc/licenses/";
		public static readonly string URL_PRIVACY_POLICY = "http://corp.example/privacypolicy/";
		public static readonly string URL_CONTACT_US = "http://support.example/?site_domain=app";
		public static readonly string URL_REVIEW = "https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER";

		// 文言
		public static readonly string TEXT_SEGAID = "DORBETOR ID：{0}";
		/// <summary>
		/// TEXT_SEGAID above takes the ID through a {0} format slot. The two strings below are a
		/// title and body pair for a wrong ID or password.
		/// </summary>
		public static readonly string TEXT_ERROR_TYPING_TITLE = "データ引き継ぎ";
		public static readonly string TEXT_ERROR_TYPING = "DORBETOR IDもしくはパスワードが違います。\nもう一度入力してください。";

		/// <summary>
		/// 文字数制限
		/// </summary>
		public static int TEXT_DORBETOR_ID_LENGTH = 30;
		/// <summary>
		/// Unlike the readonly constants above, these two can be reassigned.
		/// CommonDialogInheritance.SetInfo reads them on every call, so a new value applies from
		/// the next SetInfo.
		/// </summary>
		public static int TEXT_DORBETOR_PASS_LENGTH = 16;
	}
}
