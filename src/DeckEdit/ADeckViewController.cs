/*
 * Base for the deck-edit views that list cards: it holds the card list, the item controller and
 * the detail-window prefab, and stores callbacks supplied by the owning screen. Initialize runs
 * the item controller's setup, then the subclass's InitializeCard, then Setup, and each step waits
 * for the one before it. Button handlers such as ClearDeck, CopyDeck and ChangeView do their own
 * work first and then call the matching stored callback, so each SetAction method decides who
 * hears about that action. Touching a card opens a detail window through LoadWindowManager,
 * passing the ids of the cards in the current deck.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using General;
using UniRx;

namespace DeckEdit
{
    /// <summary>
    /// カード一覧、デッキ一覧の管理クラス
    /// </summary>
    public abstract class ADeckViewController : SingletonMonoBehaviour<ADeckViewController>
        , IDeckSceneController, IDeckViewController
    {
        private CanvasGroup m_CanvasGroup;
        /// <summary>
        /// 拡張アイテム表示用コントローラー
        /// </summary>
        [SerializeField] protected DeckViewItemController m_ItemController;
        /// <summary>
        ///  詳細ウィンドウ生成用プレハブ
        /// </summary>
        [SerializeField] protected GameObject m_CardDetailPrefab;
        /// <summary>
        /// カード詳細のスクリプト
        /// </summary>
        protected ADeckCardDetailWindowController m_CardDetail;
        [SerializeField] protected Vector2 m_CardOffset = new Vector2(10, 3);
        [SerializeField] protected RectTransform m_CardPrefab;

        protected DeckEditCommonUIController CommonUIController;

        #region Property

        public CanvasGroup CanvasGroup
        {
            get
            {
                // GetComponentInParent also checks this object itself. The result is kept after
                // the first hit, while a miss leaves the field null, so the search runs again on
                // the next read.
                if (this.m_CanvasGroup == null)
                {
                    this.m_CanvasGroup = this.transform.GetComponentInParent<CanvasGroup>();
                }
                return this.m_CanvasGroup;
            }
        }

        /// <summary>
        /// 現在表示中のViewの持つ、カードリスト
        /// </summary>
        protected List<DeckViewCardController> Cards
        {
            set;
            get;
        }
        /// <summary>
        /// 終了時のコールバック
        /// </summary>
        protected System.Action EventCallbackEnd
        {
            set;
            get;
        }
        /// <summary>
        /// 表示が切り替わった時のコールバック
        /// </summary>
        protected System.Action EventChangeView
        {
            set;
            get;
        }

        /// <summary>
        /// 戻るボタン押下によって起動する一連の流れ
        /// </summary>
        protected System.Action EventBackSceneProcess
        {
            set;
            get;
        }
        /// <summary>
        /// クリア押下時のコールバック
        /// </summary>
        protected System.Action EventClearDeck
        {
            set;
            get;
        }
        /// <summary>
        /// 複製押下時のコールバック
        /// </summary>
        protected System.Action EventCopyDeck
        {
            set;
            get;
        }
        /// <summary>
        /// 貼り付け押下時のコールバック
        /// </summary>
        protected System.Action EventPasteDeck
        {
            set;
            get;
        }
        /// <summary>
        /// 再度生成が必要かどうかを変更するコールバック
        /// </summary>
        protected System.Action<bool> EventChangeIsNeedRebuild
        {
            set;
            get;
        }

        /// <summary>
        /// Set through SetActionChangeGoldEnabled and handed on to the card detail window once it
        /// loads in CallCardDetail.
        /// </summary>
        protected System.Action<int> EventChangeGoldEnabled
        {
            set;
            get;
        }

        #endregion Property

        /// <summary>
        /// Gives Cards an empty list so subclasses can add view entries without a null check;
        /// nothing is added to it here.
        /// </summary>
        protected override void Init()
        {
            // カード一覧
            this.Cards = new List<DeckViewCardController>();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator Initialize(IPlayerDeckInfo deckInfo, System.Action callbackEnd)
        {
            // Stored before anything is awaited, so a later SetActionClose call replaces it.
            this.EventCallbackEnd = callbackEnd;

            // The item controller must finish initializing with the deck info before the card
            // views are built; StartAsCoroutine makes this coroutine wait for it.
            yield return Observable.FromCoroutine(() => this.m_ItemController.Initialize(deckInfo)).StartAsCoroutine();
            // InitializeCard comes from the subclass. Setup runs from the completion callback, so
            // it sees the cards that InitializeCard produced.
            yield return Observable.FromCoroutine(() => this.InitializeCard()).StartAsCoroutine(_ =>
            {
                this.Setup();
            });
        }

        protected abstract IEnumerator InitializeCard();

        /// <summary>
        /// Called once InitializeCard has finished; empty in the base class, so subclasses override
        /// it.
        /// </summary>
        public virtual void Setup()
        {

        }

        #region Function
        /// <summary>
        /// 初期化する前にデータ等の設定
        /// </summary>
        public virtual void FinalizeProcess()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 初期化済みかどうか
        /// </summary>
        /// <returns></returns>
        public virtual bool IsInitialized()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Close・Open前に一度呼ぶ
        /// </summary>
        /// <param name="deckData">Open時にセットされたデータ引数</param>
        /// <param name="isNeedRebuild">現在のView中で画像ローデができているか</param>
        /// <param name="callback">Open完了時のコールバック</param>
        public virtual void PreOpen(UserDeckData deckData, bool isNeedRebuild, System.Action callback)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 開く時の動作
        /// </summary>
        public virtual void Open()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 閉じる時の動作
        /// </summary>
        public virtual void Close()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 表示・非表示を切り替える
        /// </summary>
        /// <param name="isEnabled">true:表示 false:非表示</param>
        public virtual void ChangeEnabledDisplay(bool isEnabled)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ViewChangeボタンを押すとき
        /// </summary>
        public virtual void ChangeView()
        {
            // コールバック
            if (this.EventChangeView != null)
            {
                this.EventChangeView();
            }
        }

        /// <summary>
        /// カードをタッチしたとき
        /// </summary>
        /// <param name="cardIdArt"></param>
        protected void CallCardDetail(int cardIdArt)
        {
            // The window request carries three actions: the first disables this view's canvas
            // through SetCanvasEnabled, the second receives the loaded window controller, and the
            // third only logs. SetCanvasEnabled is empty in this base class, so any canvas change
            // depends on the subclass override.
            WindowInfo info = new WindowInfo(WindowType.CARD_DETAIL, gameObject, m_CardDetailPrefab, () =>
            {
                this.SetCanvasEnabled(false);
            }, (controller) =>
            {
                // The as cast gives null when the window's controller is not an
                // ADeckCardDetailWindowController, and the SetActionChangeGoldEnabled call would
                // then throw, so m_CardDetailPrefab must carry that type.
                m_CardDetail = controller as ADeckCardDetailWindowController;
                this.SetCanvasEnabled(true);
                Debug.Log("CallCardDetail End");
                // Hands the detail window the same callback that was registered on this view.
                m_CardDetail.SetActionChangeGoldEnabled(this.EventChangeGoldEnabled);
            }, () =>
            {
                Debug.Log("CardDetail End");
            }, false, null);

            // Collects the art id of every card in the current deck, in the order
            // GetCurrentDeckCardInfos returns them, keeping duplicates; a deck holding card 1001
            // twice and 1002 once gives [1001, 1001, 1002].
            List<int> cardIdsInDeck = UserDeckDataManager.Instance.GetCurrentDeckCardInfos().Select(x => x.UserCard.CardIdArt).ToList();

            // The window receives a read-only view of that list together with the touched card's
            // id.
            WindowParamInfo paramInfo = new WindowParamInfo(cardIdsInDeck.AsReadOnly(), cardIdArt);

            LoadWindowManager.Instance.Load(info, paramInfo);
        }
        /// <summary>
        /// deckDataの内容に表示を合わせる
        /// </summary>
        /// <param name="deckData"></param>
        public virtual void LoadDeck(UserDeckData deckData)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// クリアボタンを押したとき
        /// </summary>
        public virtual void ClearDeck()
        {
            // The subclass clears first, with isNeedSE true, so the clear callback runs only after
            // the deck has been emptied.
            this._ClearDeck(true);
            if (this.EventClearDeck != null)
            {
                this.EventClearDeck();
            }
        }
        /// <summary>
        /// 複製ボタンを押したとき
        /// </summary>
        public virtual void CopyDeck()
        {
            // Snapshots the current deck into DeckCopyController before notifying listeners, so a
            // listener can already read it through IsEnabledCopy or GetCopyDeckInfo.
            DeckCopyController.Instance.Copy();
            if (this.EventCopyDeck != null)
            {
                this.EventCopyDeck();
            }

            // Shows a confirmation dialog after the copy; its closing action does nothing.
            DeckEditHelper.SetupDialogOk(DeckEditDefine.TITLE_CONFIRM_COPY_DECK, DeckEditDefine.MESSAGE_CONFIRM_COPY_DECK, () => 
            { 
                
            });
        }
        /// <summary>
        /// 貼り付けボタンを押したとき
        /// </summary>
        public virtual void PasteDeck()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 実態があるかどうか
        /// </summary>
        /// <returns></returns>
        public virtual bool IsAlive()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// 終了時のコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionClose(System.Action callback)
        {
            // Replaces, rather than adds to, the end callback given to Initialize. Every SetAction
            // method here likewise keeps only the latest callback.
            this.EventCallbackEnd = callback;
        }

        public virtual void SetActionBackSceneProcess(System.Action callback)
        {
            this.EventBackSceneProcess = callback;
        }
        /// <summary>
        /// クリアボタンのコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionClearDeck(System.Action callback)
        {
            this.EventClearDeck = callback;
        }
        /// <summary>
        /// 複製ボタンのコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionCopyDeck(System.Action callback)
        {
            this.EventCopyDeck = callback;
        }
        /// <summary>
        /// 貼り付けボタンのコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionPasteDeck(System.Action callback)
        {
            this.EventPasteDeck = callback;
        }
        /// <summary>
        /// 表示が切り替わった時のコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionChangeView(System.Action callback)
        {
            this.EventChangeView = callback;
        }
        /// <summary>
        /// 再度生成が必要かどうかを変更するコールバック
        /// </summary>
        /// <param name="callback"></param>
        public virtual void SetActionChangeIsNeedRebuild(System.Action<bool> callback)
        {
            this.EventChangeIsNeedRebuild = callback;
        }
        /// <summary>
        /// Stores the callback that CallCardDetail passes on to the detail window.
        /// </summary>
        public virtual void SetActionChangeGoldEnabled(System.Action<int> callback)
        {
            this.EventChangeGoldEnabled = callback;
        }
        #endregion Function

        /// <summary>
        /// Hook for subclasses to clear their view; ClearDeck calls it with true. Empty here.
        /// </summary>
        protected virtual void _ClearDeck(bool isNeedSE)
        {

        }

        /// <summary>
        /// Hook called by CallCardDetail's window actions. It is empty here, so the base view
        /// leaves its canvas unchanged.
        /// </summary>
        protected virtual void SetCanvasEnabled(bool isEnabled)
        {
            
        }
    }
}
