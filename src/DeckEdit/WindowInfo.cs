/*
 * Holds one window's creation data and runtime state. This covers the prefab and parent it is
 * built from, its type, and callbacks for before and after initialization, for re-initialization
 * and for close. It also tracks the active controller and flags for visibility and keeping the
 * window after close. The constructor sets everything except Controller, Coroutine and IsActive,
 * which start at their defaults.
 */
using System;
using UnityEngine;
using General;

namespace DeckEdit
{
	/// <summary>
	/// ウィンドウ情報.
	/// </summary>
	public class WindowInfo
	{
		/// <summary>
		/// ウィンドウプレハブ.
		/// </summary>
		public GameObject Prefab ;

		/// <summary>
		/// ウィンドウ生成時の親オブジェクト.
		/// </summary>
		public GameObject ParentObj ;

		/// <summary>
		/// ウィンドウのタイプ取得.
		/// </summary>
		public WindowType Type { get ; set ; }
		/// <summary>
		/// 初期化前に呼ばれるコールバック.
		/// </summary>
		public Action CallbackPreInitialize { get ; set ; }
		/// <summary>
		/// 初期化後に呼ばれるコールバック.
		/// </summary>
		public Action< AWindowController > CallbackInitialized { get ; set ; }
		/// <summary>
		/// ウィンドウが閉じるルコールバック.
		/// </summary>
		public Action CallbackEnd { get ; set ; }
		/// <summary>
		/// アクティブ状態のコントローラ.
		/// </summary>
		public AWindowController Controller { get ; set ; }

		public Coroutine Coroutine { get; set; }
		
		/// <summary>
		/// 表示中か.
		/// </summary>
		public bool IsActive { get ; set ; }

		/// <summary>
		/// 閉じても破棄しないウィンドウかどうか.
		/// </summary>
		public bool IsDontDestroy { get ; set ; }

		/// <summary>
		/// 再初期化前に呼ばれるコールバック.
		/// </summary>
		public Action< AWindowController > CallbackReInitialized { get ; set ; }

		public bool IsInitializing()
		{
			// Initialization counts as in progress exactly while Coroutine is non-null. The
			// property must be set back to null when the coroutine ends, or the window keeps
			// reporting that it is initializing.
			return ( Coroutine == null ) ? false : true ;
		}

		public WindowInfo( WindowType Type , GameObject ParentObj , GameObject Prefab , Action CallbackPreInitialize , Action< AWindowController > CallbackInitialized , Action CallbackEnd , bool IsDontDestroy , Action< AWindowController > CallbackReInitialized )
		{
			this.Type                  = Type;
			this.ParentObj             = ParentObj ;
			this.Prefab                = Prefab ;
			this.CallbackPreInitialize = CallbackPreInitialize;
			this.CallbackInitialized   = CallbackInitialized;
			this.CallbackEnd           = CallbackEnd;
			this.IsDontDestroy         = IsDontDestroy ;
			this.CallbackReInitialized = CallbackReInitialized ;
		}

	}
}
