/*
 * Unity component that keeps inspector-assigned references to a loader prefab, a progress bar
 * image, and text fields for the count limit, the progress counter and the dialog message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class AssetDownLoadController : MonoBehaviour {

    public AssetDownLoadController() { }

    // シーン上にあるアセットローダーのプレハブ
    [SerializeField]
    private GameObject assetLoaderPrefab;

    // 進行状況バー
    [SerializeField]
    private Image progressBar;

    // カウント数上限
    [SerializeField]
    private Text maxCount;

    // 進行状況カウンター
    [SerializeField]
    private Text progressCounter;

    // ダイアログのメッセージ
    [SerializeField]
    private Text dialogText;

    private void Start() { }
}
