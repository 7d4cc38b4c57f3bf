/*
 * Caches deck edit data so list items avoid repeated lookups. It holds preformatted text per card,
 * keyed by card id, plus sprites for status badges, cost elements, the digits 0 to 9 and card
 * borders. The manager is a lazily created singleton. The Initialize coroutine must finish before
 * the sprite getters are called, because most of them index their dictionaries directly. Card text
 * entries are built on first request from UserPossessionCardDataManager and reused afterwards;
 * ClearAll empties every cache, after which Initialize can run again.
 */
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Types;
using UnityEngine;

namespace DeckEdit
{
  /// <summary>
  /// PossessionCardInfoを作るためのひな形
  /// </summary>
  public class PossessionCardTextInfo
  {
    // リストを作るのに必要なキャラ情報
    public PosessionCardInfo CardInfo;

    // 元データから入るテキスト情報
    public string m_StrCost;
    public string m_StrBP;
    public string m_StrName;
    public string m_StrCardNum;

  }
  /// <summary>
  /// 保持されたデータをいちいち取りに行かないやつ
  /// </summary>
  public class DeckEditCachedObjectManager : MonoBehaviour
  {
    /// <summary>
    /// Keys for the border sprites stored in DicImgItem.
    /// </summary>
    public enum ITEM {
      DECK_CARD_EDGE,
      DECK_CARD_EDGE_TRIGGER,
      DECK_CARD_EDGE_GOLD,
      NUM,
    }
    /// <summary>
    /// Filled lazily by GetOrNewPossessionCardTextInfo and shared by every list item showing that
    /// card.
    /// </summary>
    public Dictionary<int, PossessionCardTextInfo> DicPossessionCardTextInfos = new Dictionary<int, PossessionCardTextInfo>();
    public Dictionary<CardColor, Sprite> DicImgCostByElement = new Dictionary<CardColor, Sprite>();
    public Dictionary<CardStatus, Sprite> DicImgNewGet = new Dictionary<CardStatus, Sprite>();
    public Dictionary<int, Sprite> DicImgNumber = new Dictionary<int, Sprite>();
    public Dictionary<ITEM, Sprite> DicImgItem = new Dictionary<ITEM, Sprite>();


    private static DeckEditCachedObjectManager m_Instance;
    /// <summary>
    /// Creates a new GameObject with this component when none exists yet, so the first access
    /// anywhere builds the manager.
    /// </summary>
    public static DeckEditCachedObjectManager Instance {
      get {
        if (m_Instance == null) {
          var go = new GameObject("DeckEditCachedObjectManager");
          m_Instance = go.AddComponent<DeckEditCachedObjectManager>();
        }
        return m_Instance;
      }
    }
    private void Awake()
    {
      // A second instance destroys its own GameObject, for example one placed in a scene after the
      // lazy one was created, so Instance keeps pointing at the first.
      if (m_Instance != null) {
        Destroy(gameObject); return;
      }

      m_Instance = this;
    }
    public IEnumerator Initialize()
    {


      var serialCodes = new CardStatus[] {
        CardStatus.Normal,
        CardStatus.New,
        CardStatus.Get
      };
      IEnumerator e;

      // Sprites load one after another. Each inner enumerator is stepped with MoveNext, yielding a
      // frame per step, so the next load starts only after the previous enumerator has run out.
      for (int i = 0; i < serialCodes.Length; i++) {
        // Copying the loop item into a local gives each callback its own key. Dictionary.Add
        // throws on a key already present, so running Initialize twice without ClearAll fails
        // here.
        var status = serialCodes[i];
        e = APIManager.Instance.LoadSprite(string.Format("DeckEdit_Possession_Get_{0}", status.ToString()), (sprite) =>
        {
          DicImgNewGet.Add(status, sprite);
        }, true);
        while (e.MoveNext()) { yield return null; }
      }

      var serialColors = new CardColor[] {
        CardColor.Blue,
        CardColor.Green,
        CardColor.Red,
        CardColor.Colorless,
        CardColor.Yellow,
        CardColor.Dummy
      };
      for (int i = 0; i < serialColors.Length; i++) {
        var color = serialColors[i];
        e = APIManager.Instance.LoadSprite(string.Format("DeckEdit_Possession_Element_{0}", color.ToString()), (sprite) =>
        {
          DicImgCostByElement.Add(color, sprite);
        });
        while (e.MoveNext()) { yield return null; }
      }

      for (int i = 0; i < 10; ++i) {
        // The callback captures index rather than the shared loop variable i. A callback that runs
        // after the loop has advanced therefore still stores under the right digit.
        var index = i;
        e = APIManager.Instance.LoadSprite(string.Format("DeckEdit_Possession_CardNumber_{0}", i), (sprite) =>
        {
          DicImgNumber.Add(index, sprite);
        }, false);
        while (e.MoveNext()) { yield return null; }
      }

      e = APIManager.Instance.LoadSprite("DeckEdit_Card_Border", (sprite) =>
      {
        DicImgItem.Add(ITEM.DECK_CARD_EDGE, sprite);
      }, false);
      while (e.MoveNext()) { yield return null; }
      e = APIManager.Instance.LoadSprite("DeckEdit_Card_Border_Trigger", (sprite) =>
      {
        DicImgItem.Add(ITEM.DECK_CARD_EDGE_TRIGGER, sprite);
      }, false);
      while (e.MoveNext()) { yield return null; }
      e = APIManager.Instance.LoadSprite("DeckEdit_Card_Border_Gold", (sprite) =>
      {
        DicImgItem.Add(ITEM.DECK_CARD_EDGE_GOLD, sprite);
      }, false);
      while (e.MoveNext()) { yield return null; }

    }


    public void ClearAll() {
      DicPossessionCardTextInfos.Clear();
      DicImgCostByElement.Clear();
      DicImgNewGet.Clear();
      DicImgNumber.Clear();
      DicImgItem.Clear();
    }

    /// <summary>
    /// NEWやDUPなどのIMGとやらを
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public Sprite GetImgNewGet(CardStatus status)
    {
      // Throws KeyNotFoundException if Initialize has not loaded the sprite for this status.
      return DicImgNewGet[status];
    }

    /// <summary>
    /// 指定の属性をもつCOSTのコスト
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public Sprite GetImgCostByElement(CardColor element)
    {
      return DicImgCostByElement[element];
    }

    /// <summary>
    /// 数字のイメージを
    /// </summary>
    /// <returns></returns>
    public Sprite GetImgCountInDeckNumber(int count)
    {
      // Counts above 9 show the 9 sprite and negative counts show 0; for example, 12 maps to 9.
      int clampedCount = Mathf.Clamp(count, 0, 9);
      return DicImgNumber[clampedCount];
    }

    public Sprite GetImgItem(ITEM itemType) {
      // Unlike the other sprite getters, a missing border sprite yields null instead of throwing.
      if (DicImgItem.ContainsKey(itemType)) {
        return DicImgItem[itemType];
      } else {
        return null;
      }
    }

    /// <summary>
    /// Builds and stores the entry on first request, so repeated calls for one id return the same
    /// object.
    /// </summary>
    public PossessionCardTextInfo GetOrNewPossessionCardTextInfo(int cardIdArt)
    {
      PossessionCardTextInfo retVal = null;
      if (DicPossessionCardTextInfos.ContainsKey(cardIdArt)) {
        retVal = DicPossessionCardTextInfos[cardIdArt];
      } else {
        retVal = CreatePossessionCardTextInfo(cardIdArt);
        DicPossessionCardTextInfos.Add(cardIdArt, retVal);
      }

      return retVal;
    }

    public Alralin.Modules.Data.interfaces.ICard GetBaseCardInfo(int cardIdArt)
    {
      var cardTextInfo = GetOrNewPossessionCardTextInfo(cardIdArt);
      return cardTextInfo.CardInfo.UserCard.CardData;
    }

    private PossessionCardTextInfo CreatePossessionCardTextInfo(int cardIdArt)
    {
      PossessionCardTextInfo retVal = new PossessionCardTextInfo();
      retVal.CardInfo = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);
      // Trigger and Intercept cards show their category name in place of battle point; other cards
      // use the first BattlePoint entry.
      if (retVal.CardInfo.UserCard.CardData.Category==CardCategory.Trigger||retVal.CardInfo.UserCard.CardData.Category == CardCategory.Intercept) {
        retVal.m_StrBP = retVal.CardInfo.UserCard.CardData.Category.ToString();
      }else {
        retVal.m_StrBP = retVal.CardInfo.UserCard.CardData.BattlePoint[0].ToString();
      }
      retVal.m_StrCost = retVal.CardInfo.UserCard.CardData.Cost.ToString();
      retVal.m_StrName = retVal.CardInfo.UserCard.CardData.Name.ToString();
      return retVal;
    }
  }
}
