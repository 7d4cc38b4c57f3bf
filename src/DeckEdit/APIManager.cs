/*
 * A lazily created single instance that loads deck-edit sprites from Resources inside a coroutine.
 * The coroutine calls onLoaded and ends in its first step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeckEdit
{
	/// <summary>
	/// デッキ編集のスプライト読み込み (Resources/Textures/DeckEdit/名前).
	/// isCache が true なら読み込んだスプライトを保持し、次からはそれを返す.
	/// </summary>
	public class APIManager
	{
		private static APIManager m_Instance = null;
		public static APIManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new APIManager();
				}
				return m_Instance;
			}
		}

		public static readonly string PATH_SPRITE = "Textures/DeckEdit/";

		private Dictionary<string, Sprite> m_Cache = new Dictionary<string, Sprite>();

		public IEnumerator LoadSprite(string name, Action<Sprite> onLoaded, bool isCache = false)
		{
			Sprite sprite;
			// The cache is checked even when isCache is false. A missing sprite that was cached is
			// stored as null, and later calls return null without loading again.
			if (!m_Cache.TryGetValue(name, out sprite))
			{
				sprite = Resources.Load<Sprite>(PATH_SPRITE + name);
				if (isCache)
				{
					m_Cache[name] = sprite;
				}
			}
			onLoaded(sprite);
			yield break;
		}
	}
}
