/*
 * Calls an action with the index and transform of each direct child, in sibling order.
 */
using UnityEngine;

/// <summary>
/// Transformの子要素をforeachで回す拡張メソッド集
/// </summary>
public static class ForeachTransformChild
{
	public static void Foreach( this Transform parent, System.Action<int,Transform> action )
    {
        // The count is read once, so children added during the loop aren't visited.
        int children = parent.childCount;
		for( int i = 0; i < children; ++i ) {
			action( i, parent.GetChild(i) );
		}
	}
}
