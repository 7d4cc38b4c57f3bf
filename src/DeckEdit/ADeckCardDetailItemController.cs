/*
 * Drives one owned card's detail panel in the deck editor: it shows name, cost, icons, BP, ability
 * or flavor text and gold ticket state, plus a create/dismantle panel where arrow buttons move a
 * pending ChangeCount against the user's RP. Initialize loads the card through UpdateUserCard,
 * then sets up the image status, effect, info and create panel, in that order, because each later
 * step reads Card and UserCard. UniRx ObserveEveryValueChanged subscriptions poll values every
 * frame and refresh texts, colors and button states. Each subscription is kept in a Disposable
 * property and disposed before it is replaced. The arrow checks combine owned count, min/max
 * counts, RP and deck usage.
 */
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace DeckEdit
{
    public class ADeckCardDetailItemController : MonoBehaviour
    {
        /// <summary>
        /// Holds the create cost, the dismantle gain and the pending ChangeCount for the shown
        /// card. InitializeCreateInfo stores CreatePoint as the negative of CreateRP, so a positive
        /// change count times CreatePoint gives an RP decrease.
        /// </summary>
        public class CardCreateInfo
        {
            public CardCreateInfo(int createPoint, int desassemblypoint)
            {
                Initialize(createPoint, desassemblypoint);
            }

            public int CreatePoint { get; protected set; }

            public int DesassemblyPoint { get; protected set; }

            public int ChangeCount { get; set; }

            /// <summary>
            /// Caches the user object on first read and then reads Rp from it on every call, so the
            /// DisposableRP observer sees later changes to the user's Rp.
            /// </summary>
            public int RP
            {
                get
                {
                    if (m_User == null)
                    {
                        m_User = Alralin.Modules.Managers.UserDataManager.Instance.User;
                    }
                    return m_User.Rp;
                }
            }
            protected IUser m_User { get; set; }


            /// <summary>
            /// ChangeCount is reset here, so assigning new point values always starts with no
            /// pending edit.
            /// </summary>
            public void Initialize(int createPoint, int desassemblypoint)
            {
                CreatePoint = createPoint;
                DesassemblyPoint = desassemblypoint;
                ChangeCount = 0;
            }
        }


        /// <summary>
        /// Indexed by (int)DischargeVer in InitializePackIcon, so that value must fall within these
        /// 13 entries; an entry equal to kInvalidPackID hides the pack icon instead of loading one.
        /// </summary>
        private static readonly int[] s_packIconIDTable =
        {
            0, 2, 0, 3, 33, 33, 33, 33, 33, 33, 33, 33, 33,
        };

        /// <summary>
        /// Table value meaning the card has no pack icon.
        /// </summary>
        private const int kInvalidPackID = 0;

        public System.Action<DeckCardDetailItemController> EventCreate { get; set; }
        /// <summary>
        /// フルスクリーン表示を切り替えるイベント
        /// </summary>
        public System.Action<bool> EventFullScreen { get; set; }
        /// <summary>
        /// Raised by SetFavorite only after the save callback reports no exception.
        /// </summary>
        public System.Action EventChangeIsFavorite { get; set; }

        /// <summary>
        /// Set to true in Awake.
        /// </summary>
        public bool IsFirstRegister { get; set; }

        public PosessionCardInfo PossessionCardInfo { get; set; } //親から与えられた当カードの情報
        
        // カード情報
        public Alralin.Modules.Data.interfaces.ICard Card { get; protected set; }
        /// <summary>
        /// Both are replaced together in UpdateUserCard; Card is always the CardData of the current
        /// UserCard.
        /// </summary>
        public Alralin.Modules.Data.interfaces.IUserCard UserCard { get; protected set; }

        [SerializeField]
        protected DeckEditCardImageStatusController CardImageStatus; //カード状態を表示
        /// <summary>
        /// ChangeInfoMode treats index 0 as the info view and index 1 as the create view, so the
        /// list needs at least two entries.
        /// </summary>
        public List<CardDetailInfoSwitchObject> InfoSwitchObjs;

        ///　カード
        public CardImageAsyncLoad m_ImgCard;
        public CardImageAsyncLoad m_ImgCardEffect;

        public Text m_TxtCardCount;
        public Button m_BtnCardImage;

        ///　ステータス系
        public Toggle m_BtnFavorite;

        public Image m_ImgCost;
        public Text m_TxtCost;

        public Text m_TxtCardName;
        public Text m_TxtCardNumber;

        public Image m_ImgCategory;
        public Image m_ImgRace;
        public Image m_ImgRarity;

        public Image m_ImgVersion;
        public Image m_ImgVersionNo;
		
		public Text m_TxtDOB;

        /// BP表示
        public GameObject m_BPObj;
        /// <summary>
        /// One Text per BattlePoint entry; InitializeCardInfo indexes this list up to
        /// Card.BattlePoint.Count - 1.
        /// </summary>
        public List<Text> m_TxtBPs;

        //  テキスト領域
        public RectTransform m_AbilityObj;
        public Text m_TxtAbility;
        /// <summary>
        /// InitializeText reapplies this through ChangeTextMode, so the chosen tab survives a
        /// re-initialization.
        /// </summary>
        public bool IsFlavorTextMode { get; set; }

        // トグル
        public Button m_BtnChangeText;
        public Button m_BtnChangeGold;
        public GameObject m_GoldTextBaseObj;

        ///　作成解体系
        public bool IsCardCreateMode { get; set; }

        /// <summary>
        /// Created in Awake and re-initialized in place by InitializeCreateInfo, so observers that
        /// read CreateInfo keep seeing the same object.
        /// </summary>
        public CardCreateInfo CreateInfo { get; protected set; }

        //作成ボタン
        public Button m_BtnToCardCreate;

        //矢印ボタン
        public Button m_BtnCreateArrowUp;
        public Button m_BtnCreateArrowDown;
        /// <summary>
        /// Cached results of the arrow checks, refreshed by InitializeCreateInfo,
        /// ClearEditingCardCreate and ChangeCreateNum.
        /// </summary>
        public bool IsValidArrowUp { get; protected set; }
        public bool IsValidArrowDown { get; protected set; }

        //ゴールドチケット
        public Text m_TxtCountOfGoldTicket;

        public Text m_TxtCardCreatePoint;
        [SerializeField]
        protected Text m_CardTotalBefore;
        [SerializeField]
        private Text m_CardTotalAfter; //作成後 カード枚数
        public Text m_TxtCardDesassemblyPoint;

        [SerializeField]
        private GameObject m_goDiscountIconCreate;
        [SerializeField]
        private GameObject m_goDiscountIconDisassembly;

        //RP
        public Text m_TxtChangeNum;
        public Text m_TxtRP;
        [SerializeField]
        private Image m_ImgRPText;
        public GameObject m_CardPackIconRoot;
        /// <summary>
        /// The currently instantiated pack icon; it is destroyed before a new one is added, so at
        /// most one stays under m_CardPackIconRoot.
        /// </summary>
        protected GameObject CardPackIconObj { get; set; }
        public Button m_BtnEditDecide;
        // エフェクト系
        public Animator m_EffectCreate;
        [SerializeField]
        protected List<AttachObjInfo> m_PrefabAttachGoldObj;
        protected Animator m_EffectGoldObj;

        // 所持カード表示関係
        protected DeckEditDefine.CARD_DISPLAY_STATUS DisplayStatus;


        // 枚数変更関係，RPGauge
        protected IDisposable DisposableCount { get; set; }
        /// <summary>
        /// Each of these holds one live subscription. Its initializer disposes the old one first,
        /// so calling an initializer again does not stack duplicate observers.
        /// </summary>
        protected IDisposable DisposableChangeNum { get; set; }
        protected IDisposable DisposableRP { get; set; }
        protected IDisposable DisposableCountOfGoldTicket { get; set; }
        protected IDisposable DisposableIsGold { get; set; }
        protected IDisposable DisposableDirectionGold { get; set; }
        protected IDisposable DisposablePackIcon { get; set; }

        /// <summary>
        /// CreateInfo is built here, before Initialize runs, because InitializeCreateInfo and the
        /// arrow checks read it.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(true);
            IsFirstRegister = true;
            CreateInfo = new CardCreateInfo(0, 0);
        }
		
		/// <summary>
		/// Order matters: UpdateUserCard must run first because the later steps read Card and
		/// UserCard. InitializeCreateInfo runs last and ends by loading the pack icon. The callback
		/// is passed on to the card image load and runs when that load finishes, not when this
		/// coroutine ends.
		/// </summary>
		public virtual IEnumerator Initialize(PosessionCardInfo info, Action callback = null)
        {
            PossessionCardInfo = info; //親で取得した，所有カード情報を取得
            // Only a dummy user card re-reads its data on OnChanged; the new art id is passed to
            // UpdateUserCard, which reloads UserCard and Card and re-subscribes the count
            // observer.
            if (PossessionCardInfo.IsDummyUserCard())
            {
                PossessionCardInfo.OnChanged += (cardIdArt) =>
                {
                    UpdateUserCard(cardIdArt);
                };
            }

            // カード情報を最新化
            UpdateUserCard(info.UserCard.CardIdArt);

            Debug.Log(string.Format("Id {0} / Name{1} / Num{2}", Card.CardId, Card.Name, UserCard.Count));

            InitializeCardImageStatus(callback);

            InitializemCardEffect(info.UserCard.CardIdArt);

            InitializeCardInfo();

            InitializeCreateInfo();

            yield return null;
        }

        protected virtual void InitializemCardEffect(int cardIdArt)
        {
            m_ImgCardEffect.Initialize(cardIdArt);
        }

        /// <summary>
        /// Reloads the card from UserPossessionCardDataManager and replaces the count subscription.
        /// The observer fires once with the current count and then on each change. Each time it
        /// refreshes the count texts, the gold button and the display status.
        /// </summary>
        protected virtual void UpdateUserCard(int cardIdArt)
        {
            Debug.Log("UpdateUserCard cardId : " + cardIdArt);

            UserCard = UserPossessionCardDataManager.Instance.LoadCard(cardIdArt);
            Card = UserCard.CardData;

            if(DisposableCount != null)
            {
                DisposableCount.Dispose();
            }
            DisposableCount = this.ObserveEveryValueChanged(_ => UserCard.Count)
                .Subscribe(count =>
                {
                    // For example a count of 3 shows "×3" on the card and "3" as the total before
                    // the edit.
                    m_TxtCardCount.text = string.Format("×{0}", count);
                    m_CardTotalBefore.text = count.ToString();
                    UpdateButtonStateGold();
                    EventChangeCardCount(UserCard);
                })
                .AddTo(this);
        }

        /// <summary>
        /// カード情報の初期化
        /// </summary>
        protected virtual void InitializeCardInfo()
        {
            // テキスト初期設定
            InitializeText();

            // アイコン初期設定
            InitializeUIIcon();

            // お気に入り
            m_BtnFavorite.Set(UserCard.IsFavourite, true);

            // BP初期化
            if (IsMonster(Card.Category))
            {
                // BP lines appear only for Monster and EvoMonster categories.
                m_BPObj.SetActive(true);
                for (int i = 0; i < Card.BattlePoint.Count; i++)
                {
                    m_TxtBPs[i].text = "BP " + Card.BattlePoint[i];
                }
            }
            else
            {
                m_BPObj.SetActive(false);
            }

            InitializeGoldTicket();
        }

        /// <summary>
        /// カード情報のText初期化
        /// </summary>
        protected virtual void InitializeText()
        {
            m_TxtCost.text = Card.Cost.ToString();
            m_TxtCardName.text = Card.Name;
            m_TxtCardNumber.text = DeckEditHelper.GetStringCardNumber(Card);

            // Shows the same GetCardOp value that InitializeUIIcon uses to choose the discount
            // icons.
            m_TxtDOB.text = DeckEditHelper.GetCardOp(Card.CardId).ToString();

            // Refreshes the ability text for the current card in the current tab.
            ChangeTextMode(IsFlavorTextMode);
        }

        /// <summary>
        /// カード情報のUnityEngine.UI.Image初期化
        /// </summary>
        protected virtual void InitializeUIIcon()
        {
            // Sprite names are built from enum integers, for example a Color value of 2 gives
            // "cp_02" and a Rarity value of 3 gives "r_3".
            DeckEditHelper.LoadSpriteAsObservable(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_02, "cp_0" + ((int)Card.Color))
                .Subscribe(sprite =>
                {
                    m_ImgCost.sprite = sprite;
                })
                .AddTo(this);

            DeckEditHelper.LoadSpriteAsObservable(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_04, "category_" + ((int)Card.Category))
                .Subscribe(sprite =>
                {
                    m_ImgCategory.sprite = sprite;
                });

            // Non-monster cards have no race, so they use the "base" sprite.
            DeckEditHelper.LoadSpriteAsObservable(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_04, (IsMonster(Card.Category)) ? "family_" + ((int)Card.Race) : "base")
                .Subscribe(sprite =>
                {
                    m_ImgRace.sprite = sprite;
                });

            DeckEditHelper.LoadSpriteAsObservable(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_04, "r_" + ((int)Card.Rarity))
                .Subscribe(sprite =>
                {
                    m_ImgRarity.sprite = sprite;
                });

            InitializeUIVersion(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_05);

            // The create discount icon shows when GetCardOp returns 4, and the dismantle icon when
            // it returns 0, in both cases never for PR rarity; both icon fields are optional and
            // skipped when null.
            var cardOp = DeckEditHelper.GetCardOp(Card.CardId);
            if (m_goDiscountIconCreate != null)
            {
                m_goDiscountIconCreate.SetActive(cardOp == 4 && Card.Rarity != CardRarity.PR);
            }
            if (m_goDiscountIconDisassembly != null)
            {
                m_goDiscountIconDisassembly.SetActive(cardOp == 0 && Card.Rarity != CardRarity.PR);
            }
        }

        /// <summary>
        /// Basic and PR cards show "v_&lt;ver&gt;" and hide the number image. Other versions show
        /// "Pack" plus a number sprite "v_num_&lt;ver - 2&gt;", for example DischargeVer 5 gives 5
        /// - 3 + 1 = 3, so "v_num_3".
        /// </summary>
        protected virtual void InitializeUIVersion(string path)
        {
            DeckEditHelper.LoadSpriteAsObservable(path, (IsVersionBasicOrPR(Card)) ? "v_" + ((int)Card.DischargeVer) : "Pack")
                .Subscribe(sprite =>
                {
                    m_ImgVersion.sprite = sprite;
                });
            m_ImgVersion.gameObject.SetActive(true);

            if (!IsVersionBasicOrPR(Card))
            {
                DeckEditHelper.LoadSpriteAsObservable(path, "v_num_" + ((int)Card.DischargeVer - 3 + 1))
                    .Subscribe(sprite =>
                    {
                        m_ImgVersionNo.sprite = sprite;
                    });
            }
            m_ImgVersionNo.gameObject.SetActive(!IsVersionBasicOrPR(Card));
        }

        protected virtual bool IsVersionBasicOrPR(ICard card)
        {
            return card.DischargeVer == CardDischargeVersion.Basic || card.DischargeVer == CardDischargeVersion.PR;
        }

        /// <summary>
        /// ゴールドチケット関係
        /// </summary>
        protected virtual void InitializeGoldTicket()
        {
            // Two observers: the ticket count for the card's rarity drives the ticket text and the
            // gold button's interactable state, and the gold-enabled flag drives the gold button's
            // sprite.
            if (DisposableCountOfGoldTicket != null)
            {
                DisposableCountOfGoldTicket.Dispose();
            }
            DisposableCountOfGoldTicket =
                this.ObserveEveryValueChanged(_ => DeckEditHelper.GetTicketCount(PossessionCardInfo.UserCard.CardData.Rarity))
                .Subscribe(count =>
                {
                    // Counts above GOLD_TICKET_LIMIT_MAX show the GOLD_TICKET_LIMIT_OVER string
                    // instead of the number.
                    m_TxtCountOfGoldTicket.text = (count > DeckEditDefine.GOLD_TICKET_LIMIT_MAX) ? DeckEditDefine.GOLD_TICKET_LIMIT_OVER : count.ToString();
                    UpdateButtonStateGold();
                })
                .AddTo(this);

            if (DisposableIsGold != null)
            {
                DisposableIsGold.Dispose();
            }
            DisposableIsGold =
                this.ObserveEveryValueChanged(_ => DeckEditHelper.IsGoldEnabled(PossessionCardInfo.UserCard.CardIdArt))
                .Subscribe(isGoldEnabled =>
                {
                    // The text base is hidden once the card is gold. The swap button is first
                    // reset to NORMAL and is shown PRESSED only when gold is both enabled and
                    // applied.
                    var isGold = DeckEditHelper.IsGold(PossessionCardInfo.UserCard.CardIdArt);
                    m_GoldTextBaseObj.SetActive(!isGold);
                    var swap = m_BtnChangeGold.GetComponent<SwapTextureButton>();
                    if (swap != null)
                    {
                        swap.Initialize( SwapTextureButton.ButtonSpriteState.NORMAL );
                        swap.ChangeSpriteState( (isGoldEnabled && isGold) ? SwapTextureButton.ButtonSpriteState.PRESSED : SwapTextureButton.ButtonSpriteState.NORMAL );
                    }
                })
                .AddTo(this);
        }

        /// <summary>
        /// Called from both the count observer and the ticket observer, so either change refreshes
        /// the button.
        /// </summary>
        protected virtual void UpdateButtonStateGold()
        {
            var ticketCount = DeckEditHelper.GetTicketCount(PossessionCardInfo.UserCard.CardData.Rarity);
            m_BtnChangeGold.interactable = IsGoldButtonInteractable(PossessionCardInfo.UserCard, ticketCount);
        }

        protected virtual bool IsGoldButtonInteractable(IUserCard userCard, int ticketCount)
        {
            // At least one copy must be owned, and the card must already be gold or have a ticket;
            // for example Count 2, not gold, 0 tickets gives false, and Count 0 gives false
            // regardless.
            bool canGold = (userCard.Count > 0 && ( DeckEditHelper.IsGold(userCard.CardIdArt) || ticketCount > 0));
            return canGold;
        }

        /// <summary>
        /// カードの状態を設定
        /// ImageCardの情報に依存
        /// </summary>
        protected virtual void InitializeCardImageStatus(Action callback)
        {
            // CardImageStatus is set up only after the card image has loaded. It receives lambdas
            // rather than values, so it reads the card's current state whenever it asks. The
            // normal and foil flags are opposite, chosen by IsFoil, and either is disabled when no
            // copies are owned.
            m_ImgCard.Initialize( PossessionCardInfo.UserCard.CardIdArt, () =>
            {
                CardImageStatus.Initialize(PossessionCardInfo.UserCard,        //useCard
                       () => PossessionCardInfo.UserCard.CardIdArt,            //GetPrevCardArt
                       () => PossessionCardInfo.UserCard.CardIdArt,            //GetCurrentCardArt
                       () => !PossessionCardInfo.UserCard.IsFoil,              // CanChooseNormalArt
                       () => PossessionCardInfo.UserCard.IsFoil,               // CanChooseFoilArt
                       () => (!UserCard.IsFoil) && (!(UserCard.Count > 0)),    // IsChooseNormalDisable
                       () => (UserCard.IsFoil) && (!(UserCard.Count > 0)),     //IsChooseFoilDisable
                       true, false, false     // CanAdaptToast //CanChangeArt //CanFavorit
                );
                if (callback != null)
                {
                    callback();
                }
            });

        }

        /// <summary>
        /// フルスクリーン表示を切り替える
        /// </summary>
        /// <param name="isFullScreen">フルスクリーン表示にするか</param>
        public void FullScreen(bool isFullScreen, bool isEventInvoke = true)
        {
            // Only raises EventFullScreen; setting isEventInvoke to false makes the call do
            // nothing.
            if (EventFullScreen != null && isEventInvoke) EventFullScreen(isFullScreen);
        }

        /// <summary>
        /// 編集データをクリア?
        /// </summary>
        public void ClearEditingCardCreate()
        {
            Debug.Log("item ClearEditingCardCreate");
            
            // Dropping the pending edit means both arrows are re-evaluated from a change of 0.
            CreateInfo.ChangeCount = 0;

            IsValidArrowUp = (CheckIsValidArrowUp(0) == DeckEditDefine.ERROR_ID.NONE);
            IsValidArrowDown = (CheckIsValidArrowDown(0) == DeckEditDefine.ERROR_ID.NONE);

            Debug.Log(string.Format("item ClearEditingCardCreate IsValidArrowUp {0} / IsValidArrowDown {1}", IsValidArrowUp, IsValidArrowDown));
        }

        /// <summary>
        /// タブ切り替え
        /// </summary>
        public void ChangeTextMode(bool isFlavor)
        {
            IsFlavorTextMode = isFlavor;
            // Picks flavor or rules text for the current card; a null or empty value shows as an
            // empty string.
            m_TxtAbility.text = (isFlavor) ? (String.IsNullOrEmpty(Card.TextFlavor)) ? string.Empty : Card.TextFlavor : (String.IsNullOrEmpty(Card.Text)) ? string.Empty : Card.Text ;
        }

        /// <summary>
        /// モード切り替え
        /// </summary>
        public void ChangeInfoMode(bool isCreate)
        {
            // Opens the wanted view and closes the other, both with a 0.1f argument.
            InfoSwitchObjs[ (isCreate) ? 1 : 0].Open(0.1f);
            InfoSwitchObjs[ (isCreate) ? 0 : 1].Close(0.1f);
            IsCardCreateMode = isCreate;
        }

        public void SetFavorite(bool isOn)
        {
            // On a save error it returns without raising EventChangeIsFavorite, and the toggle is
            // left as it is.
            UserPossessionCardDataManager.Instance.SaveFavorite(UserCard.CardIdArt, isOn, (Exception) =>
            {
                if (Exception != null)
                {
                    return;
                }

                // お気に入り更新イベント
                if (EventChangeIsFavorite != null) EventChangeIsFavorite();
            });
        }

        public void ChangeFavorite(bool isFavorite)
        {
            // Updates only the toggle; unlike SetFavorite it does not save.
            m_BtnFavorite.Set(isFavorite, true);
        }

        /// <summary>
        /// ゴールド変更
        /// </summary>
        /// <param name="isGoldEnabled"></param>
        public void ChangeGoldEnabled(bool isGoldEnabled)
        {
            // Turning gold on blocks clicks on the gold button first, so it cannot be pressed
            // again until the effect ends. Turning gold off refreshes the status at once and
            // leaves raycasts unchanged.
            if( isGoldEnabled )
            {
                ChangeRaycastEnabledGoldButton(false);
                // Chooses the prefab whose m_Type matches the card category; when no entry
                // matches, the status is refreshed and the button re-enabled right away.
                var attachInfo = m_PrefabAttachGoldObj.Where(info => info.m_Type == GetAttachType(PossessionCardInfo.UserCard.CardData)).FirstOrDefault();
                if (attachInfo != null)
                {
                    PlayDirectionGold(attachInfo);
                }
                else
                {
                    CardImageStatus.UpdateStatus(true);
                    ChangeRaycastEnabledGoldButton(true);
                }
            }
            else
            { 
                CardImageStatus.UpdateStatus(true);
            }
        }

        public void PlayDirectionGold(AttachObjInfo info)
        {
            // Instantiates the effect under the card image and polls the animator each frame. When
            // the animation ends, it destroys the instance, refreshes the status and re-enables
            // the gold button.
            var go = m_ImgCard.gameObject.CreateAddChild(info.m_Prefab);
            var animator = go.GetComponent<Animator>();
            animator.enabled = true;

            if (DisposableDirectionGold != null)
            {
                DisposableDirectionGold.Dispose();
            }
            DisposableDirectionGold =
                this.ObserveEveryValueChanged(_ => animator.IsAnimationEnd())
                .Where(isAnimationEnd => isAnimationEnd == true)
                .Subscribe(isAnimationEnd =>
                {
                    Destroy(go);
                    CardImageStatus.UpdateStatus(true);
                    ChangeRaycastEnabledGoldButton(true);
                })
                .AddTo(this);
        }

        public void PlayCardCreateDirectionLoop(bool isCreate, int loopNum=1)
        {
            // Plays the create or dismantle effect loopNum times, once every 6 frames; for example
            // loopNum 3 fires three times and then completes.
            Observable.IntervalFrame(6).Take(loopNum)
            .Subscribe(_ =>
            {
                if (isCreate)
                {
                    PlayDirectionCreated();
                }
                else
                {
                    PlayDirectionDusted();
                }
            })
            .AddTo(this);
        }

        public void PlayDirectionCreated()
        {
            m_EffectCreate.enabled = true;
            // Normalized time 0 restarts the clip from its start even if it is already playing.
            m_EffectCreate.Play("deck_increase", 0, 0f);
        }
        public void PlayDirectionDusted()
        {
            m_EffectCreate.enabled = true;
            m_EffectCreate.Play("deck_decrease", 0, 0f);
        }

        /// <summary>
        /// Each step is validated against the count before the step. Afterwards both arrows are
        /// re-evaluated at the new count. For example, at ChangeCount 0 with a valid up check, the
        /// count becomes 1 and the create effect plays.
        /// </summary>
        public void ChangeCreateNum(bool isUp)
        {
            int prevChangeCount = 0;
            if (isUp)
            {
                prevChangeCount = CreateInfo.ChangeCount;
                bool result = (CheckIsValidArrowUp( prevChangeCount ) == DeckEditDefine.ERROR_ID.NONE );
                if ( result )
                {
                    CreateInfo.ChangeCount++;
                    PlayDirectionCreated();
                }
            }
            else
            {
                prevChangeCount = CreateInfo.ChangeCount;
                bool result = (CheckIsValidArrowDown( prevChangeCount ) == DeckEditDefine.ERROR_ID.NONE );
                if ( result )
                {
                    CreateInfo.ChangeCount--;
                    PlayDirectionDusted();
                }
            }

            IsValidArrowUp = (CheckIsValidArrowUp(CreateInfo.ChangeCount) == DeckEditDefine.ERROR_ID.NONE);
            IsValidArrowDown = (CheckIsValidArrowDown(CreateInfo.ChangeCount) == DeckEditDefine.ERROR_ID.NONE);
        }

        protected virtual bool IsInvalidCardCreate(PosessionCardInfo info)
        {
            // PR rarity cards get 0 points and "-" in both point texts.
            return info.UserCard.CardData.Rarity == CardRarity.PR;
        }

        protected virtual void InitializeCreateInfo()
        {
            IUserCard userCard = PossessionCardInfo.UserCard; 
            Alralin.Modules.Inventory.Data.CardRP cardRP = UserPossessionCardDataManager.Instance.GetCardRP(userCard.CardIdArt);

            // The create cost is stored negative: CreateRP 100 gives -100, and DustRP 20 gives 20.
            int createPoint = IsInvalidCardCreate(PossessionCardInfo) ? 0 : -cardRP.CreateRP;
            int desassemblypoint = IsInvalidCardCreate(PossessionCardInfo) ? 0 : cardRP.DustRP;

            CreateInfo.Initialize(  IsInvalidCardCreate(PossessionCardInfo) ? 0 : -cardRP.CreateRP,
                                    IsInvalidCardCreate(PossessionCardInfo) ? 0 : cardRP.DustRP);
            m_TxtCardCreatePoint.text = (IsInvalidCardCreate(PossessionCardInfo)) ? "-" : createPoint.ToString();
            m_TxtCardDesassemblyPoint.text = (IsInvalidCardCreate(PossessionCardInfo)) ? "-" : desassemblypoint.ToString();

            if (DisposableChangeNum != null)
            {
                DisposableChangeNum.Dispose();
            }
            DisposableChangeNum =
                this.ObserveEveryValueChanged(_ => CreateInfo.ChangeCount)
                .Subscribe(ChangeNum =>
                {
                    m_TxtChangeNum.text = ChangeNum.ToString();
                    // The after-edit total is Count + ChangeNum, for example 2 owned with -1
                    // pending shows 1.
                    m_CardTotalAfter.text = ( UserCard.Count + ChangeNum).ToString();

                    // The total turns the (0, 255, 255, 255) color for a gain, red for a loss and
                    // white for no change; the RP text below uses the opposite colors, because a
                    // gain in cards costs RP.
                    Color col = UnityEx.CreateColor(0, 255, 255, 255);
                    Color col_mainusu = UnityEngine.Color.red;
                    Color col_white = Color.white;
                    if (ChangeNum > 0)
                    {
                        col_white = col;
                    }
                    else if (ChangeNum < 0)
                    {
                        col_white = col_mainusu;
                    }
                    m_CardTotalAfter.color = col_white;
                    // RP preview is RP + |ChangeCount| × CreatePoint when creating, or +
                    // |ChangeCount| × DesassemblyPoint when dismantling, clamped by ClampRpLimit.
                    // For example RP 500, CreatePoint -100 and ChangeCount 2 give 300, while
                    // ChangeCount -2 with DesassemblyPoint 20 gives 540. The "#,0" format adds
                    // group separators.
                    m_TxtRP.text = string.Format("{0:#,0}", GameDataManager.ClampRpLimit(CreateInfo.RP + (CreateInfo.ChangeCount >= 0 ? Mathf.Abs(CreateInfo.ChangeCount) * CreateInfo.CreatePoint : Mathf.Abs(CreateInfo.ChangeCount) * CreateInfo.DesassemblyPoint)));

                    col_white = Color.white;
                    if (ChangeNum > 0)
                    {
                        col_white = col_mainusu;
                    }
                    else if (ChangeNum < 0)
                    {
                        col_white = col;
                    }
                    m_TxtRP.color = col_white;
                    m_ImgRPText.color = col_white;
                })
                .AddTo(this);


            if (DisposableRP != null)
            {
                DisposableRP.Dispose();
            }
            // Recomputes the same preview when the user's Rp changes while the pending count stays
            // the same.
            DisposableRP =
                this.ObserveEveryValueChanged(_ => CreateInfo.RP)
                .Subscribe(RP =>
                {
                    m_TxtRP.text = string.Format("{0:#,0}", GameDataManager.ClampRpLimit(RP + (CreateInfo.ChangeCount >= 0 ? Mathf.Abs(CreateInfo.ChangeCount) * CreateInfo.CreatePoint : Mathf.Abs(CreateInfo.ChangeCount) * CreateInfo.DesassemblyPoint)));
                })
                .AddTo(this);

            // Evaluated at 0 because CreateInfo.Initialize has just reset ChangeCount.
            IsValidArrowUp = (CheckIsValidArrowUp(0) == DeckEditDefine.ERROR_ID.NONE );
            IsValidArrowDown = (CheckIsValidArrowDown(0) == DeckEditDefine.ERROR_ID.NONE );

            Debug.Log(string.Format("item InitializeCreateInfo IsValidArrowUp {0} / IsValidArrowDown {1}", IsValidArrowUp, IsValidArrowDown));

            InitializePackIcon();
        }

        protected virtual void InitializePackIcon()
        {
            // The load runs as a coroutine wrapped in an observable; disposing DisposablePackIcon
            // drops a pending load before a new one starts.
            var iconId = s_packIconIDTable[ (int)UserCard.CardData.DischargeVer ];
            if (iconId != kInvalidPackID)
            {
                if (DisposablePackIcon != null)
                {
                    DisposablePackIcon.Dispose();
                }
                DisposablePackIcon =
                    Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncPack(iconId,
                        (obj) =>
                        {
                            // Re-checks the table against the current UserCard when the load
                            // finishes, since the card may have changed while loading; if it has,
                            // the loaded object is not added.
                            var id = s_packIconIDTable[ (int)UserCard.CardData.DischargeVer ];
                            if (id == kInvalidPackID)
                            {
                                return;
                            }
                            m_CardPackIconRoot.SetActive(true);
                            if (CardPackIconObj != null)
                            {
                                Destroy(CardPackIconObj);
                            }
                            var go = m_CardPackIconRoot.CreateAddChild(obj);
                            CardPackIconObj = go;
                        }))
                    .Subscribe(_ =>
                    {
                    })
                    .AddTo(this);
            }
            else
            {
                if (DisposablePackIcon != null)
                {
                    DisposablePackIcon.Dispose();
                }
                // Cards without a pack icon drop any pending load and hide the root.
                m_CardPackIconRoot.SetActive(false);
            }
        }

        /// <summary>
        /// 矢印ボタン有効チェック
        /// </summary>
        public virtual DeckEditDefine.ERROR_ID CheckIsValidArrowUp()
        {
            // Checks against the current pending count.
            return this.CheckIsValidArrowUp(CreateInfo.ChangeCount);
        }
        /// <summary>
        /// 矢印ボタン有効チェック
        /// </summary>
        public virtual DeckEditDefine.ERROR_ID CheckIsValidArrowUp(int changeNum)
        {
            // Checks run in order. A PR version blocks both arrows. A negative count always allows
            // up, since stepping up only cancels a pending dismantle. Otherwise the max count is
            // checked, then the RP for changeNum + 1 creations. For example Count 2, Max 3,
            // changeNum 0, CreatePoint -100 and RP 50 give NOT_ENOUGH_RP, and changeNum 1 gives
            // OVER_UPPER_LIMIT.
            var result = DeckEditDefine.ERROR_ID.NONE;
            var userCard = UserCard;

            if (UserCard.CardData.DischargeVer == CardDischargeVersion.PR)
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_CREATE_DUST_PR_CARD;
            }
            else if (changeNum < 0)
            {
                result = DeckEditDefine.ERROR_ID.NONE;
            }
            else if (IsOverCountMax(userCard, changeNum))
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_CREATE_OVER_UPPER_LIMIT;
            }
            else if (IsNotEnoughRP(changeNum + 1))
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_CREATE_NOT_ENOUGH_RP;
            }
            return result;
        }

        protected bool IsNotEnoughRP(int changeNum)
        {
            // CreatePoint is negative, so -CreatePoint is the positive cost per copy; RP 250, cost
            // 100 and changeNum 3 give 250 < 300, which is true.
            return CreateInfo.RP < changeNum * -(CreateInfo.CreatePoint);
        }

        protected virtual bool IsOverCountMax(IUserCard userCard, int count)
        {
            // Blocks when the total already reaches MaxCardNum, so one more would go beyond it.
            return userCard.Count + count >= userCard.CardData.MaxCardNum;
        }

        /// <summary>
        /// 矢印ボタン有効チェック
        /// </summary>
        public virtual DeckEditDefine.ERROR_ID CheckIsValidArrowDown()
        {
            // Checks against the current pending count.
            return this.CheckIsValidArrowDown(CreateInfo.ChangeCount);
        }

        /// <summary>
        /// 矢印ボタン有効チェック
        /// </summary>
        public virtual DeckEditDefine.ERROR_ID CheckIsValidArrowDown(int changeNum)
        {
            // A positive count always allows down, since stepping down only cancels a pending
            // creation; at zero or below, the dismantle limits decide.
            var result = DeckEditDefine.ERROR_ID.NONE;

            if (UserCard.CardData.DischargeVer == CardDischargeVersion.PR)
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_CREATE_DUST_PR_CARD;
            }
            else if (changeNum > 0)
            {
                result = DeckEditDefine.ERROR_ID.NONE;
            }
            else
            {
                result = CheckIsValidDust(changeNum);
            }
            return result;
        }

        /// <summary>
        /// The checks run in this order, so when several apply, the starter minimum error wins over
        /// the empty and in-deck errors.
        /// </summary>
        protected virtual DeckEditDefine.ERROR_ID CheckIsValidDust(int changeNum)
        {
            var result = DeckEditDefine.ERROR_ID.NONE;

            // 同じカードが各デッキに複数入っている場合を考慮して枚数を集計する
            var countInAllDecks = GetDeckNumInAllDecks(UserCard.CardIdArt);

            // 「保有枚数＞現在デッキの枚数」でデッキ編集しているカードについて、「保有枚数＞編集中デッキの枚数」の場合、編集中デッキの枚数以下の解体ボタンは押せない仕様としてください。
            var countInCurrentDeckType = UserDeckDataManager.Instance.GetCountInCurrentDeck(UserCard, true);

            // Uses whichever is larger, the most copies in any single normal deck or the count in
            // the deck being edited.
            countInAllDecks = (countInAllDecks < countInCurrentDeckType) ? countInCurrentDeckType : countInAllDecks;

            if ( IsUnderMinCardNum(UserCard, changeNum) )
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_DUST_BY_STARTER_CARD_COUNT;
            }
            else if (IsNotEnoughCard(UserCard, changeNum))
            {
                result = DeckEditDefine.ERROR_ID.INVALIDE_PROCESS_NO_DIALOG;
            }
            else if (IsUnderInDeckCount(UserCard, changeNum, countInAllDecks))
            {
                result = DeckEditDefine.ERROR_ID.DETAIL_CANT_DUST_CARD_IN_DECK;
            }
            return result;
        }

        protected virtual bool IsNotEnoughCard(IUserCard userCard, int changeNum)
        {
            // Reads UserCard rather than the parameter. Count 1 at changeNum 0 allows one
            // dismantle, and at -1 the total is 0, which blocks, so the total never goes below 0.
            return UserCard.Count + changeNum <= 0;
        }

        protected virtual bool IsUnderMinCardNum(IUserCard userCard, int changeNum)
        {
            // A MinCardNum of 0 means no minimum. Otherwise a dismantle is allowed only while the
            // total stays above the minimum; with Min 3 and Count 4, change 0 is allowed and
            // change -1 is blocked.
            return  UserCard.CardData.MinCardNum != 0 && !(UserCard.Count + changeNum > UserCard.CardData.MinCardNum);
        }

        protected virtual bool IsUnderInDeckCount(IUserCard userCard, int changeNum, int countInDeck)
        {
            // A count of 0 means the card is in no deck and adds no limit; otherwise the total
            // must stay above it, for example Count 3 and in-deck 2 allow one dismantle and block
            // at -1.
            return countInDeck > 0 && !(UserCard.Count + changeNum > countInDeck);
        }

        protected int GetDeckNumInAllDecks(int cardId)
        {
            // Returns the largest copy count in any single normal deck, not a sum across decks;
            // decks holding 2 and 3 copies give 3, and an empty deck list gives 0.
            var decks = Alralin.Modules.Managers.UserDataManager.Instance.LoadDecks(UserDeckType.Normal);

            var list = decks.Decks;
            var counts = 0;
            for (var i = 0; i < list.Count; ++i)
            {
                //IDeck
                var deck = list[i];

                var deckNum = deck.Cards.Where(id => id == cardId).Count();
                if (counts < deckNum)
                {
                    counts = deckNum;
                }
            }
            return counts;
        }

        protected virtual void ChangeRaycastEnabledGoldButton(bool isEnabled)
        {
            // Toggling raycastTarget stops clicks without changing the button's interactable
            // state.
            var image = m_BtnChangeGold.GetComponent<Image>();
            if (image != null)
            {
                image.raycastTarget = isEnabled;
            }
        }

        protected ATTACH_TYPE GetAttachType(ICard card)
        {
            // Categories not listed keep NUM; the category can match only one of the checks below.
            var result = ATTACH_TYPE.NUM;
            if (card.Category == CardCategory.Monster || card.Category == CardCategory.EvoMonster)
            {
                result = ATTACH_TYPE.GOLD_UNIT;
            }
            if (card.Category == CardCategory.Intercept)
            {
                result = ATTACH_TYPE.GOLD_INTERCEPT;
            }
            if (card.Category == CardCategory.Trigger)
            {
                result = ATTACH_TYPE.GOLD_TRIGGER;
            }
            return result;
        }

        protected bool IsMonster(CardCategory category)
        {
            return category == CardCategory.Monster || category == CardCategory.EvoMonster;
        }

        protected void EventChangeCardCount(IUserCard userCard)
        {
            // Skips the work when the status is unchanged. DisplayStatus starts at the enum
            // default, so a first status equal to that default also skips it.
            var displayStatus = GetDisplayStatus();
            if (this.DisplayStatus == displayStatus)
            {
                return;
            }

            m_ImgCard.GetComponent<CardAttachObjectController>().Initialize(UserCard.CardIdArt,false);
            // Mono material is used only for the two *_MONO statuses, that is, when no copies are
            // owned.
            m_ImgCard.UpdateMaterial(displayStatus == DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO || displayStatus == DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL_MONO );

            this.DisplayStatus = displayStatus;
        }

        protected DeckEditDefine.CARD_DISPLAY_STATUS GetDisplayStatus()
        {
            // With Count 0 the result is FOIL_MONO or NORMAL_MONO, chosen by IsFoil; with Count
            // above 0 it is FOIL or NORMAL.
            var changeToNormal = UserCard.IsFoil == false;
            var changeToFoil = UserCard.IsFoil == true;

            var isInvalidNormalArt = changeToNormal && !(UserCard.Count > 0);
            var isInvalidFoilArt = changeToFoil && !(UserCard.Count > 0);

            if (isInvalidFoilArt)
            {
                return DeckEditDefine.CARD_DISPLAY_STATUS.FOIL_MONO;
            }
            else if (!isInvalidFoilArt && isInvalidNormalArt)
            {
                return DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL_MONO;
            }
            else if (changeToFoil)
            {
                return DeckEditDefine.CARD_DISPLAY_STATUS.FOIL;
            }
            return DeckEditDefine.CARD_DISPLAY_STATUS.NORMAL;
        }
    }
}
