/*
 * Forwards item-update events from UtilInfiniteScroll, but only for indexes in [0, max); items
 * outside that range are hidden. OnPostSetupItems sizes the content to exactly max items and makes
 * the parent ScrollRect elastic, so scrolling stops at both ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 本スクリプトはリストのサンプル実装です、必要に応じて変更してください。
/// 無限リストクラスと併用した場合、リスト終端が数値を超えてもアイテムが表示されてしまいます。
/// リスト無限クラスを継承する形で、アイテム最大数を指定のみで動作できるクラスですが、UIController無限リストのような使用方法を考えました。
/// </summary>
[RequireComponent(typeof(UtilInfiniteScroll))]
public class UtilItemControllerLimited : UIBehaviour, UtilIInfiniteScrollSetup
{
    private UnityAction<int, GameObject> ActionUpdateItem;
    [SerializeField, Range(1, 999), Tooltip("リスト内のアイテム最大値")]
    private int max = 30;
    public int ListItemMax
    {
        get { return max; }
        // Changing this after setup has no effect on the content size until OnPostSetupItems runs
        // again.
        set { max = value; }
    }

    public UnityAction<int, GameObject> OnActionUpdateItem
    {
        get { return ActionUpdateItem; }
        set { ActionUpdateItem = value; }
    }

    //リスト生成完了時にコールされます、初期化処理はこちらで
    public void OnPostSetupItems()
    {
        var utilInfiniteScroll = GetComponent<UtilInfiniteScroll>();
        // Clearing first means a repeated setup never registers OnUpdateItem twice, but it also
        // removes any other listeners.
        utilInfiniteScroll.onUpdateItem.RemoveAllListeners();
        utilInfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        var rect = GetComponent<RectTransform>();
        var size = rect.sizeDelta;
        // Example: an ItemScale of 100 with max 30 gives a content height of 3000.
        size.y = utilInfiniteScroll.ItemScale * max;
        rect.sizeDelta = size;
    }

    //リスト更新時にコールされます
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // Example: with max 30, indexes -1 and 30 are hidden and 0 to 29 are shown.
        if(itemCount < 0 || itemCount >= max)
        {
            // 配列範囲以下の場合、または最大値を超えた場合は非表示
            obj.SetActive(false);
            return;
        }
        // Re-activates items that were hidden earlier, because the scroll view reuses the same
        // objects.
        obj.SetActive(true);

        if (ActionUpdateItem != null)
        {
            ActionUpdateItem(itemCount, obj);
        }
    }
}
