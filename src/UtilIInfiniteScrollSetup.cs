using UnityEngine;

// インフィニティスクロールを使うコンポーネントが持っているべきインタフェース
// インフィニティ側から呼ばれる諸々を定義
public interface UtilIInfiniteScrollSetup
{
    // リストへの初期セットアップが終わった時に呼ばれる
    void OnPostSetupItems();

    // 更新時に呼ばれる
    void OnUpdateItem(int itemCount, GameObject obj);
}
