// Stand-in for UnityEngine.SceneManagement (Unity engine). Scenes are not written: loading one
// records its name and, at the end of the frame, destroys what is not DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		private readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		/// <summary>
		/// The first active scene has an empty name here; in Unity it is the scene the player
		/// started in.
		/// </summary>
		private static Scene s_Active = new Scene(string.Empty);
		private static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("LoadScene: " + sceneName);
			s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = () => !s_Pending.Any(p => p.Key == sceneName);
			return op;
		}

		/// <summary>Unloads an additive scene: nothing of it is kept, so only the log tells of it.</summary>
		public static bool UnloadScene(string sceneName)
		{
			Debug.Log("UnloadScene: " + sceneName);
			return true;
		}

		internal static void LoadPending()
		{
			foreach (KeyValuePair<string, LoadSceneMode> load in s_Pending.ToArray())
			{
				s_Pending.Remove(load);
				Scene scene = new Scene(load.Key);
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (GameObject go in GameObject.s_Live.ToArray())
					{
						if (go.transform.parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
					}
					Scene previous = s_Active;
					s_Active = scene;
					if (activeSceneChanged != null) activeSceneChanged(previous, scene);
				}
				if (sceneLoaded != null) sceneLoaded(scene, load.Value);
			}
		}

		internal static void ResetScenes()
		{
			s_Active = new Scene(string.Empty);
			s_Pending.Clear();
		}
	}
}
