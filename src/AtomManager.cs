/*
 * Runs a campaign code check as a coroutine. It shows a connecting loading window, runs a server
 * check whose callback records an error kind in m_errorType, closes the loading window, and then
 * opens a dialog picked by that kind. Network and authentication errors use a yes/no dialog, and a
 * yes answer restarts the whole check. Success and an already-received present use a dialog with a
 * single close button. URL query parsing reads cid and serial values into a Param object.
 */
using System;
using System.Collections;
using UnityEngine;
using General;

public class AtomManager : SingletonMonoBehaviour<AtomManager>
{
    //**************************************************
    //     variable
    //**************************************************
	private class Param
	{
		/// <summary>
		/// Both fields start as empty strings, so a key missing from the query leaves its field
		/// empty rather than null.
		/// </summary>
		public string cid;
		public string serial;

		public Param()
		{
			cid = serial = string.Empty;
		}
	}

	/// <summary>
	/// This field is shared between CheckCodeIntegrity and the callback it passes to CheckServer,
	/// and it is read after the check ends to choose the dialog.
	/// </summary>
	private eErrorType m_errorType = eErrorType.NONE;


	/// <summary>
	/// NONE means success; each other value has its own title and message pair below.
	/// </summary>
	private enum eErrorType
	{
		NONE,
		NETWORK,
		AUTH,
		DUPLICATION,
	}

	//**************************************************
	//     define
	//**************************************************
    //成功時のタイトル
    private static readonly string TEXT_SUCCESS_TITLE               = "おしらせ";
    //成功時の文言
    private static readonly string TEXT_SUCCESS_CONTENTS            = "特典の確認が完了しました。";

    //エラー時のタイトル
	private static readonly string TEXT_ERROR_NETWORK_TITLE         = "通信エラー";
	//エラー時の文言
	private static readonly string TEXT_ERROR_NETWORK_CONTETNS      = "通信がよいところで\n再度お試しください。";

	//エラー時のタイトル
	private static readonly string TEXT_ERROR_AUTH_TITLE            = "認証エラー";
	//エラー時の文言
	private static readonly string TEXT_ERROR_AUTH_CONTENTS         = "キャンペーンの認証に失敗しました。\n再度お試しください。";

	//エラー時のタイトル
	private static readonly string TEXT_ERROR_DUPLICATION_TITLE     = "おしらせ";
	//エラー時の文言
	private static readonly string TEXT_ERROR_DUPLICATION_CONTENTS  = "該当キャンペーンでの\nプレゼントは\n既に受け取り済みです。";

	//**************************************************
	//     method
	//**************************************************
	// Use this for initialization
	private void Start()
	{
	}

	//アトムの起動時にファンクションで起動に使われたURLを取得する
	private string GetURLScheme()
	{
		string url = null;
		return url;
	}

	//URLのパラメーターを解析する。
	private void ParseURLScheme()
	{
		var url = GetURLScheme();
		var tmp = new Uri(url);
		var dels = new char[] { '?', '&' };
		// Uri.Query keeps its leading '?', so splitting on '?' and '&' with empty entries removed
		// gives "key=value" pieces: "?cid=12&serial=ab" becomes "cid=12" and "serial=ab".
		var queryStrArr = tmp.Query.Split(dels, StringSplitOptions.RemoveEmptyEntries);

		Param param = new Param ();
		var dels_= new char[] { '=' };
		foreach (var queryStr in queryStrArr)
		{
			// Contains matches the key text anywhere in a piece, and cid is tested before serial;
			// index 1 is the text between the first '=' and any next '='.
			if (queryStr.Contains("cid")) {
				param.cid = queryStr.Split (dels_) [1];
			} else if (queryStr.Contains("serial")) {
				param.serial = queryStr.Split (dels_) [1];
			}
		}
	}

	public IEnumerator CheckCodeIntegrity()
	{
		m_errorType = eErrorType.NONE;

		//ローディングを表示する。
		SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

		//サーバー確認を行う。
		yield return StartCoroutine(CheckServer(exception =>
		{
			//<0><O><通信成否>
			if (exception != null)
			{
				Debug.Log (exception);
				// m_errorType is reset to NONE at the start of each check, so this error applies
				// only to the current call.
				m_errorType = eErrorType.NETWORK;
				return;
			}
		}));

		//ローディングを閉じる
		SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();



		//成功時はポップアップを発生させる
		if (m_errorType == eErrorType.NONE)
		{
			OpenDialogOk( TEXT_SUCCESS_TITLE, TEXT_SUCCESS_CONTENTS );

		} else if (m_errorType == eErrorType.NETWORK) {
			//通信エラー時は、ポップアップでの対応とする。
			//ポップアップをOK / キャンセルのポップアップを出す

			OpenDialogSelect(TEXT_ERROR_NETWORK_TITLE, TEXT_ERROR_NETWORK_CONTETNS);

		} else if (m_errorType == eErrorType.AUTH) {
			//認証エラー時は、、ポップアップでの対応とする。
			//ポップアップをOK / キャンセルのポップアップを出す
			OpenDialogSelect(TEXT_ERROR_AUTH_TITLE, TEXT_ERROR_AUTH_CONTENTS);
		} else if (m_errorType == eErrorType.DUPLICATION) {
			// A duplicate receipt uses the OK dialog, so unlike network and authentication errors
			// it offers no retry.
			OpenDialogOk (TEXT_ERROR_DUPLICATION_TITLE, TEXT_ERROR_DUPLICATION_CONTENTS);
		}


		yield break;
	}

	//サーバー確認
	private IEnumerator CheckServer(Action<Exception> callback)
	{
		Exception e = null;

		// The callback runs before the first yield, so m_errorType is already set when
		// CheckCodeIntegrity resumes; the exception passed here is null, so no error is recorded.
		callback(e);
		yield break;
	}

	private void OpenDialogOk(string i_title, string i_contentsText)
	{
		CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
		dialog.SetAction( null, null );
		dialog.SetInfo( i_title, i_contentsText );
		dialog.Open( CommonDialogOK.ButtonType.CLOSE );
	}

	private void OpenDialogSelect(string i_title, string i_contentsText)
	{
		CommonDialogSelect dialog = CommonDialogManager.Instance.DialogSelect;

		dialog.SetInfo( i_title, i_contentsText, TextAnchor.MiddleCenter);
		dialog.SetAction(
			null,
			() =>
			{
				if (dialog.IsYes)
				{
					// A yes answer starts a fresh CheckCodeIntegrity on this object, which resets
					// the error kind and reopens the loading window; there is no limit on retries,
					// and a no answer does nothing.
					StartCoroutine(CheckCodeIntegrity());
				}
			});

		dialog.Open( CommonDialogSelect.ButtonType.YES_NO );
	}
}
