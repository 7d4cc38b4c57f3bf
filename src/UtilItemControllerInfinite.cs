/*
 * Forwards item-update events from the required UtilInfiniteScroll to a callback that can be
 * assigned. OnPostSetupItems subscribes to those events and sets the parent ScrollRect to
 * Unrestricted, so the list can scroll without end. While no callback is set, updates are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 本スクリプトはリストのサンプル実装です、必要に応じて変更してください。
/// </summary>
[RequireComponent(typeof(UtilInfiniteScroll))]
public class UtilItemControllerInfinite : UIBehaviour, UtilIInfiniteScrollSetup
{
    private UnityAction<int, GameObject> ActionUpdateItem;

    public UnityAction<int, GameObject> OnActionUpdateItem
    {
        get { return ActionUpdateItem; }
        set { ActionUpdateItem = value; }
    }

    //リスト生成完了時にコールされます、初期化処理はこちらで
    public void OnPostSetupItems()
    {
        GetComponent<UtilInfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
        // Unrestricted removes the scroll bounds, which an endless list needs.
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
    }

    //リスト更新時にコールされます
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (ActionUpdateItem != null)
        {
            ActionUpdateItem(itemCount, obj);
        }
    }
}
