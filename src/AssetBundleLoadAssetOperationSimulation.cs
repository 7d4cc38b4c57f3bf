/*
 * A load operation that is finished from the moment it is built and returns a fixed array of
 * objects without reading any bundle.
 */
using System.Linq;
using UnityEngine;

public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
{
	private readonly Object[] m_SimulatedObjects;

	public AssetBundleLoadAssetOperationSimulation (Object[] simulatedObject)
	{
		m_SimulatedObjects = simulatedObject;
	}
	
	override public T GetAsset<T>()
	{
		// Throws on an empty array; gives null if the first object is not a T.
		return m_SimulatedObjects[0] as T;
	}

	override public bool Update()
	{
		return false;
	}
	
	override public bool   IsDone()
	{
		return true;
	}
	
	override public bool IsError()
	{
		return false;
	}

    public override T[] GetAssets<T>()
    {
        // The result keeps the array's length, with null at each position whose object is not a T.
        return m_SimulatedObjects.Select(s => s as T).ToArray();
    }
}
