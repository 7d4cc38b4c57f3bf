/*
 * Runs a card detail window that shows one card list in two linked infinite scrolls: a detail view
 * and an enlarged image view. Initialize stores the card ids and the selected art id, runs Setup
 * as a coroutine, and calls the subclass's RegisterRelation once Setup finishes. Each time a
 * scroll item is recycled, it is mapped onto a wrapped index into CardIds, and its buttons are
 * wired back into this controller only the first time that item object is seen. Mode flags and
 * favorites are pushed to every registered item. Gold-frame, create and dust actions pass through
 * a confirm dialog, a loading window and a server callback before the item is refreshed and the
 * outside events fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Managers;
using General;
using Mission;
using Shop;

namespace DeckEdit {
    /// <summary>
    /// Subclasses supply RegisterRelation, which runs after Setup, and FinalizeProcess, which
    /// closes the window from info mode.
    /// </summary>
    public abstract class ADeckCardDetailWindowController : AWindowController {

        /// <summary>
        /// Hidden and shown by ChangeScreen through its scale, not its active state, so its
        /// children keep running while hidden.
        /// </summary>
        public GameObject m_FullScreenObj;
        public Button m_BtnBackScene;
        public Button m_OutsideWindow;
        /// <summary>
        /// Index 0 is expected to hold the detail scroll and index 1 the full-screen scroll. Setup
        /// and SyncGoldEnabledToFullScreenObj read both indexes directly.
        /// </summary>
        public List<CardDetailScrollLockController> m_InfiniteScrolls = new List<CardDetailScrollLockController>();
        /// <summary>
        /// Card art ids cycled by both scrolls. SetParameter or the three-argument Initialize must
        /// set this before Setup runs.
        /// </summary>
        protected ReadOnlyCollection<int> CardIds;
        /// <summary>
        /// Indexed by scroll number, in the same order as m_InfiniteScrolls. EventScrollAdjust
        /// reads the entry of the dragged scroll and the entry of the other scroll.
        /// </summary>
        public List<ScrollAdjust> ScrollAdjusts = new List<ScrollAdjust>();
        protected DeckEditCommonUIController m_CommonUIController;
        /// <summary>
        /// Each item controller is added once, on its first setup, so the mode and favorite
        /// broadcasts reach each recycled item object exactly once.
        /// </summary>
        protected List<ADeckCardDetailItemController> ItemControllers = new List<ADeckCardDetailItemController>();
        [TooltipAttribute("パック購入ダイアログプレハブ")]
        [SerializeField]
        protected CommonBuyPackDialog m_BuyPackDialogPrefab;
        protected CommonBuyPackDialog BuyPackDialog;

        /// <summary>
        /// Set by SetGoldEnabled and OnClickCreate. The dialog and server callbacks read this field
        /// when they run instead of taking the controller as a parameter.
        /// </summary>
        protected ADeckCardDetailItemController CurrentItemController;

        #region Property
        /// <summary>
        /// Art id of the card to open on. Setup turns it into ItemBaseListNo.
        /// </summary>
        protected int SelectCardIdArt { get; set; } // 選択したカードのそのカードだけが持つユニークキー(long > int へのキャストに注意)
        /// <summary>
        /// Looked up with FindObjectOfType on first access while the field is null, then cached in
        /// m_CommonUIController.
        /// </summary>
        protected DeckEditCommonUIController CommonUIController {
            get {
                if (this.m_CommonUIController == null) {
                    this.m_CommonUIController = FindObjectOfType<DeckEditCommonUIController>();
                }
                return this.m_CommonUIController;
            }
        }
        protected Action EventChangeIsFavorite { get; set; } // お気に入りに変更した時のイベント
        protected Action EventIsChangeCardImage { get; set; } // カードの情報が変わった際のイベント
        protected Action<int> EventChangeGoldEnabled { get; set; } // ゴールドカードになった時のイベント
        protected bool IsFlavorTextMode { get; set; }
        protected bool IsCardCreateMode { get; set; }
        /// <summary>
        /// Index in CardIds of the starting card. Scroll item counter 0 maps here, and other
        /// counters are offsets from it.
        /// </summary>
        protected int ItemBaseListNo { get; set; }
        protected Action CallbackEnd { get; set; }
        protected IDisposable DisposableCountOfGoldTicket { get; set; }
        /// <summary>
        /// Carries the change count from SetParamUserCardOnChanged to the OnChanged handlers.
        /// ResetParamUserCardOnChanged sets it back to 0.
        /// </summary>
        protected int TmpChangeCount { get; set; } // 一時的な変化量保存用
        #endregion

        /// <summary>
        /// Only stores the values. The scrolls are not built until Setup runs through Initialize.
        /// </summary>
        public override void SetParameter(ReadOnlyCollection<int> cardIds, int cardIdArt) {
            CardIds = cardIds;
            SelectCardIdArt = cardIdArt;
        }

        /// <summary>
        /// Plays the open sound and waits for Setup. RegisterRelation runs in the completion
        /// callback, so subclass wiring sees ItemBaseListNo and both scrolls already set up.
        /// </summary>
        public override IEnumerator Initialize(Action callbackEnd) {
            SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kDialogOpen);
            CallbackEnd = callbackEnd;
            yield return Observable.FromCoroutine(Setup).StartAsCoroutine(_ => {
                this.RegisterRelation();
            });
        }

        public override GameObject GetGameObject() {
            return this.gameObject;
        }

        /// <summary>
        /// Same flow as the override above, but it also sets the ids and the selected art id, so
        /// SetParameter is not needed first.
        /// </summary>
        public virtual IEnumerator Initialize(ReadOnlyCollection<int> ids, int cardIdArt, Action callbackEnd) {
            SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kDialogOpen);
            CardIds = ids;
            SelectCardIdArt = cardIdArt;
            CallbackEnd = callbackEnd;
            yield return Observable.FromCoroutine(Setup).StartAsCoroutine(_ => {
                this.RegisterRelation();
            });
        }

        /// <summary>
        /// Called for each recycled detail item with a counter relative to the starting card. For
        /// example, with 5 ids, base 3 and counter 4, GetListNo gives 7 - 5 = 2. The info is
        /// returned at once, while the item's own Initialize coroutine finishes later. The
        /// IsFirstRegister guard keeps a reused GameObject from collecting duplicate subscriptions
        /// when it is given a different card.
        /// </summary>
        public virtual PosessionCardInfo SetupCardDetail(int itemCounter, GameObject go) {
            Debug.Log("SetupCardDetail Reload no:" + itemCounter);
            int itemListNo = this.GetListNo(itemCounter, this.ItemBaseListNo, this.CardIds.Count);
            var PossessionInfo = UserPossessionCardDataManager.Instance.GetInfo(this.CardIds[itemListNo]);
            var controller = go.GetComponent<ADeckCardDetailItemController>();
            // The state argument "me" is this window. Registration waits until the item's
            // Initialize coroutine completes.
            Observable.FromCoroutine(() => controller.Initialize(PossessionInfo, null)).SubscribeWithState(this, (_, me) => {
                if (controller.IsFirstRegister == true) {
                    // 初回の登録
                    me.RegisterEventCardInfoMode(controller);
                    me.RegisterEventCreateMode(controller);
                    this.ItemControllers.Add(controller);
                    controller.IsFirstRegister = false;

                }
            }).AddTo(this);
            return PossessionInfo;
        }

        /// <summary>
        /// Called for each recycled full-screen item. Close resets the item on every reuse, and
        /// tapping its image switches back to the detail view by way of ChangeScreen(false).
        /// </summary>
        public virtual PosessionCardInfo SetupCardFullScreenObject(int itemCounter, GameObject obj) {
            Debug.Log("SetupCardFullScreenObject Reload no:" + itemCounter);
            int itemListNo = this.GetListNo(itemCounter, this.ItemBaseListNo, this.CardIds.Count);
            var PossessionInfo = UserPossessionCardDataManager.Instance.GetInfo(this.CardIds[itemListNo]);
            var controller = obj.GetComponent<CardDetailFullScreenObjectController>();
            controller.Close();
            if (controller.IsFirstRegister == true) {
                // 初回の登録
                controller.m_BtnCardImage.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                    me.ChangeScreen(false);
                }).AddTo(this);
                controller.IsFirstRegister = false;
            }
            return PossessionInfo;
        }

        public virtual void InitializeAttachObject(GameObject obj) {
            var controller = obj.GetComponent<CardDetailFullScreenObjectController>();
            controller.InitializeAttachObject();
        }

        public void SetActionChangeIsFavorite(Action callback) {
            EventChangeIsFavorite = callback;
        }

        public void SetActionIsChangeCardImage(Action callback) {
            EventIsChangeCardImage = callback;
        }

        public void SetActionChangeGoldEnabled(Action<int> callback) {
            EventChangeGoldEnabled = callback;
        }

        #region Private Method
        /// <summary>
        /// カードをセットアップ
        /// </summary>
        protected virtual IEnumerator Setup() {
            // The base index must be computed before either scroll's Setup, because their item
            // callbacks map counters through ItemBaseListNo. The final yield delays completion by
            // one frame.
            this.ItemBaseListNo = this.GetBaseListNo(this.CardIds, this.SelectCardIdArt);
            // カードの詳細情報
            InfiniteScroll scroll = this.m_InfiniteScrolls[0].GetComponentInChildren<InfiniteScroll>();
            scroll.Setup(true);
            // カードの画像を拡大した状態
            InfiniteScrollFullScreen scrollFull = this.m_InfiniteScrolls[1].GetComponentInChildren<InfiniteScrollFullScreen>();
            scrollFull.Setup(true);
            yield return null;
        }

        /// <summary>
        /// カード詳細画面を閉じる
        /// </summary>
        protected virtual void BackSceneProcess() {
            // Back first leaves create mode. The window is finalized only when Back is pressed
            // from info mode.
            if (this.IsCardCreateMode == true) {
                this.ChangeInfoMode(false);
            } else {
                this.FinalizeProcess();
            }
        }

        // 開始カードのリストNoを取得する
        protected int GetBaseListNo(ReadOnlyCollection<int> cardIds, int selectCardIdArt) {
            for (int loop = 0; loop < this.CardIds.Count; loop++) {
                if (this.CardIds[loop] == this.SelectCardIdArt) {
                    return loop;
                }
            }
            return 0;
        }

        /// <summary>
        /// PR-rarity cards count as invalid for creation.
        /// </summary>
        protected virtual bool IsInvalidCardCreate(PosessionCardInfo info) {
            return (info.UserCard.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.PR);
        }

        /// <summary>
        /// After a favorite change or a successful create, a dummy user-card entry is turned into a
        /// regular one so that later lookups see a real owned card.
        /// </summary>
        protected virtual void CheckAndUpdateDummyCardToRegularUserCard(PosessionCardInfo info) {
            // 強化した場合にダミーカードを更新する
            if (info.IsDummyUserCard()) {
                Debug.Log("UpdateDummyCardToRegularUserCard");
                info.UpdateDummyCardToRegularUserCard(true);
            }
        }

        /// <summary>
        /// Wires the info-mode controls of one item: the switch to create mode, favorite, enlarge
        /// image, text-mode toggle and gold frame. The callbacks use the item captured here, so
        /// each one acts on the card that item shows at the time of the click.
        /// </summary>
        protected virtual void RegisterEventCardInfoMode(ADeckCardDetailItemController controller) {
            controller.m_BtnToCardCreate.OnClickAsObservable().SubscribeWithState(this, (_, me) => {
                me.ChangeInfoMode(true);
            }).AddTo(this);
            controller.EventChangeIsFavorite += () => {
                this.CheckAndUpdateDummyCardToRegularUserCard(controller.PossessionCardInfo);
                if (this.EventChangeIsFavorite != null) {
                    this.EventChangeIsFavorite();
                }
            };
            // Skip(1) drops the value the toggle emits on subscription, so wiring an item neither
            // writes a favorite nor plays a sound.
            controller.m_BtnFavorite.OnValueChangedAsObservable().Skip(1).SubscribeWithState(this, (isOn, me) => {
                controller.SetFavorite(isOn);
                // Passed on to every item showing the same art id, because one card can appear in
                // several recycled items.
                me.ChangeFavorite(isOn, controller.PossessionCardInfo.CardID.ValForArt);
                if (isOn == true) {
                    SEManager<DeckEditSEManager.CueId>.Instance.Play(DeckEditSEManager.CueId.kBtnGPBuy);
                } else {
                    SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kCancele);
                }
            }).AddTo(this);
            controller.m_BtnCardImage.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                me.ChangeScreen(true);
            }).AddTo(this);
            controller.m_BtnChangeText.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                me.ChangeTextMode(!me.IsFlavorTextMode);
            }).AddTo(this);
            controller.m_BtnChangeGold.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                me.SetGoldEnabled(controller);
            }).AddTo(this);
        }

        /// <summary>
        /// Wires the create-mode controls of one item. The arrows step the create/dust count, the
        /// ObserveEveryValueChanged streams poll the item's validity flags each frame to set
        /// interactable, and the pointer-down handlers explain why a disabled arrow cannot be used.
        /// </summary>
        protected virtual void RegisterEventCreateMode(ADeckCardDetailItemController controller) {
            controller.m_BtnCreateArrowUp.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                controller.ChangeCreateNum(true);
            }).AddTo(this);
            controller.m_BtnCreateArrowUp.ObserveEveryValueChanged(_ => controller.IsValidArrowUp).SubscribeWithState(this, (isValid, me) => {
                controller.m_BtnCreateArrowUp.interactable = isValid;
            }).AddTo(this);
            controller.m_BtnCreateArrowUp.OnPointerDownAsObservable().SubscribeWithState(this, (_, me) => {
                // Pointer-down still fires on a non-interactable button, which is the only moment
                // the error dialog can be shown.
                if (controller.m_BtnCreateArrowUp.interactable == false) {
                    this.SetupErrorDialog(controller.CheckIsValidArrowUp());
                }
            });
            controller.m_BtnCreateArrowDown.OnClickAsObservable().SubscribeWithState(this, (x, me) => {
                controller.ChangeCreateNum(false);
            }).AddTo(this);
            controller.m_BtnCreateArrowDown.ObserveEveryValueChanged(_ => controller.IsValidArrowDown).SubscribeWithState(this, (isValid, me) => {
                controller.m_BtnCreateArrowDown.interactable = isValid;
            }).AddTo(this);
            controller.m_BtnCreateArrowDown.OnPointerDownAsObservable().SubscribeWithState(this, (_, me) => {
                if (controller.m_BtnCreateArrowDown.interactable == false) {
                    this.SetupErrorDialog(controller.CheckIsValidArrowDown());
                }
            }).AddTo(this);
            controller.m_BtnEditDecide.OnClickAsObservable().SubscribeWithState(this, (_, me) => {
                me.OnClickCreate(controller);
            }).AddTo(this);
            // Decide is enabled only while the pending change count is non-zero, whether positive
            // (create) or negative (dust).
            controller.m_BtnEditDecide.ObserveEveryValueChanged(_ => controller.CreateInfo.ChangeCount).SubscribeWithState(this, (changeNum, me) => {
                controller.m_BtnEditDecide.interactable = (changeNum == 0) ? false : true;
            }).AddTo(this);
        }

        /// <summary>
        /// INVALIDE_PROCESS_NO_DIALOG means the action is refused silently. Any other id shows an
        /// OK dialog, and the optional callback runs after the user dismisses it.
        /// </summary>
        protected virtual void SetupErrorDialog(DeckEditDefine.ERROR_ID errorId, Action callback = null) {
            if (errorId == DeckEditDefine.ERROR_ID.INVALIDE_PROCESS_NO_DIALOG) {
                return;
            }
            var errorMessage = DeckEditHelper.GetErrorMessage(errorId);
            DeckEditHelper.SetupDialogOk(errorMessage.Title, errorMessage.Message, () => {
                if(callback != null) {
                    callback();
                }
            });
        }

        /// <summary>
        /// Rebuilds every attached object in the full-screen scroll so its image matches the new
        /// gold state of the card.
        /// </summary>
        protected virtual void SyncGoldEnabledToFullScreenObj() {
            InfiniteScrollFullScreen scrollFull = this.m_InfiniteScrolls[1].GetComponentInChildren<InfiniteScrollFullScreen>();
            scrollFull.InitializeAttachObjectAll();
        }

        /// <summary>
        /// スクロール位置調整平
        /// スクロール位置に応じてもう片方のスクロール位置を調整する
        /// (this.ScrollAdjustsで事前に登録したイベントはここに集約させる)
        /// </summary>
        /// <param name="scrollNo"></param>
        /// <param name="anchoredPosition"></param>
        protected virtual void EventScrollAdjust(int scrollNo, float anchoredPosition) {
            // Called when a drag ends on scroll scrollNo, and moves the other scroll to the same
            // page. For example, with a page size of 100 and anchoredPosition -200, (-200 - 100) /
            // 100 = -3, which rounds to -3 and is negated to moveNum 3. The target's
            // CalcMoveAmount(3) with a page size of 80 gives 80 - 240 = -160.
            int adjustTarget;
            if (scrollNo == 0) {
                adjustTarget = 1;
            } else {
                adjustTarget = 0;
            }
            float moveAmount = this.ScrollAdjusts[scrollNo].MoveAmount;
            // 対でインスタンスが生成されていない場合は調整を行わない
            if (this.m_InfiniteScrolls.Count <= adjustTarget) {
                return;
            }

            int moveNum = Mathf.RoundToInt((anchoredPosition - moveAmount) / moveAmount) * -1;
            this.m_InfiniteScrolls[adjustTarget].Move(this.ScrollAdjusts[adjustTarget].CalcMoveAmount(moveNum));
        }
        #region Event
        /// <summary>
        /// Matches items by UserCard.CardIdArt, so every visible copy of that card shows the new
        /// favorite state.
        /// </summary>
        protected virtual void ChangeFavorite(bool isFavorite, uint valForArt) {
            this.ItemControllers.ForEach((ADeckCardDetailItemController controller) => {
                if (controller.PossessionCardInfo.UserCard.CardIdArt == valForArt) {
                    controller.ChangeFavorite(isFavorite);
                }
            });
        }

        /// <summary>
        /// Stores the mode and pushes it to every registered item. BackSceneProcess reads the flag
        /// to decide whether Back leaves create mode or closes the window.
        /// </summary>
        protected virtual void ChangeInfoMode(bool isCreate) {
            this.IsCardCreateMode = isCreate;
            this.ItemControllers.ForEach((ADeckCardDetailItemController controller) => {
                controller.ChangeInfoMode(this.IsCardCreateMode);
            });
        }

        /// <summary>
        /// Called with the negated current flag, so each press toggles between the two text modes
        /// on all items at once.
        /// </summary>
        protected virtual void ChangeTextMode(bool isFlavor) {
            this.IsFlavorTextMode = isFlavor;
            this.ItemControllers.ForEach((ADeckCardDetailItemController controller) => {
                controller.ChangeTextMode(this.IsFlavorTextMode);
            });
        }

        /// <summary>
        /// Scale one shows the full-screen object and scale zero hides it.
        /// </summary>
        protected virtual void ChangeScreen(bool isFullScreen) {
            this.m_FullScreenObj.transform.localScale = isFullScreen ? Vector2.one : Vector2.zero;
        }

        /// <summary>
        /// Picks one of three paths. If gold is not enabled and the card has no gold yet, a confirm
        /// dialog asks before a ticket is spent. If gold is not enabled but the card already has
        /// gold, gold is enabled directly. If gold is enabled, it is turned off (isChangeGold
        /// false) with no dialog.
        /// </summary>
        protected virtual void SetGoldEnabled(ADeckCardDetailItemController itemController) {
            this.CurrentItemController = itemController;
            bool isUsedGoldTicket = DeckEditHelper.IsGold(this.CurrentItemController.PossessionCardInfo.UserCard.CardIdArt);
            bool isGoldEnabled = DeckEditHelper.IsGoldEnabled(this.CurrentItemController.PossessionCardInfo.UserCard.CardIdArt);
            bool isChangeGold = (isGoldEnabled == false);
            if(isChangeGold == true) {
                // ゴールドチケットを使うかどうかを確認する
                if (isUsedGoldTicket == false) {
                    DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_CARD_TO_GOLD, this.GetConfirmToGoldMessage(this.CurrentItemController.PossessionCardInfo.UserCard.CardIdArt), (isYes) => {
                        if(isYes == true) {
                            this.SetGoldProcess(this.CurrentItemController, isChangeGold, isUsedGoldTicket);
                        }
                    });
                } else {
                    this.SetGoldProcess(this.CurrentItemController, isChangeGold, isUsedGoldTicket);
                }
            }else {
                this.SetGoldProcess(this.CurrentItemController, isChangeGold, isUsedGoldTicket);
            }
        }

        /// <summary>
        /// Opens the loading window, then either toggles an already-owned gold frame through
        /// SetGoldEnabled or spends a ticket through UseGold. Both paths end in AfterGoldProcess,
        /// which closes the loading window.
        /// </summary>
        protected virtual void SetGoldProcess(ADeckCardDetailItemController itemController, bool isChangeGold, bool isUsedGoldTicket) {
            Debug.Log("SetGoldProcess");
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            if (isUsedGoldTicket == true) {
                // 金カードにしてる場合
                UserPossessionCardDataManager.Instance.SetGoldEnabled(itemController.PossessionCardInfo.UserCard.CardIdArt, isChangeGold, (Exception) => {
                    this.AfterGoldProcess(itemController, isChangeGold, isUsedGoldTicket, Exception);
                });
            } else {
                // ゴールドチケット使う場合
                UserPossessionCardDataManager.Instance.UseGold(itemController.PossessionCardInfo.UserCard.CardIdArt, (Exception) => {
                    this.AfterGoldProcess(itemController, isChangeGold, isUsedGoldTicket, Exception);
                });
            }
        }

        /// <summary>
        /// Closes the loading window before checking the result. On an exception it returns without
        /// touching the display, so the item keeps its previous gold state.
        /// </summary>
        protected virtual void AfterGoldProcess(ADeckCardDetailItemController itemController, bool isChangeGold, bool isUsedGoldTicket, Exception Exception) {
            LoadingWindowManager.Instance.Close();
            if (Exception != null) {
                return;
            }

            // 表示情報の操作
            Debug.Log("SetGoldEnabled Success isGold : " + isChangeGold);
            // The item, the full-screen copies and the outside listeners are updated in that
            // order, and the image event fires after the gold event.
            itemController.ChangeGoldEnabled(isChangeGold);
            this.SyncGoldEnabledToFullScreenObj();
            // お気に入りイベント
            if (this.EventChangeGoldEnabled != null) {
                this.EventChangeGoldEnabled(itemController.PossessionCardInfo.UserCard.CardIdArt);
            }
            // カード画像を更新
            if (this.EventIsChangeCardImage != null) {
                this.EventIsChangeCardImage();
            }

            // SE再生
            if(isChangeGold == true) {
                SEManager<DeckEditSEManager.CueId>.Instance.Play(DeckEditSEManager.CueId.kBtnGPBuy);
            } else {
                SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kCancele);
            }
        }

        /// <summary>
        /// Builds the gold confirm text for the card, using its color, name, ticket name and
        /// remaining ticket count. A count above GOLD_TICKET_LIMIT_MAX is shown as the
        /// GOLD_TICKET_LIMIT_OVER text instead of the number.
        /// </summary>
        protected string GetConfirmToGoldMessage(int cardIdArt) {
            PosessionCardInfo info = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);
            int ticketCount = DeckEditHelper.GetTicketCount(info.UserCard.CardData.Rarity);

            string returnStr = string.Format("<color={3}>《{0}》</color>を\nゴールドフレームに変更しますか？\n<size=40> ({1} 残り <color=orange> {2} </color> 枚) </size>", info.UserCard.CardData.Name, DeckEditHelper.GetTicketName(info.UserCard.CardData.Rarity), ticketCount > DeckEditDefine.GOLD_TICKET_LIMIT_MAX ? DeckEditDefine.GOLD_TICKET_LIMIT_OVER : ticketCount.ToString(), DeckEditHelper.GetStringCardColor(info.UserCard.CardData.Color));
            return returnStr;
        }

        /// <summary>
        /// カードの作成・破棄確認
        /// </summary>
        /// <param name="itemController"></param>
        protected virtual void OnClickCreate(ADeckCardDetailItemController itemController) {
            this.CurrentItemController = itemController;
            Debug.Log("OnClickCreate ChangeCount : " + this.CurrentItemController.CreateInfo.ChangeCount);
            if (this.CurrentItemController.CreateInfo.ChangeCount == 0) {
                // 変更してないのなら、最初のモードに戻る
                DeckEditHelper.SetupDialogOk(DeckEditDefine.TITLE_ERROR, DeckEditDefine.MESSAGE_ERROR_INVALID_CREATE_COUNT, () => {
                    this.CurrentItemController.ClearEditingCardCreate();
                });
            } else if (this.CurrentItemController.CreateInfo.ChangeCount > 0) {
                // 作成する
                DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_CARD_CREATE, DeckEditDefine.MESSAGE_CONFIRM_CARD_CREATE, this.EventDialogEndToCreate);
            } else if (this.CurrentItemController.CreateInfo.ChangeCount < 0) {
                // 破棄する
                DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_CARD_DESASSEMBLY, DeckEditDefine.MESSAGE_CONFIRM_CARD_DESASSEMBLY, this.EventDialogEndToDust);
            }
        }

        /// <summary>
        /// カードの作成ダイアログの入力
        /// </summary>
        /// <param name="isSuccess"></param>
        protected virtual void EventDialogEndToCreate(bool isSuccess) {
            if (isSuccess == true) {
                int changeCount = this.CurrentItemController.CreateInfo.ChangeCount;
                int loopCount = Mathf.Abs(changeCount);
                Debug.Log(string.Format("Create Success id {0} / name {1} / changeCount {2}", this.CurrentItemController.UserCard.CardIdArt, this.CurrentItemController.Card.Name, changeCount));
                LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
                int cardIdArt = this.CurrentItemController.UserCard.CardIdArt;
                int count = Mathf.Abs(changeCount);
                Alralin.Modules.Inventory.Data.CardRP cardRP = UserPossessionCardDataManager.Instance.GetCardRP((int)cardIdArt);
                int usedRp = cardRP != null ? cardRP.CreateRP : 0;
                this.DBG_LogCardCount(cardIdArt, count);
                IUserInventory iUserInventory = Alralin.Modules.Managers.UserDataManager.Instance.Inventory;
                iUserInventory.CreateWithRp(cardIdArt, count, usedRp, (Exception) => {
                    Debug.Log("Create End");
                    LoadingWindowManager.Instance.Close();
                    if (Exception != null) {
                        DeckEditHelper.CommonProcessNetworkError((e) => {
                            this.CurrentItemController.ClearEditingCardCreate();
                        }, Exception);
                        return;
                    }
                    // 成功
                    this.CheckAndUpdateDummyCardToRegularUserCard(this.CurrentItemController.PossessionCardInfo);
                    this.DBG_LogCardCount(this.CurrentItemController.UserCard.CardIdArt, Mathf.Abs(changeCount), "<<<");
                    this.CurrentItemController.ClearEditingCardCreate();
                    this.CurrentItemController.PlayCardCreateDirectionLoop(true, loopCount);
                    // カード画像を更新
                    if (this.EventIsChangeCardImage != null) {
                        this.EventIsChangeCardImage();
                    }

                    this.CheckMission();
                });
            }
        }
        /// <summary>
        /// DBからカードデータが上書きされた後の処理
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The e.</param>
        protected void CreateAfterProcess(object sender, EventArgs e) {

            //一時保存変数から、値を持ってくる
            int changeCount = this.TmpChangeCount;
            int loopCount = Mathf.Abs(changeCount);

            //イベント、初期化
            this.ResetParamUserCardOnChanged(this.CreateAfterProcess);
            this.CheckAndUpdateDummyCardToRegularUserCard(this.CurrentItemController.PossessionCardInfo);
            this.DBG_LogCardCount(this.CurrentItemController.UserCard.CardIdArt, Mathf.Abs(changeCount), "<<<");
            this.CurrentItemController.ClearEditingCardCreate();
            this.CurrentItemController.PlayCardCreateDirectionLoop(true, loopCount);
            // カード画像を更新
            if (this.EventIsChangeCardImage != null) {
                this.EventIsChangeCardImage();
            }
        }


        /// <summary>
        /// カードの破棄ダイアログの入力
        /// </summary>
        /// <param name="isSuccess"></param>
        protected virtual void EventDialogEndToDust(bool isSuccess) {
            if (isSuccess == true) {
                int changeCount = this.CurrentItemController.CreateInfo.ChangeCount;
                Debug.Log(string.Format("Dust Success id {0} / name {1} / changeCount {2}", this.CurrentItemController.UserCard.CardIdArt, this.CurrentItemController.Card.Name, changeCount));
                LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
                int idArt = (int)this.CurrentItemController.PossessionCardInfo.CardID.ValForArt;
                int count = Mathf.Abs(changeCount);
                Alralin.Modules.Inventory.Data.CardRP cardRP = UserPossessionCardDataManager.Instance.GetCardRP(idArt);
                int usedRp = cardRP != null ? cardRP.DustRP : 0;
                this.DBG_LogCardCount(idArt, count);
                IUserInventory iUserInventory = Alralin.Modules.Managers.UserDataManager.Instance.Inventory;
                iUserInventory.Dust(idArt, count, usedRp, (Exception) => {
                    this.DBG_LogCardCount((int)this.CurrentItemController.PossessionCardInfo.CardID.ValForArt, Mathf.Abs(changeCount), "<<<");
                    LoadingWindowManager.Instance.Close();
                    if (Exception != null) {
                        DeckEditHelper.CommonProcessNetworkError((e) => {
                            this.CurrentItemController.ClearEditingCardCreate();
                        }, Exception);
                        return;
                    }
                    // 成功
                    this.CurrentItemController.ClearEditingCardCreate();
                    this.CurrentItemController.PlayCardCreateDirectionLoop(false, Mathf.Abs(changeCount));
                    // カード画像を更新
                    if (this.EventIsChangeCardImage != null) {
                        this.EventIsChangeCardImage();
                    }
                    this.CheckMission();
                });
            }
        }
        /// <summary>
        /// DBからカードデータが上書きされた後の処理
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The e.</param>
        protected void DustAfterProcess(object sender, EventArgs e) {

            //一時保存変数から、値を持ってくる
            int changeCount = this.TmpChangeCount;

            //イベント、初期化
            this.ResetParamUserCardOnChanged(this.DustAfterProcess);
            this.CurrentItemController.ClearEditingCardCreate();
            this.CurrentItemController.PlayCardCreateDirectionLoop(false, Mathf.Abs(changeCount));
            // カード画像を更新
            if (this.EventIsChangeCardImage != null) {
                this.EventIsChangeCardImage();
            }
        }
        /// <summary>
        /// ミッションをチェック
        /// </summary>
        protected virtual void CheckMission() {
            // Raycasts on this window stay blocked while a mission dialog may be open. When one
            // opens, they are unblocked in its close action, and the null checks cover the window
            // being destroyed first. Otherwise they are unblocked at once.
            CanvasGroup m_CanvasGroup = this.GetComponent<CanvasGroup>();
            m_CanvasGroup.blocksRaycasts = false;
            // ミッションをチェック
            if (MissionManager.Instance.IsCompletedMission()) {
                CommonDialogManager.Instance.DialogMission.SetAction(null, () => {
                    if (m_CanvasGroup == null || this.gameObject == null) {
                        return;
                    }
                    m_CanvasGroup.blocksRaycasts = true;
                });
                CommonDialogManager.Instance.DialogMission.OpenMissionWindow();
            } else {
                m_CanvasGroup.blocksRaycasts = true;
            }
        }
        /// <summary>
        /// UserCardのイベントに登録する
        /// </summary>
        protected void SetParamUserCardOnChanged(int changeCount, EventHandler func) {
            this.TmpChangeCount = changeCount;
            this.CurrentItemController.UserCard.OnChanged += func;
        }
        /// <summary>
        /// UserCardのイベントから解除する
        /// </summary>
        protected void ResetParamUserCardOnChanged(EventHandler func) {
            this.TmpChangeCount = 0;
            this.CurrentItemController.UserCard.OnChanged -= func;
        }

        /// <summary>
        /// Logs the requested change next to the count LoadCard reports at that moment. It is
        /// called once before a server request and again with the prefix "&lt;&lt;&lt;" afterwards.
        /// </summary>
        protected void DBG_LogCardCount(int id, int changeNum, string prefix = "") {
            string log = prefix + "===========\n";
            log += string.Format("Id : {0} / changeNum {1} / count {2}\n", id, changeNum, UserPossessionCardDataManager.Instance.LoadCard(id).Count);
            Debug.Log(log);
        }

        protected virtual void OnClickShop() {
            Debug.Log("OnClickShop");
            // The buy-pack dialog is created as a child of this window. EventEndBuyPack destroys
            // it when it reports the end.
            this.BuyPackDialog = this.gameObject.CreateAddChild(this.m_BuyPackDialogPrefab.gameObject, true).SafeGetComponent<CommonBuyPackDialog>();
            this.BuyPackDialog.Initialize(0, this.EventEndBuyPack);
        }

        protected virtual void EventEndBuyPack() {
            Destroy(this.BuyPackDialog.gameObject);
            this.BuyPackDialog = null;
        }

        /// <summary>
        /// Wraps baseNo + no into the range 0 to listCount - 1 by adding or subtracting listCount
        /// repeatedly. For example, with listCount 5, -7 becomes -2 and then 3, and 12 becomes 7
        /// and then 2.
        /// </summary>
        protected virtual int GetListNo(int no, int baseNo, int listCount) {
            int listNo = baseNo + no;
            if (listNo < 0) {
                for (; listNo < 0;) {
                    listNo = listCount + listNo;
                }
            } else if (listNo >= listCount) {
                for (; listNo >= listCount;) {
                    listNo -= listCount;
                }
            }
            return listNo;
        }

        /// <summary>
        /// Called once by Initialize after Setup completes.
        /// </summary>
        protected abstract void RegisterRelation();
        /// <summary>
        /// Called by BackSceneProcess when Back is pressed outside create mode.
        /// </summary>
        public abstract void FinalizeProcess();
        #endregion
        #endregion

        // カード詳細画面用の個別スクロール設定
        public class ScrollAdjust {
            public int ScrollNo { get; set; } // 自分のスクロール番号
            public CardDetailScrollLockController Scroll { get; set; } // スクロールのインスタンス
            public Action<int, float> EventScrollAdjust { get; set; } // 他のスクロール調整用イベント
            public float MoveAmount { get; set; } // 調整する量

            /// <summary>
            /// The handler is added with +=, so each call to Initialize adds another handler.
            /// MoveAmount is the scroll's page size at the time of this call.
            /// </summary>
            public void Initialize(int no, CardDetailScrollLockController scroll, Action<int, float> eventScrollAdjust) {
                this.ScrollNo = no;
                this.Scroll = scroll;
                this.EventScrollAdjust += eventScrollAdjust;
                scroll.EventOnEndDrag += EventOnEndDrag;

                this.MoveAmount = scroll.GetPageSize();
            }

            /// <summary>
            /// Gives the position for moving moveNum pages from the first page. For example, with
            /// MoveAmount 80 and moveNum 2, it returns 80 - 160 = -80.
            /// </summary>
            public float CalcMoveAmount(int moveNum) {
                return this.MoveAmount - (moveNum * this.MoveAmount);
            }

            /// <summary>
            /// Forwards this scroll's number together with the position from the end of the drag.
            /// </summary>
            protected void EventOnEndDrag(float anchoredPosition) {
                this.EventScrollAdjust(this.ScrollNo, anchoredPosition);
            }
        }
    }
}
