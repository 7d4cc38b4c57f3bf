/*
 * Base for the data managers. Subclasses implement Initialize, Load and Save and set
 * m_IsInitialized when they are ready, and CoWaitInitialize waits for that flag before the caller
 * goes on. The static helpers store, read, test and delete strings in PlayerPrefs under a key.
 * LoadLocalTextData reads bundled JSON text assets from Resources instead.
 */
using System.Collections;

// == ユーザーデータ管理 == //

namespace DeckEdit {

	[System.Serializable]
	public abstract class IGameDataManager
	{

	    protected string m_myKey = string.Empty;


	    public bool m_IsInitialized { get; set; }

	    public abstract void Initialize(General.GAME_TYPE gameType = General.GAME_TYPE.NORMAL);
	    public abstract void Load();
	    public abstract void Save();

	    /// <summary>
	    /// Yields null until a subclass sets m_IsInitialized, so a Unity coroutine checks the flag
	    /// again each frame. If the flag is never set, it never ends.
	    /// </summary>
	    public virtual IEnumerator CoWaitInitialize() {
	        while (true) {
	            if (m_IsInitialized) break;
	            yield return null;
	        }
	    }

	    /// <summary>
	    /// テキストデータの保存
	    /// </summary>
	    public static void SaveTextData(string key, string content) {
			UnityEngine.PlayerPrefs.SetString(key, content);
		}


	    /// <summary>
	    /// テキストデータの削除
	    /// </summary>
	    public static void DeleteTextData(string key) {
			UnityEngine.PlayerPrefs.DeleteKey (key);
		}


	    /// <summary>
	    /// テキストデータの読み込み
	    /// </summary>
	    public static string LoadTextData(string key) {
			string ret = string.Empty;
			
			try {
				// A missing key is logged as an error, not thrown, so the caller gets an empty
				// string and cannot tell it apart from a stored empty value.
				if (IsExist (key)) {
					ret = UnityEngine.PlayerPrefs.GetString (key);
				} else {
					UnityEngine.Debug.LogError("PlayerPrefs Key: " + key + " does not exist");
				}
			} catch (System.Exception e) {
				UnityEngine.Debug.LogError(e.ToString());
				// The bare throw rethrows the exception with its stack intact, after it has been
				// logged.
				throw;
			}

			return ret;
	    }

	    /// <summary>
	    /// ローカルから追加リソースのテキストデータ読み込み
	    /// </summary>
	    protected static string LoadLocalTextData(string key) {
			// The key is a path under the JSON folder of Resources, so "Deck" loads
			// Resources/JSON/Deck.
			var textAsset = UnityEx.CreateInstanceForResources<UnityEngine.TextAsset> (null, "JSON/" + key, false);
			return textAsset.text;
	    }

	    /// <summary>
	    /// keyに対応するデータが存在するかどうか
	    /// </summary>
	    public static bool IsExist(string key) {
			return UnityEngine.PlayerPrefs.HasKey (key);
	    }
	}

}
