// What each test starts from: a fresh frame loop and fresh saved preferences.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Stage : IDisposable
{
	protected Stage()
	{
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
	}
}
