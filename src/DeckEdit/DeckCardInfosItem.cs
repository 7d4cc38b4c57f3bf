/*
 * Shows one card's entry in the deck edit list: its cost, battle point, name, the value from
 * DeckEditHelper.GetCardOp, the owned count and a status badge. Initialize fetches the shared
 * cached text entry for the card id. It then watches the owned count so the count text and badge
 * redraw when the count changes, and fills every text once. Every update reads through
 * m_CardTextInfo, so Initialize must run before any of them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using DG.Tweening;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{

  public class DeckCardInfosItem: MonoBehaviour
  {

    [SerializeField] private Image m_ImgCost;
    [SerializeField] private Text m_TxtCost;
    [SerializeField] private Text m_TxtBP;
    [SerializeField] private Text m_TxtDOB;
    [SerializeField] private Text m_TxtName;
    [SerializeField] private Text m_TxtCardNum;
    [SerializeField] private Image m_ImgNewGet;
    [SerializeField] private DeckEditCardInfoCountInDeck m_CountInDeck;

    // キー保持用
    private PossessionCardTextInfo m_CardTextInfo;
    private IDisposable DisposableCount {
        get;
        set;
    }

    private IDisposable DisposableCountInDeck {
        get;
        set;
    }


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="cardIdArt"></param>
    public void Initialize(int cardIdArt)
    {
      m_CardTextInfo = DeckEditCachedObjectManager.Instance.GetOrNewPossessionCardTextInfo(cardIdArt);
      RegisterRelation(m_CardTextInfo);
      UpdateText();
    }

    /// <summary>
    /// 所持枚数の監視を登録
    /// </summary>
    /// <param name="cardTextInfo"></param>
    private void RegisterRelation(PossessionCardTextInfo cardTextInfo)
    {

      // Count
      if (DisposableCount != null) {
        DisposableCount.Dispose();
      }

      // ObserveEveryValueChanged polls the count each frame and emits only when the value differs,
      // so the count text and badge redraw only on real changes. AddTo ties the subscription to
      // this GameObject's lifetime.
      DisposableCount = this.ObserveEveryValueChanged<DeckCardInfosItem, int>(_ => {
        return m_CardTextInfo.CardInfo.UserCard.Count;
      }).Subscribe(count => {
        UpdateTextCardCount();
        UpdateCardGetStatus();
      }).AddTo(this);

      m_CountInDeck.RegisterRelation(cardTextInfo.CardInfo);
    }

    /// <summary>
    /// テキスト情報の更新
    /// </summary>
    private void UpdateTextCardCount()
    {
      // For a count of 3 the text reads ×3.
      m_TxtCardNum.text = string.Format("×{0}", m_CardTextInfo.CardInfo.UserCard.Count.ToString());
    }

    /// <summary>
    /// テキスト情報の更新
    /// </summary>
    private void UpdateText()
    {
      // Trigger cards hide the cost icon and number by scaling them to zero. Other cards set the
      // scale back to one, which matters when a reused item switches away from a trigger card.
      if (m_CardTextInfo.CardInfo.UserCard.CardData.Category == CardCategory.Trigger) {
        m_ImgCost.transform.localScale = Vector2.zero;
        m_TxtCost.transform.localScale = Vector2.zero;
      } else {
        m_ImgCost.sprite = DeckEditCachedObjectManager.Instance.GetImgCostByElement(m_CardTextInfo.CardInfo.UserCard.CardData.Color);
        m_TxtCost.text = m_CardTextInfo.m_StrCost;
        m_ImgCost.transform.localScale = Vector2.one;
        m_TxtCost.transform.localScale = Vector2.one;
      }

      m_TxtBP.text = m_CardTextInfo.m_StrBP;

      // The name text is optional on this prefab, so a missing reference is skipped.
      if (m_TxtName != null) {
        m_TxtName.text = m_CardTextInfo.m_StrName;
      }


      // The op value is looked up by card id through DeckEditHelper rather than taken from the
      // cached text.
      m_TxtDOB.text = DeckEditHelper.GetCardOp(m_CardTextInfo.CardInfo.UserCard.CardId).ToString();

      UpdateTextCardCount();
      UpdateCardGetStatus();
    }

    /// <summary>
    /// カードの取得状態
    /// </summary>
    private void UpdateCardGetStatus()
    {
      var status = m_CardTextInfo.CardInfo.UserCard.Status;
      // ノーマルなら、NewなどのIMGを非表示にする
      if (status == CardStatus.Normal) {
        // Normal status hides the badge with zero scale; any other status swaps in the cached
        // sprite for that status and shows it.
        m_ImgNewGet.gameObject.transform.localScale = Vector2.zero;
      } else {
        m_ImgNewGet.sprite = DeckEditCachedObjectManager.Instance.GetImgNewGet(status);
        m_ImgNewGet.gameObject.transform.localScale = Vector2.one;
      }
    }

  }

}
