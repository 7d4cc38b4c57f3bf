/*
 * Base for load operations that can be used as coroutines: MoveNext keeps iteration going until
 * IsDone is true, and Current is always null.
 */
using UnityEngine;
using System.Collections;

public abstract class AssetBundleLoadOperation : IEnumerator
{
	public abstract bool Update ();

	public abstract bool   IsDone ();
	
	public abstract bool   IsError();

	public object Current { get { return null; } }

	public bool   MoveNext() { return !IsDone (); }

	public void   Reset() { }
}
