namespace Battle
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;

	/// <summary>
	/// Base for keyed asset caches. Subclasses fill m_Prefabs in OnInitialize, either eagerly
	/// through Load or directly from serialized fields.
	/// </summary>
	public abstract class ResourceManager<T1,T2> : SingletonMonoBehaviour<ResourceManager<T1, T2>>
		where T1: struct
		where T2: UnityEngine.Object
	{
		protected ResourceManager()
		{}

		State m_State;

		// 事前に準備しているデータをロードする
		public IEnumerator Load( UnityEngine.Events.UnityAction callBack  )
		{
			// IsLoadEnd stays false until the whole subclass initialization coroutine has
			// finished.
			m_State = State.Load;
			yield return StartCoroutine( OnInitialize() );
			m_State = State.End;

			if( callBack != null )
			{
				callBack();
			}

			yield break;
		}

		public bool IsLoadEnd()
		{
			return m_State == State.End;
		}

		public static T2 Get( T1 type )
		{
			return Instance._Get( type );
		}

		/// <summary>
		/// Throws KeyNotFoundException for a key that was never loaded; GetLoad is the lazy
		/// alternative.
		/// </summary>
		T2 _Get( T1 type )
		{
			return m_Prefabs[ type ];
		}

		public static IObservable<T2> GetLoad( T1 type )
		{
			return Instance._GetLoad( type );
		}

		IObservable<T2> _GetLoad( T1 type )
		{
			// Cache hit returns at once. Otherwise the asset is fetched and cached when it
			// arrives.
			if( m_Prefabs.ContainsKey( type ) )
			{
				return Observable.Return( m_Prefabs[ type ] );
			}
			else
			{
				return Load( type );
			}
		}

		Dictionary<T1,string[]> Path = new Dictionary<T1,string[]>();

		protected void SetPath( Dictionary<T1,string[]> paths )
		{
			foreach( var path in paths )
			{
				// Add throws on a duplicate key, so calling SetPath twice for the same key fails.
				Path.Add(path.Key, path.Value );
			}
		}

		protected Dictionary<T1, T2> m_Prefabs = new Dictionary<T1, T2>();


		// ロードの初期化処理
		protected abstract IEnumerator OnInitialize();

		// 指定したプレハブのロードを行う
		protected IObservable<T2> Load( T1 e )
		{
			// Both the path and the name are lowercased before lookup. The result is cached only
			// when the observable emits; two overlapping loads of one key both store it, and the
			// later one replaces the earlier.
			return AssetLoader.Instance.GetAsset<T2>(Path[ e ][ 0 ].ToLower(), Path[ e ][ 1 ].ToLower() ).SelectMany( res =>
					{
						m_Prefabs[ e ] = res;
						return Observable.Return( res );
					}
					);
		}

		enum State
		{
			Init,
			Load,
			End,
		}
	}
}
