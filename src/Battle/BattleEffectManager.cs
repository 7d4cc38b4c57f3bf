/*
 * Pools battle effect instances by kind, so repeated plays reuse hidden GameObjects instead of
 * instantiating every time. Init, the singleton base's override, builds one pool per kind under
 * the effect root and pre-creates a set number of instances; Start then hides everything pooled.
 * Elemental kinds keep a separate list per card color, built from a per-color prefab collection. A
 * play takes the first inactive instance in its pool, or creates one when all are busy, then
 * reparents, rescales and positions it and can attach a LifeSpan. The overload that takes a prefab
 * skips pooling and instantiates a fresh object on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using General;

namespace Battle
{
	public class BattleEffectManager : SingletonMonoBehaviour<BattleEffectManager>
	{
		public enum EffectElem{
			Hit,
			Guard,
			OverClock,
		}

		public enum Effect{
			DriveLanding,
			Drive,
			Evolve,
			LevelUp,
			OverClock,
			Dead,
			Pullout,
			Ability,
			FloatAbility,
			StatusUp,
			StatusDown,
		}

		/// <summary>
		/// Pre-created count for kinds played often (Hit, Dead, StatusUp, StatusDown). For
		/// elemental Hit it applies per color, so 3 × 5 colors gives 15 instances at startup.
		/// </summary>
		private static readonly int FirstCreateNum = 3;

		private Transform m_Root;

	    /// <summary>
	    /// Play methods index these tables directly, so a kind that Init did not register throws
	    /// KeyNotFoundException.
	    /// </summary>
	    private Dictionary<EffectElem, ElemEffectController> m_ElemEffects = new Dictionary<EffectElem, ElemEffectController>();
	    private Dictionary<Effect, EffectController> m_Effects = new Dictionary<Effect, EffectController>();

	    protected override void Init()
	    {
			// 配置先
			m_Root = BattleObjects.Get<Transform>( EObject.EffectRoot );

			// エフェクト登録
			m_ElemEffects.Add( EffectElem.Hit, new ElemEffectController( GetElemPrefab( ElementResource.EType.Hit ), m_Root, FirstCreateNum ) );
			// Guard pre-creates 1 per color (5 objects); OverClock pre-creates 5 per color (25
			// objects).
			m_ElemEffects.Add( EffectElem.Guard, new ElemEffectController( GetElemPrefab( ElementResource.EType.Blcok ), m_Root, 1 ) );
			m_ElemEffects.Add( EffectElem.OverClock, new ElemEffectController( GetElemPrefab( ElementResource.EType.OverClock ), m_Root, 5 ) );

			m_Effects.Add( Effect.DriveLanding, new EffectController( GetPrefab( BattleResource.ERes.Effect_DriveLanding ), m_Root, 1 ) );
			m_Effects.Add( Effect.Drive, new EffectController( GetPrefab( BattleResource.ERes.Effect_Drive ), m_Root, 1 ) );
			m_Effects.Add( Effect.Evolve, new EffectController( GetPrefab( BattleResource.ERes.Effect_Evolve ), m_Root, 1 ) );
			m_Effects.Add( Effect.LevelUp, new EffectController( GetPrefab( BattleResource.ERes.Effect_LevelUp ), m_Root, 1 ) );
			m_Effects.Add( Effect.OverClock, new EffectController( GetPrefab( BattleResource.ERes.Effect_OverClock ), m_Root, 1 ) );
			m_Effects.Add( Effect.Dead, new EffectController( GetPrefab( BattleResource.ERes.Effect_Dead ), m_Root, FirstCreateNum ) );
			m_Effects.Add( Effect.Pullout, new EffectController( GetPrefab( BattleResource.ERes.Effect_Pullout ), m_Root, 1 ) );
			m_Effects.Add( Effect.Ability, new EffectController( GetPrefab( BattleResource.ERes.Effect_Ability ), m_Root, 1 ) );
			m_Effects.Add( Effect.FloatAbility, new EffectController( GetPrefab( BattleResource.ERes.Effect_FloatAbility ), m_Root, 1 ) );
			m_Effects.Add( Effect.StatusUp, new EffectController( GetPrefab( BattleResource.ERes.Effect_StatusUp ), m_Root, FirstCreateNum ) );
			m_Effects.Add( Effect.StatusDown, new EffectController( GetPrefab( BattleResource.ERes.Effect_StatusDown ), m_Root, FirstCreateNum ) );
	    }

	    /// <summary>
	    /// Hides every pooled instance in both tables, including any created by a play made before
	    /// Start.
	    /// </summary>
	    private void Start()
	    {
			// エフェクト初期化
	        foreach ( var elem in m_ElemEffects ) {
	            elem.Value.Hide();
	        }

	        foreach ( var elem in m_Effects ) {
	            elem.Value.Hide();
	        }
	    }

		//================================================================
		// エフェクト表示系
		//================================================================

		// エフェクトの親をエフェクトルートに
		public void PutAway( Transform t )
		{
			// Only reparents the object and does not deactivate it, so a pooled instance stays in
			// use until it becomes inactive.
			t.SetParent( m_Root );
		}

		// プレハブ取得
		private ElementGameObjectCollection GetElemPrefab( ElementResource.EType type )
		{
			// The cast requires the registered resource manager for this key type to be an
			// ElementResource.
			var resource = (ElementResource)ResourceManager<ElementResource.ERes, GameObject>.Instance;
			return resource.GetCollectioin( type );
		}

		private GameObject GetPrefab( BattleResource.ERes type )
		{
			return ResourceManager<BattleResource.ERes, GameObject>.Get( type );
		}

		/// <summary>
		/// elem selects which color's pool to use; the result is null when that color has no
		/// prefab.
		/// </summary>
		public GameObject PlayEffectWithElem( EffectElem type, Alralin.Modules.StaticData.Types.CardColor elem, Vector3 position, Transform origin = null, bool isSpanScript = true )
		{
			return m_ElemEffects[ type ].Play( elem, position, origin, isSpanScript );
		}

		public GameObject PlayEffect( Effect type, Vector3 position, Transform origin = null, bool isSpanScript = true)
		{
			return m_Effects[ type ].Play( position, origin, isSpanScript );
		}

		/// <summary>
		/// Not pooled: a new instance is made on every call, and its LifeSpan is set with true,
		/// unlike the pooled plays, which pass false.
		/// </summary>
		public GameObject PlayEffect( GameObject effectPrefab, Transform origin, Vector3 position )
		{
			GameObject effect = Instantiate( effectPrefab, position, Quaternion.identity ) as GameObject;
			if ( origin != null ) {
				// With worldPositionStays false the local position keeps the value of position, so
				// position becomes an offset from origin when origin is given.
				effect.transform.SetParent( origin, false );
			}
			var span = effect.gameObject.GetComponent<LifeSpan>();
			if ( span == null ) {
				span = effect.gameObject.AddComponent<LifeSpan>();
			}
			span.Set( true );
			return effect;
		}

		//================================================================
		// エフェクトコントローラークラス
		//================================================================

		private class EffectController
		{
		    private GameObject m_Prefab;
		    private Transform m_Root;
		    private List<GameObject> m_Objects = new List<GameObject>();
	
	        /// <summary>
	        /// firstCreate instances exist from construction; with the default of 0 the first Play
	        /// creates one.
	        /// </summary>
	        public EffectController( GameObject prefab, Transform root, int firstCreate = 0 )
		    {
		        m_Prefab = prefab;
		        m_Root = root;
		
		        // 最初に作くものがあった時用に作っておく
		        for ( int i = 0; i < firstCreate; ++i ) {
		            Create();
		        }
		    }
		
		    public GameObject Play( Vector3 position, Transform parent = null, bool isSpanScript = true )
		    {
		        var effect = GetEffect();
		        effect.SetActive( true );
		        // SetParent keeps the world scale by default, so the next line resets localScale
		        // to the prefab's value relative to the new parent.
		        effect.transform.SetParent( ( parent != null ) ? parent : m_Root );
		        effect.transform.localScale = m_Prefab.transform.localScale;
		        // World position is set after reparenting so the parent change cannot shift it.
		        effect.transform.position = position;
		        // Without a LifeSpan the instance stays active, and so stays taken, until
		        // something else deactivates it.
		        if ( isSpanScript ) {
			        LifeSpan span = effect.GetComponent<LifeSpan>();
			        if ( span == null ) {
			            span = effect.AddComponent<LifeSpan>();
			        }
			        span.Set( false );
		        }
		        return effect;
		    }
		
		    public void Hide()
	        {
	            foreach ( var effect in m_Objects ) {
	                effect.SetActive( false );
	            }
	        }
		
		    private GameObject GetEffect()
		    {
		        // Linear scan for a free instance. The pool grows but never shrinks, so its size
		        // equals the peak number of concurrent plays.
		        for ( int i = 0; i < m_Objects.Count; ++i ) {
		            if ( !m_Objects[ i ].activeSelf ) {
		                return m_Objects[ i ];
		            }
		        }
		
		        var effect = Create();
		        return effect;
		    }

		    private GameObject Create()
		    {
		        var effect = GameObject.Instantiate( m_Prefab ) as GameObject;
		
		        // With no root, new instances stay at the scene root.
		        if ( m_Root != null ) {
		            effect.transform.SetParent( m_Root );
		        }
		
		        // Created inactive so GetEffect treats it as free.
		        effect.SetActive( false );
		        m_Objects.Add( effect );
		        return effect;
		    }
		}

		private class ElemEffectController
		{
			private ElementGameObjectCollection m_Prefab;
			private Transform m_Root;
			/// <summary>
			/// Only the five colors added in the constructor are keys; any other color throws in
			/// GetEffect.
			/// </summary>
			private Dictionary<Alralin.Modules.StaticData.Types.CardColor, List<GameObject>> m_Objects = new Dictionary<Alralin.Modules.StaticData.Types.CardColor, List<GameObject>>();

			public ElemEffectController( ElementGameObjectCollection prefab, Transform root, int firstCreate = 0 )
			{
				m_Prefab = prefab;
				m_Root = root;

				m_Objects[Alralin.Modules.StaticData.Types.CardColor.Red] = new List<GameObject>();
				m_Objects[Alralin.Modules.StaticData.Types.CardColor.Blue] = new List<GameObject>();
				m_Objects[Alralin.Modules.StaticData.Types.CardColor.Yellow] = new List<GameObject>();
				m_Objects[Alralin.Modules.StaticData.Types.CardColor.Green] = new List<GameObject>();
				m_Objects[Alralin.Modules.StaticData.Types.CardColor.Colorless] = new List<GameObject>();
				
				// 最初に作くものがあった時用に作っておく
				for ( int i = 0; i < firstCreate; ++i ) {
					Create( Alralin.Modules.StaticData.Types.CardColor.Red );
					Create( Alralin.Modules.StaticData.Types.CardColor.Blue );
					Create( Alralin.Modules.StaticData.Types.CardColor.Yellow );
					Create( Alralin.Modules.StaticData.Types.CardColor.Green );
					Create( Alralin.Modules.StaticData.Types.CardColor.Colorless );
				}
			}

			public GameObject Play( Alralin.Modules.StaticData.Types.CardColor color, Vector3 position, Transform parent = null, bool isSpanScript = true )
			{
				var effect = GetEffect( color );
				if ( effect == null ) {
					Debug.Log( "エフェクトが無い:" + color );
					return null;
				}
				effect.SetActive( true );
				effect.transform.SetParent( ( parent != null ) ? parent : m_Root );
				// Uses the scale of this color's prefab, since colors can have different prefabs.
				effect.transform.localScale = m_Prefab[ color ].transform.localScale;
				effect.transform.position = position;
				if ( isSpanScript ) {
					LifeSpan span = effect.GetComponent<LifeSpan>();
					if ( span == null ) {
						span = effect.AddComponent<LifeSpan>();
					}
					span.Set( false );
				}
				return effect;
			}

			public void Hide()
			{
				foreach ( var effects in m_Objects ) {
					foreach ( var effect in effects.Value ) {
						effect.SetActive( false );
					}
				}
			}

			private GameObject GetEffect( Alralin.Modules.StaticData.Types.CardColor color )
			{
				var list = m_Objects[color];
				for ( int i = 0; i < list.Count; ++i ) {
					if ( !list[ i ].activeSelf ) {
						return list[ i ];
					}
				}

				var effect = Create( color );
				return effect;
			}

			/// <summary>
			/// A missing prefab returns null without adding to the list, so Play logs and returns
			/// null, and each later play of that color tries again.
			/// </summary>
			private GameObject Create( Alralin.Modules.StaticData.Types.CardColor color )
			{
				if ( m_Prefab[color] == null ) {
					return null;
				}
				var effect = GameObject.Instantiate( m_Prefab[color] ) as GameObject;
				
				if ( m_Root != null ) {
					effect.transform.SetParent( m_Root );
				}
				
				effect.SetActive( false );
				m_Objects[color].Add( effect );
				return effect;
			}
		}
	}
}
// End of file
