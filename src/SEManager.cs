/*
 * Generic sound-effect singleton over CriAtomSource children. ForceInit indexes each child source
 * by a hash of its cue sheet plus cue name, loads any missing cue sheets, and then lets the
 * subclass map its enum IDs onto those same hashes through AddCueID. Every play, pause, resume and
 * stop call resolves an ID in two steps, ID to hash and then hash to source, inside Order. Unknown
 * IDs are logged and give null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;

public abstract class SEManager<T> : SingletonMonoBehaviour<SEManager<T>> {

	//========================================================================
	// [variable fields]
	//========================================================================
	private const string RemoveBindTarget = "BANK_COMMON";

	//========================================================================
	// [variable methods]
	//========================================================================
	protected abstract void OnInitialize();

	//========================================================================
	// [fields]
	//========================================================================
	private Dictionary<int, CriAtomSource> m_sounds = new Dictionary<int, CriAtomSource>();
	/// <summary>
	/// This holds the second half of the lookup. A value here is useful only if a child source with
	/// the same sheet and cue name was indexed into m_sounds.
	/// </summary>
	private Dictionary<T, int> m_cueIds = new Dictionary<T, int>();

	//========================================================================
	// [properties]
	//========================================================================
	protected List<string> mCueSheetNames = new List<string>();

	//========================================================================
	// [methods]
	//========================================================================
	protected SEManager() { }

	/// <summary>
	/// Two children with the same cue sheet and cue name would make Dictionary.Add throw.
	/// </summary>
	protected override void ForceInit() {
		ForeachTransformChild.Foreach(this.transform, ( int index, Transform val ) => {
			var src = val.gameObject.GetComponent<CriAtomSource>();
			if( src != null ) {
				m_sounds.Add( MakeHashCode( src.cueSheet, src.cueName ), src );
				// Each sheet name is kept once, and "BANK_COMMON" is excluded, so that sheet is
				// never added through CriAtomWrapper.AddCueSheet here.
				if( this.mCueSheetNames.IndexOf( src.cueSheet ) == -1 && !RemoveBindTarget.Equals( src.cueSheet ) ) {
					this.mCueSheetNames.Add( src.cueSheet );
				}
			}
		} );

		mCueSheetNames.ForEach ( cueSheet => {
			Debug.Log(string.Format(">>{0} : {1}", this.gameObject.name, cueSheet));
			// The file names are built from the sheet name, for example sheet X loads X.acb and
			// X.awb.
			if (CriAtom.GetCueSheet(cueSheet) == null) {
				Debug.Log(string.Format(">>AddCueSheet : {0}", cueSheet));
				//存在していない場合は追加
				CriAtomWrapper.AddCueSheet(cueSheet, cueSheet + ".acb", cueSheet + ".awb", SingletonMonoBehaviour<General.SoundBindManager>.Instance.BinderInfo);
			}
		});

		// This runs last, so subclass mappings are made after the child sources and cue sheets are
		// registered.
		this.OnInitialize();
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	protected void AddCueID ( T cueId, string cueSheetName, string cueName ) {
		CriAtomWrapper.AddPreloadCueSheet ( cueSheetName );
		// The key is the subclass enum value. Mapping an ID a second time throws.
		m_cueIds.Add( cueId, this.MakeHashCode ( cueSheetName, cueName ) );
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	private int MakeHashCode ( string cueSheetName, string cueName ) {
		// The plain concatenation must match on both sides. ForceInit hashes the source's cueSheet
		// and cueName, and AddCueID hashes the given sheet and cue name, so both must use
		// identical strings.
		return ( cueSheetName + cueName ).GetHashCode ();
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource Play ( T cueId, Action onPlayEnd = null ) {
		//ID が登録されている SE を再生
		var atomsrc = this.Order ( cueId, src => CriAtomWrapper.Play(src) );
		// The callback fires at most once, on the first PlayEnd status it sees, and the
		// subscription is released with this object. If the ID is unknown, atomsrc is null and
		// no callback is registered.
		if( onPlayEnd != null && atomsrc != null ) {
			//再生が終了したタイミングを検知
			this.ObserveEveryValueChanged ( x => atomsrc.status )
					.Where ( x => { return x == CriAtomSource.Status.PlayEnd; } )
					.Take ( 1 )
					.Subscribe ( _ => { onPlayEnd.Invoke (); } )
					.AddTo ( this );
		}
		return atomsrc;
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource StopAndPlay ( T cueId, System.Action onPlayEnd = null ) {

		// If the cue is already playing, the end callback is dropped before the restart.
		if( onPlayEnd != null ) {
			//再生中の場合は終了検知を登録しない
			if( this.IsPlaying( cueId ) ) {
				onPlayEnd = null;
			}
		}

		//ストップして再生しなおす。
		this.Stop ( cueId );
		return this.Play ( cueId, onPlayEnd );
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource PlayIfStop ( T cueId, System.Action onPlayEnd = null ) {
		CriAtomSource src = null;

		// While the cue is playing, nothing happens and null is returned, so callers cannot tell
		// that case apart from an unknown ID.
		if( this.IsPlaying ( cueId ) == false ) {
			src = this.Play ( cueId, onPlayEnd );
		}

		return src;
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource Pause ( T cueId ) {
		return this.Order ( cueId, src => { src.Pause ( true ); } );
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource Resume ( T cueId ) {
		return this.Order ( cueId, src => { src.Pause ( false ); } );
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public CriAtomSource Stop ( T cueId ) {
		return this.Order ( cueId, src => { src.Stop ( ); } );
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	public bool IsPlaying ( T cueId ) {
		CriAtomSource snd = null;
		int sndHash = 0;
		if ( m_cueIds.TryGetValue ( cueId, out sndHash ) ) {
			if ( m_sounds.TryGetValue ( sndHash, out snd ) ) {
				return snd.status == CriAtomSource.Status.Playing;
			}
		}
		return false;
	}

	//-=-=-=-=-=-=-=-=-=-=-=-=-
	private CriAtomSource Order(T cueId, Action<CriAtomSource> action)
	{
		CriAtomSource src = null;
		int HashVal= 0;
		// Both lookups must succeed. A mapped ID with no matching child source is logged the same
		// way as an unmapped ID.
		if ( m_cueIds.TryGetValue ( cueId, out HashVal ) && m_sounds.TryGetValue ( HashVal, out src ) ) {
			action.Invoke ( src );
		} else {
			Debug.Log ( "CueId Not Found : " + cueId, this );
		}
		return src;
	} // Order()
}
