/*
 * Sets up the shared deck edit header UI: the agent customize panel, the deck card info panel, a
 * back button and a click area outside the window. Initialize runs the agent panel's own
 * initialization as a coroutine and calls Setup only once it completes. Button handlers read their
 * callbacks at click time, so callbacks set later through the setters still take effect.
 */
using System;
using System.Collections;
using Alralin.Modules.Data;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DeckEdit
{
  public class DeckEditCommonUIController : MonoBehaviour
  {
    [SerializeField]
    private CommonUIAgentCustomizePanel m_AgentCustomizePanel;
    [SerializeField]
    private CommonUIDeckCardInfoPanel m_DeckCardInfoPanel;
    [SerializeField]
    private Button m_BtnBackScene;
    [SerializeField]
    private Button m_OutsideWindow;

    private UserDeckData DeckData
    {
      get;
      set;
    }

    private UnityAction EventOnClickBackScene;
    private UnityAction EventOnClickOutsideWindow;

    public IEnumerator Initialize(UserDeckData deckData)
    {
      DeckData = deckData;
      yield return Observable.FromCoroutine(() => m_AgentCustomizePanel.Initialize(deckData), false).StartAsCoroutine(_ =>
      {
        Setup();
      });
    }

    /// <summary>
    /// 設定を行う
    /// </summary>
    public void Setup()
    {
      // Each Setup call adds another click subscription per button, each bound to this component's
      // lifetime.
      m_DeckCardInfoPanel.Setup(DeckData);

      // 戻る
      m_BtnBackScene.OnClickAsObservable().Subscribe(_ =>
      {
        // A click that arrives before a callback has been set does nothing.
        if (EventOnClickBackScene != null) {
          EventOnClickBackScene();
        }
      }).AddTo(this);

      // ウィンドウ外
      m_OutsideWindow.OnClickAsObservable().Subscribe(_ =>
      {
        if (EventOnClickOutsideWindow != null) {
          EventOnClickOutsideWindow();
        }
      }).AddTo(this);
    }

    /// <summary>
    /// 戻るボタンにイベント設定
    /// </summary>
    /// <param name="_event"></param>
    public void SetActionOnClickBackButton(UnityAction _event)
    {
      EventOnClickBackScene = _event;
    }

    /// <summary>
    /// ウィンドウ外をクリックした時のイベント
    /// </summary>
    /// <param name="_event"></param>
    public void SetEventOnClickOutsideWindow(UnityAction _event)
    {
      EventOnClickOutsideWindow = _event;
    }

    /// <summary>
    /// エージェントのアクションを登録
    /// </summary>
    /// <param name="_event"></param>
    public void SetActionOnClickAgentCustomizePanel(UnityAction _event)
    {
      m_AgentCustomizePanel.EventOnClick = _event;
    }

    /// <summary>
    /// エージェントの非表示
    /// </summary>
    public void DisabledAgentCustomizePanel()
    {
      m_AgentCustomizePanel.DisabledUI();
    }
  }
}
