/*
 * A level-load operation that reports done with no error at once, so iterating it as a coroutine
 * ends straight away.
 */
using UnityEngine;

public class AssetBundleLoadLevelSimulationOperation : AssetBundleLoadOperation
{
	public AssetBundleLoadLevelSimulationOperation()
	{
	}

	public override bool Update()
	{
		return false;
	}

	public override bool   IsDone()
	{
		return true;
	}

	public override bool   IsError()
	{
		return false;
	}

}
