/*
 * Test scene for the card detail window: it spawns the dialog, fade, general-data and asset-loader
 * objects, sets up data, waits for user data, loads deck 0, collects card art ids, opens the
 * detail window of the default type, and then binds the rarity ticket labels. The public Call
 * methods open more detail windows of a given type, each reusing the same ids and focus. Each
 * window is destroyed by the callback passed to its Initialize.
 */
using Alralin.Modules.StaticData.Types;
using DeckEdit;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
  public class DebugDeckCardDetailController : MonoBehaviour
  {
    [SerializeField]
    private Canvas m_Canvas;
    [SerializeField]
    private List<GameObject> m_Prefabs;

    public GameObject m_DialogManager;
    public GameObject m_FadeManager;
    public GameObject m_GeneralDataManager;
    public GameObject m_AssetLoader;

    [SerializeField]
    private List<Text> m_TxtTickets;

    private List<int> CardIDs;
    private int FocusCardIdArt;
    /// <summary>
    /// Entry i pairs with label i in m_TxtTickets, so that list needs at least six labels in the
    /// same order.
    /// </summary>
    private List<CardRarity> Raritys = new List<CardRarity>() { CardRarity.C, CardRarity.UC, CardRarity.R, CardRarity.VR, CardRarity.SR, CardRarity.PR };

    [SerializeField]
    private Alralin.Modules.Data.Enums.DataSource source = Alralin.Modules.Data.Enums.DataSource.Mock;

    [SerializeField]
    private CARD_DETAIL_TYPE m_DefaultType = CARD_DETAIL_TYPE.DECK_EDIT;

    private void Start()
    {
      Observable.FromCoroutine(() =>
      {
        return StartProcess();
      })
      .StartAsCoroutine();
    }

    IEnumerator StartProcess()
    {
      UnityEx.CreateAddChild(null, m_DialogManager);
      UnityEx.CreateAddChild(null, m_FadeManager);
      UnityEx.CreateAddChild(null, m_GeneralDataManager);
      UnityEx.CreateAddChild(null, m_AssetLoader);

      var setup = new DebugServerDataSetup();
      setup.Setup(source);

      // ユーザーデータの読み込み
      UserDataManager.Instance.Initialize(General.GAME_TYPE.NORMAL);
      yield return StartCoroutine(UserDataManager.Instance.CoWaitInitialize());

      // デッキの読み込み
      int deckId = 0;
      Debug.Log("DebugEditRoot deckId:" + deckId);
      UserDeckDataManager.Instance.Load(deckId, General.GAME_TYPE.NORMAL);

      // 各種情報の取得
      var Cards = UserPossessionCardDataManager.Instance.GetInfos();
      // Keeps only infos whose ActiveInHierarchy is true and takes each one's CardIdArt, giving
      // the id list handed to every detail window.
      CardIDs = Cards.Where(info => { var isActive = true; return info.ActiveInHierarchy == isActive; }).Select(info => info.UserCard.CardIdArt).ToList();
      // Nothing else assigns this, so every window opened later gets the same focus value.
      FocusCardIdArt = 2;

      // Waiting here means the label bindings below start only after the first window's Initialize
      // coroutine completes.
      yield return Observable.FromCoroutine(() =>
      {
        return _CallCardDetail(m_DefaultType);
      })
      .StartAsCoroutine();

      SetupTexts();
    }

    /// <summary>
    /// Each public Call method starts its coroutine without waiting for it, so calling again while
    /// a window is open adds another window.
    /// </summary>
    public void CallCommon()
    {
      Observable.FromCoroutine(() =>
      {
        return _CallCardDetail(CARD_DETAIL_TYPE.COMMON);
      })
      .StartAsCoroutine();
    }

    public void CallDeckEdit()
    {
      Observable.FromCoroutine(() =>
      {
        return _CallCardDetail(CARD_DETAIL_TYPE.DECK_EDIT);
      })
      .StartAsCoroutine();
    }

    public void CallPackOpen()
    {
      Observable.FromCoroutine(() =>
      {
        return _CallCardDetail(CARD_DETAIL_TYPE.PACK_OPEN);
      })
      .StartAsCoroutine();
    }

    IEnumerator _CallCardDetail(CARD_DETAIL_TYPE type)
    {
      // The enum value is used as the index into m_Prefabs, so the list must follow
      // CARD_DETAIL_TYPE's order; for example, if DECK_EDIT converts to 1, then m_Prefabs[1] is
      // spawned.
      var go = UnityEx.CreateAddChild(m_Canvas.gameObject, m_Prefabs[(int)type]);
      var controller = go.GetComponent<ADeckCardDetailWindowController>();

      yield return Observable.FromCoroutine(() =>
      {
        // CardIDs is passed as a read-only view, so the window cannot change the list itself.
        return controller.Initialize(CardIDs.AsReadOnly(), FocusCardIdArt, () =>
        {
          Debug.Log("CardDetail End");
          Destroy(controller.gameObject);
        });
      })
      .StartAsCoroutine();
    }

    private void SetupTexts()
    {
      for (int index = 0; index < Raritys.Count; ++index)
      {
        Text txt = m_TxtTickets[index];
        // Copying into locals on each pass gives each subscription its own label and rarity,
        // rather than sharing the loop index.
        CardRarity rarity = Raritys[index];
        // ObserveEveryValueChanged checks GetTicketCount each frame and emits only when the value
        // changes, so a label updates as soon as its count moves; for example, SR with count 3
        // shows "SR:3". AddTo ties the subscription's lifetime to this component.
        this.ObserveEveryValueChanged(_ => Dummy_Inventory.Instance.GetTicketCount(rarity))
        .Subscribe(count =>
        {
          txt.text = string.Format("{0}:{1}", rarity.ToString(), count.ToString());
        })
        .AddTo(this);
      }
    }
  }
}
