/*
 * Keeps a card image and its attached overlay in step with the art and material the card should
 * show: normal or foil art, in color or monochrome. Callers pass the card and a set of delegates
 * to SetParameter, then call Initialize. Initialize either applies the display state once or
 * watches the card's owned count and re-evaluates on each change. GetDisplayStatus turns the
 * delegates' answers into one of four states, and EventUpdateStatus applies a state only when it
 * differs from the last one applied, unless forced. Pooled instances keep one count subscription
 * per card id, others keep a single subscription, and Dispose releases whichever set is in use.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
  public class DeckEditCardImageStatusController : MonoBehaviour
  {
    [SerializeField]
    private CardImageAsyncLoad CardImage;
    [SerializeField]
    private CardAttachObjectController CardAttachObjectController;

    /// <summary>
    /// Used only when IsPoolObject is set: one count subscription per card id, so a reused object
    /// can hold subscriptions for several cards.
    /// </summary>
    protected Dictionary<int, IDisposable> Disposables = new Dictionary<int, IDisposable>();

    /// <summary>
    /// The single count subscription used when the object is not pooled.
    /// </summary>
    private IDisposable Disposable {
      get;
      set;
    }


    // Image
    private IUserCard UserCard
    {
      get;
      set;
    }

    /// <summary>
    /// The last state applied, compared in EventUpdateStatus to skip redraws that would change
    /// nothing.
    /// </summary>
    private DeckEditDefine.CARD_DISPLAY_STATUS DisplayStatus = DeckEditDefine.CARD_DISPLAY_STATUS.NONE;

    /// <summary>
    /// DeckEdit内部で使用しているスクリプトか
    /// </summary>
    private bool IsUseDeckEditParam
    {
      get;
      set;
    }

    /// <summary>
    /// ノーマルのカードIDの取得
    /// </summary>
    private Func<int> EventGetNormalCardIdArt
    {
      get;
      set;
    }

    /// <summary>
    /// FOILのカードIDの取得
    /// </summary>
    private Func<int> EventGetFoilCardIdArt
    {
      get;
      set;
    }

    /// <summary>
    /// ノーマルは存在しているか
    /// </summary>
    private Func<bool> EventHaveNormal
    {
      get;
      set;
    }

    /// <summary>
    /// FOILは存在しているか
    /// </summary>
    private Func<bool> EventHaveFoil
    {
      get;
      set;
    }

    /// <summary>
    /// ノーマルはモノクロか
    /// </summary>
    private Func<bool> EventIsNormalMonochrome
    {
      get;
      set;
    }

    /// <summary>
    /// FOILはモノクロか
    /// </summary>
    private Func<bool> EventIsFoilMonocherome
    {
      get;
      set;
    }

    /// <summary>
    /// モノクロか
    /// </summary>
    private Func<bool> EventIsMonocherome
    {
      get;
      set;
    }

    /// <summary>
    /// 使いまわしなら
    /// </summary>
    private bool IsPoolObject
    {
      get;
      set;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Dispose()
    {
      // Pooled objects release every per-card subscription and empty the dictionary; non-pooled
      // ones release only the single subscription.
      if (IsPoolObject) {
        Disposables.ForEach((dic) => {
          var disposable = dic.Value;
          disposable.Dispose();
        });
        Disposables.Clear();
      } else {
        if (Disposable != null) {
          Disposable.Dispose();
        }
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="userCard"></param>
    /// <param name="isUseDeckEditParam"></param>
    public void SetParameter(IUserCard userCard
            , bool isUseDeckEditParam
            , Func<int> eventGetNormalCardIdArt
            , Func<int> eventGetFoilCardIdArt
            , Func<bool> eventHaveNormal
            , Func<bool> eventHaveFoil
            , Func<bool> eventIsNormalMonochrome
            , Func<bool> eventIsFoilMonocherome)
    {

      // The delegates must be set before Initialize or any update, because GetDisplayStatus and
      // EventUpdateStatus invoke them with no null checks.
      UserCard = userCard;
      IsUseDeckEditParam = isUseDeckEditParam;
      EventGetNormalCardIdArt = eventGetNormalCardIdArt;
      EventGetFoilCardIdArt = eventGetFoilCardIdArt;
      EventHaveNormal = eventHaveNormal;
      EventHaveFoil = eventHaveFoil;
      EventIsNormalMonochrome = eventIsNormalMonochrome;
      EventIsFoilMonocherome = eventIsFoilMonocherome;

      // The overlay gets the card's own art id here. EventUpdateStatus later re-initializes it
      // with the normal or foil art id returned by the delegates.
      CardAttachObjectController.SetParameter(UserCard.CardIdArt, IsUseDeckEditParam);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(bool isImmediate = false, bool isPoolObject = false)
    {
      // IsPoolObject must be set before AddObservable runs, since it decides which subscription
      // store is used.
      IsPoolObject = isPoolObject;
      // GetDisplayStatus never returns NONE, so this reset makes the next update always apply. A
      // reused object therefore redraws even when the new card reaches the same state as the old
      // one.
      DisplayStatus = DeckEditDefine.CARD_DISPLAY_STATUS.NONE;
      // Statusを更新
      if (isImmediate) {
        // Immediate mode applies the state once and does not watch the count, so later count
        // changes need an explicit UpdateStatus call.
        EventUpdateStatus(false);
      } else {
        AddObservable(UserCard);
      }
    }

    public void Initialize(IUserCard userCard
            , Func<int> eventGetNormalCardIdArt
            , Func<int> eventGetFoilCardIdArt
            , Func<bool> eventHaveNormal
            , Func<bool> eventHaveFoil
            , Func<bool> eventIsNormalMonochrome
            , Func<bool> eventIsFoilMonocherome
            , bool isUseDeckEditParam = false, bool isImmediate = false, bool isPoosObject = false)
    {
      // Sets parameters first, then calls Initialize, the order the other overload depends on.
      SetParameter(userCard, isUseDeckEditParam, eventGetNormalCardIdArt, eventGetFoilCardIdArt, eventHaveNormal, eventHaveFoil, eventIsNormalMonochrome, eventIsFoilMonocherome);
      Initialize(isImmediate, isPoosObject);
    }

    /// <summary>
    /// Observeを登録
    /// </summary>
    public void AddObservable(IUserCard userCard)
    {
      if (IsPoolObject) {
        // Re-registering the same card id disposes its old subscription first, so Add does not
        // throw on a duplicate key.
        if (Disposables.ContainsKey(userCard.CardIdArt)) {
          var disposable = Disposables[userCard.CardIdArt];
          disposable.Dispose();
          Disposables.Remove(userCard.CardIdArt);
        }

        Disposables.Add(userCard.CardIdArt,
                    this.ObserveEveryValueChanged(_ =>
                    {
                      return userCard.Count;
                    }).Subscribe(count =>
                    {
                      EventUpdateStatus(false);
                    }));
      } else {
        if (Disposable != null) {
          Disposable.Dispose();
        }

        // The non-pooled subscription is also bound to this component with AddTo. The pooled ones
        // are not, and this code releases them only through Dispose or re-registration.
        Disposable = this.ObserveEveryValueChanged(_ =>
        {
          return userCard.Count;
        }).Subscribe(count =>
        {
          EventUpdateStatus(false);
        }).AddTo(this);
      }
    }

    /// <summary>
    /// 強制Update
    /// </summary>
    public void UpdateStatus(bool isForceUpdate = false)
    {
      EventUpdateStatus(isForceUpdate);
    }

    /// <summary>
    /// Materialの更新
    /// </summary>
    /// <param name="isMonocherome"></param>
    public void UpdateMaterial(bool isMonocherome)
    {
      CardImage.UpdateMaterial(isMonocherome);
    }

    /// <summary>
    /// FoilのMaterial
    /// </summary>
    /// <param name="isMonocherome"></param>
    public void UpdateFoilMaterial(bool isMonocherome)
    {
      CardAttachObjectController.UpdateFoilMaterial(isMonocherome);
    }

    /// <summary>
    /// デッキの追加個数のみの更新
    /// </summary>
    /// <param name="isForceUpdate"></param>
    public void UpdateCountInDeck(bool isForceUpdate = false)
    {
      // The same do-not-add check feeds both the overlay's deck count and the tone-down color, and
      // then the display state is re-evaluated.
      CardAttachObjectController.EventUpdateDeckCount(DeckEditHelper.IsDoNotAddInDeck(UserCard));
      CheckDoNotAddInDeck(DeckEditHelper.IsDoNotAddInDeck(UserCard));
      UpdateStatus(isForceUpdate);
    }

    /// <summary>
    /// このフレームの表示状態
    /// </summary>
    /// <returns></returns>
    public DeckEditDefine.CARD_DISPLAY_STATUS GetDisplayStatus()
    {
      var isFoil = EventHaveFoil();
      var isNormalMono = EventIsNormalMonochrome();
      var isFoilMono = EventIsFoilMonocherome();

      // The order sets priority: foil monochrome wins over normal monochrome, which wins over
      // plain foil. For example, with EventHaveFoil true, normal monochrome true and foil
      // monochrome false, the result is NORMAL_MONO.
      if (isFoilMono) {
        return DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO;
      } else if (isNormalMono) {
        return DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL_MONO;
      } else if (isFoil) {
        return DeckEditDefine.CARD_DISPLAY_STATUS.FOIL;
      } else {
        return DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL;
      }
    }


    /// <summary>
    /// 表示状態の更新
    /// </summary>
    /// <param name="isForceUpdate"></param>
    protected void EventUpdateStatus(bool isForceUpdate = false)
    {
      var displayStatus = GetDisplayStatus();

      // 強制更新じゃないときは、スキップ
      if (DisplayStatus == displayStatus && isForceUpdate == false) {
        return;
      }
      // Both monochrome states give the overlay and the card image the monochrome material. Foil
      // states use the art id from EventGetFoilCardIdArt, and the others use the normal art id.
      if (displayStatus == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO) {
        CardAttachObjectController.Initialize(EventGetFoilCardIdArt(), IsUseDeckEditParam);
        CardAttachObjectController.UpdateFoilMaterial(true);
        CardImage.UpdateMaterial(true);
      } else if (displayStatus == DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL_MONO) {
        CardAttachObjectController.Initialize(EventGetNormalCardIdArt(), IsUseDeckEditParam);
        CardAttachObjectController.UpdateFoilMaterial(true);
        CardImage.UpdateMaterial(true);
      } else if (displayStatus == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL) {
        CardAttachObjectController.Initialize(EventGetFoilCardIdArt(), IsUseDeckEditParam);
        CardAttachObjectController.UpdateFoilMaterial(false);
        CardImage.UpdateMaterial(false);
      } else {
        CardAttachObjectController.Initialize(EventGetNormalCardIdArt(), IsUseDeckEditParam);
        CardAttachObjectController.UpdateFoilMaterial(false);
        CardImage.UpdateMaterial(false);
      }

      // Recorded only after the materials are applied, so the comparison at the next call reflects
      // what is actually shown.
      DisplayStatus = displayStatus;
    }

    /// <summary>
    /// 色の更新
    /// </summary>
    /// <param name="isDoNotAddInDeck"></param>
    protected void CheckDoNotAddInDeck(bool isDoNotAddInDeck)
    {
      // Tinting applies only when the controller is used inside deck edit; otherwise the image
      // color is left untouched.
      if (IsUseDeckEditParam) {
        // 色化加工
        CardImage.Image.color = DeckEditHelper.GetToneDownColor(isDoNotAddInDeck);
      }
    }

  }
}
