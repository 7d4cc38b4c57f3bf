/*
 * Provides a debug menu: a panel of buttons that jump straight to individual game scenes, plus
 * tools to clear or preset saved player data. On Start it finds its canvas and shows the panel
 * only in the DebugRoot scene, hiding it in every other scene. It also wires the tutorial-clear
 * button, and switches the auth, user and static data managers to mock data if auth still uses its
 * default source. Each navigation method first sets any shared state it needs. It then starts the
 * scene load through AssetLoader or SceneManager, and most then call HideAll so the menu and any
 * onAllHide listeners close together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;
using UniRx;
using General;

public class DebugManager : MonoBehaviour
{
    #region フィールド
    [SerializeField]
    private Canvas rootCanvas;

    [SerializeField]
    private GameObject uIPanel;

    /// <summary>
    /// Invoked by HideAll after the panel is deactivated, so objects wired in the inspector can
    /// hide together with the menu.
    /// </summary>
    [SerializeField]
    private UnityEvent onAllHide;

    [SerializeField]
    [Tooltip("初回機能講習を完了状態にする")]
    private Button m_BtnSystemTutorialClear;

    private static Action<string> bufAction = null;

    /// <summary>
    /// PlayerPrefs keys that the tutorial-clear button sets to 1, marking every listed tutorial
    /// step as finished in one click.
    /// </summary>
    private readonly List<string> m_KeySystemTutorialComplete = new List<string>() {
        "TopMenuComplete",
        DeckEdit.DeckEditDefine.KEY_IS_COMPLETE_DECKLIST,
        DeckEdit.DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2,
        DeckEdit.DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT,
        DeckSelect.DeckSelectDefine.KEY_COMPLETE,
        PackOpen.PackOpenDefine.KEY_IS_COMPLETE_OPEN_START,
        PackOpen.PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER,
        Result.ResultDefine.KEY_COMPLETE,
    };

    #endregion
    
    #region プロパティ 

    public bool IsShowMenu
    {
        // Reads the panel's own active flag, so it reports true even when a parent object is
        // inactive.
        get { return uIPanel.activeSelf; }
    }

    #endregion

    #region パブリックメソッド

    // Use this for initialization
    private void Start()
    {
        Input.simulateMouseWithTouches = true;

        // Falls back to a Canvas on the direct parent when none is assigned in the inspector.
        if (rootCanvas == null)
        {
            rootCanvas = gameObject.transform.parent.GetComponent<Canvas>();
        }

        // 最初はボタン以外非表示にする
        if (uIPanel != null && rootCanvas != null)
        {
            // Neither call is made if the panel or the canvas is missing, so the panel then keeps
            // whatever active state it was saved with.
            if (SceneManager.GetActiveScene().name == "DebugRoot")
            {
                ShowDebugMenu();
            }
            else
            {
                HideDebugMenu();
            }
        }

        // イベント登録
        RegisterEvent();

        // 強制的にモック通信に設定する
        if (AuthManager.Instance.DataSource == DataSource.Default)
        {
            // Only a Default source is replaced, and all three managers are switched together; a
            // source already set elsewhere is left untouched.
            AuthManager.Instance.SetSource(DataSource.Mock);
            UserDataManager.Instance.SetSource(DataSource.Mock);
            StaticDataManager.Instance.SetSource(DataSource.Mock);
        }
    }
    /// <summary>
    /// マッチング画面へ遷移
    /// </summary>
    public void ToMatchingScene()
    {
        // Subscribe starts the load observable, and AddTo ties the subscription to this component
        // so it is disposed when this object is destroyed.
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Matching", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// 戦闘画面へ遷移
    /// </summary>
    public void ToBattleScene()
    {
        Debug.Log("DebugBattleRoot");
        GameManager.Instance.Cleanup();
        // Cleanup is called before the source is switched to Mock, and both happen before the
        // scene is loaded by name.
        GameManager.Instance.SetSource(DataSource.Mock);
        SceneManager.LoadScene("BattleDebugRoot");
        HideAll();
    }    
    /// <summary>
    /// デッキ編成シーンへ遷移
    /// </summary>
    public void ToDeckEditScene()
    {
        GeneralSystemDataManager system = SingletonMonoBehaviour<GeneralSystemDataManager>.Instance;
        if (system != null)
        {
            // The source is set before resources load. DeckList loads and the menu hides only in
            // the callback that runs once the LoadResource coroutine finishes. If the
            // GeneralSystemDataManager instance is null, nothing happens and the menu stays open.
            DobManager.Instance.SetSource(DataSource.Mage);
            Observable.FromCoroutine(() => system.LoadResource(), false).StartAsCoroutine(_ =>
            {
                SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("DeckList", false).Subscribe().AddTo(this);
                HideAll();
            });
        }
    }
    /// <summary>
    /// ランクマッチ用のデッキ編成シーンへ遷移
    /// </summary>
    public void ToRankBattleScene()
    {
        // BattleMode is written before the DeckSelect load is started, so it already holds RANK
        // when loading begins.
        SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.RANK;

        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("DeckSelect", false)
            .Subscribe()
            .AddTo(this);
        HideAll();
    }
    /// <summary>
    /// カジュアルバトルメニューへ遷移
    /// </summary>
    public void ToCasualMenuScene()
    {
        // Same ordering as the rank path, with CASUAL set before CasualMenu starts loading.
        SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.CASUAL;

        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("CasualMenu", false)
            .Subscribe()
            .AddTo(this);
        HideAll();
    }
    /// <summary>
    /// トップメニューシーンへ遷移
    /// </summary>
    public void ToTopMenuScene()
    {
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// タイトルシーンへ遷移
    /// </summary>
    public void ToTitleScene()
    {
        SceneManager.LoadScene("Title");
        HideAll();
    }
    /// <summary>
    /// パック開封シーンへ遷移
    /// </summary>
    public void ToPackOpenScene()
    {
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("PackOpen", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// ショップシーンへ遷移
    /// </summary>
    public void ToShopScene()
    {
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Shop", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// チュートリアルシーンへ遷移
    /// </summary>
    public void ToTutorialScene()
    {
        GameManager.Instance.Cleanup();
        // MageNetwork is turned off after Cleanup and before the Tutorial load starts.
        GameManager.Instance.MageNetwork = false;
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Tutorial", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// ストーリーモード（シナリオ選択画面）への遷移
    /// </summary>
    public void ToStoryScene()
    {
        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Story", false).Subscribe().AddTo(this);
        HideAll();
    }
    /// <summary>
    /// 課金テスト画面へ遷移
    /// </summary>
    public void ToBillngStoreTestScene()
    {
        SceneManager.LoadScene("BillingStoreTest");
        HideAll();
    }
    /// <summary>
    ///　NoAH対戦シーンへ遷移
    /// </summary>
    public void ToNoahTestScene()
    {
        SceneManager.LoadScene("NoahTest");
        HideAll();
    }
    /// <summary>
    /// 戦闘サウンド確認シーンへ遷移
    /// </summary>
    public void ToDebugSoundCheckScene()
    {
        Debug.Log("DebugBattleRoot");
        GameManager.Instance.Cleanup();
        GameManager.Instance.SetSource(DataSource.Mock);
        SceneManager.LoadScene("DebugSoundCheck");
    }

    /// <summary>
    /// デバッグメニュー表示
    /// </summary>
    public void ShowDebugMenu()
    {
        // Returns quietly when no panel is assigned, so showing or hiding does nothing instead of
        // throwing.
        if (uIPanel == null)
        {
            return;
        }
        uIPanel.SetActive(true);
    }
    /// <summary>
    /// デバッグメニュー非表示
    /// </summary>
    public void HideDebugMenu()
    {
        if (uIPanel == null)
        {
            return;
        }
        uIPanel.SetActive(false);
    }

    /// <summary>
    /// デバッグ画面を非表示にする
    /// </summary>
    public void HideAll()
    {
        // The panel is hidden before the event fires, so listeners already see IsShowMenu as false
        // when a panel exists.
        HideDebugMenu();
        onAllHide.Invoke();
    }

    /// <summary>
    /// PlayerPrefabsのすべてのデータを削除。
    /// </summary>
    public void DeletePlayerPrefs()
    {
        // Clears every saved key, including the tutorial-complete flags that the button handler
        // writes.
        PlayerPrefs.DeleteAll();
    }

    #endregion

    #region プライベートメソッド

    /// <summary>
    /// UIにイベントを登録
    /// </summary>
    private void RegisterEvent()
    {
        // 初回機能講習を完了状態にする
        m_BtnSystemTutorialClear.OnClickAsObservable().Subscribe(_ =>
        {
            Debug.Log("SystemTutorialClear");
            // Each key in the list gets the value 1. Clicks keep being handled until this
            // component is destroyed, because AddTo binds the subscription to it.
            m_KeySystemTutorialComplete.ForEach(key =>
             {
                 PlayerPrefs.SetInt(key, 1);
             });
        }).AddTo(this);
    }
    #endregion
}
