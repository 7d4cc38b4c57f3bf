// Stand-in for the MAGE client SDK's singleton helpers (Dortario.MageSDK.Utils): a plain lazy
// singleton and a MonoBehaviour singleton that lives on its own GameObject.
using UnityEngine;

namespace Dortario.MageSDK.Utils
{
	public class Singleton<T> where T : class, new()
	{
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null) s_Instance = new T();
				return s_Instance;
			}
		}
	}

	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null) s_Instance = FindObjectOfType<T>();
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<T>();
				}
				return s_Instance;
			}
		}

		protected virtual void Awake()
		{
			if (s_Instance == null) s_Instance = (T)this;
		}
	}
}
