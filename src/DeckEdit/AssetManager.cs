/*
 * A lazily created single instance that loads a text asset from Resources and parses its JSON into
 * T with JsonUtility.
 */
using UnityEngine;

namespace DeckEdit
{
	/// <summary>
	/// デッキ編集のデータ読み込み: Resources のテキスト (フォルダ + ファイル名) を JSON として型に詰める.
	/// </summary>
	public class AssetManager
	{
		private static AssetManager m_Instance = null;
		public static AssetManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new AssetManager();
				}
				return m_Instance;
			}
		}

		public T LoadDeckEditSync<T>(string path, string fileName)
		{
			// path and fileName are joined as they stand, so path needs its trailing slash.
			TextAsset textAsset = Resources.Load<TextAsset>(path + fileName);
			return JsonUtility.FromJson<T>(textAsset.text);
		}
	}
}
