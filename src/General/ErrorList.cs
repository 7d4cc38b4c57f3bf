/*
 * Loads error definitions from a JSON text resource and looks them up by code. JsonUtility fills
 * ErrorList as the JSON root, and each ErrorListItem holds one entry's code, message and button
 * type. ErrorListManager is a lazily created singleton that parses the resource on the first
 * lookup and caches the list.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace General
{
	//エラー情報アイテム
	[System.Serializable]
	public class ErrorListItem
	{
		[SerializeField]
		string errorCode = string.Empty;
		[SerializeField]
		string errorMessage = string.Empty;
		[SerializeField]
		string buttonType = string.Empty;

		public string ErrorCode
		{
			get
			{
				return errorCode;
			}
		}
		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
		}

		public BUTTON_TYPE ButtonType
		{
			get
			{
				// The stored string is upper-cased before parsing, so "close" maps to CLOSE. A
				// value that is not one of the three names makes Enum.Parse throw.
				return (BUTTON_TYPE)System.Enum.Parse(typeof(BUTTON_TYPE), buttonType.ToUpper()); // 大文字変換
			}
		}

		public enum BUTTON_TYPE
		{
			TITLE,
			CLOSE,
			IGNORE
		}
	}

	//Json用エラー情報アイテムクラス
	public class ErrorList
	{
		[SerializeField]
		private List<ErrorListItem> errorList = new List<ErrorListItem>();

		public List<ErrorListItem> List
		{
			get
			{
				return errorList;
			}
		}
	}

	public class ErrorListManager
	{
		private List<ErrorListItem> errorList;
		private ErrorListManager() { }

		static ErrorListManager m_Instance = null;

		public static ErrorListManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new ErrorListManager();
				}
				return m_Instance;
			}
		}

		public ErrorListItem GetError(string errorCode)
		{
			// The resource is read only on the first call; later calls reuse the cached list.
			if (errorList == null)
			{
				errorList = new List<ErrorListItem>();

				const string ERROR_LIST_PATH = "Texts/ErrorList";
				var textAsset = Resources.Load<TextAsset>(ERROR_LIST_PATH);


				errorList = JsonUtility.FromJson<ErrorList>(textAsset.text).List;
			}
			// Returns the first item whose code matches, or null when none does.
			return errorList.FirstOrDefault(error => error.ErrorCode == errorCode);
		}
	}
}
