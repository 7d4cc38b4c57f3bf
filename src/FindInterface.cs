/*
 * Walks up from a transform's parent to the root and calls the given action on every component
 * there that implements the handler interface T.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

/// <summary>
/// インターフェースの木探索&イベント処理
/// </summary>
public static class FindInterface
{
    /// <summary>
    /// 親Transformを上に辿って指定したイベントインターフェースを実装しているコンポーネントを抽出し、イベントを発行する
    /// </summary>
    /// <typeparam name="T">0-Parameter IEventSystemHandler type</typeparam>
    /// <param name="self"></param>
    /// <param name="action"><code>T: T => unit</code></param>
    public static void DoParentEventSystemHandler<T>(this Transform self, System.Action<T> action)
        where T : IEventSystemHandler
    {
        // Starts at the parent, so the transform's own components are never included. Nearer
        // ancestors are visited first.
        for (Transform parent = self.transform.parent; parent != null; parent = parent.parent )
        {
            Component[] tmp = parent.GetComponents<Component>();
            foreach(Component c in tmp)
            {
                if(c is T)
                {
                    // Every matching component is called, so several on one object all receive the
                    // action.
                    action((T)(IEventSystemHandler)c);
                }
            }
        }
    }

}
