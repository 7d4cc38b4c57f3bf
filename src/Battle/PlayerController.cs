/*
 * Drives one player's side of the battle board. Awake collects the hand, trigger zone, CP,
 * cemetery, library, joker gauge and LP views, and picks the one character and one field whose
 * self flag matches isSelf. It then wires LP, CP and count changes to their number displays.
 * ParameterUpdate converts a server player snapshot into the shared PlayerInfo and passes each
 * part to its view. The local player's hand, field and trigger zone actions either send a request
 * through the battle server sender, with the remaining turn time, or show a hint and make the
 * dragged card visible again. DrawCards runs a coroutine that adds the drawn cards hidden, then
 * reveals them one frame apart with an effect each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Battle
{// バトルシーンでのプレイヤープレイに関わるものをまとめる
    /// <summary>
    /// バトルシーンでのプレイヤープレイに関わるものをまとめる
    /// 表側に表示されてるオブジェクトはisSelfをtrueに、反対側のみfalseに設定
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector. It decides which character and field Awake matches, and whether
        /// drag handling, the large CP view, the hand window counters and the auto attack button
        /// get wired.
        /// </summary>
        [SerializeField, Tooltip("ローカルの、自分自身の、手前に表示されるオブジェクトかどうか")]
        private bool isSelf;

        // ハンド
        private HandsController m_hands = null;
        //PlayerArea
        private TriggerZoneController m_triggerZoneController = null;
        // CP
        private CapacityPointViewController m_cp = null;
        /// <summary>
        /// Assigned only on the self side in Awake, so CpLarge returns null for the opponent. The
        /// drag handlers that use it are also registered only on the self side.
        /// </summary>
        private CapacityPointViewControllerLarge m_cpLarge = null;
        //Cemetery
        private CemeteryController m_Cemetery = null;
        //Library
        private LibraryController m_Library = null;
        // jokerGauge
        private JokerController m_joker = null;
        // Character
        private PlayerCharacterController m_Chara = null;
        //Player情報
        private LPViewController m_Lp = null;

        /// <summary>
        /// The FieldControllerBase whose IsSelfField equals isSelf. It is found in the whole scene,
        /// not under this object.
        /// </summary>
        private FieldControllerBase m_field = null;

        /// <summary>
        /// Created once in Awake and reused. ParameterUpdate refills it through Convert, and the CP
        /// checks in TryAddUnitFromHandIndex and UnitEvolution read Cp from it.
        /// </summary>
        private PlayerInfo m_PlayerInfo = null;

        /// <summary>
        /// Kept so that a new DrawCards call can stop the previous run. It is not cleared when the
        /// coroutine ends, so the next DrawCards also calls FinishCancelledDraw. That call then
        /// does nothing, because the finished run already nulled m_DrawList and m_DrawEnd.
        /// </summary>
        private Coroutine m_DrawCoroutine = null;

        // 実行中のドローの一覧と、まだ渡していない終了コールバック
        private List<Battle.Server.ServerCardInfo> m_DrawList = null;
        /// <summary>
        /// Cleared once the callback has been handed to the last card's effect or called directly.
        /// For example, if a 3-card draw is cancelled after card 0 has been revealed, the callback
        /// is still here and FinishCancelledDraw calls it. If the draw is cancelled after card 2,
        /// it is null and is not called a second time.
        /// </summary>
        private UnityEngine.Events.UnityAction m_DrawEnd = null;

        /// <summary>
        /// Shows the refusal hints when a dragged card cannot be placed.
        /// </summary>
        private NGHintController m_NGHint = null;

        /// <summary>
        /// ローカルの自分自身のオブジェクトかどうか
        /// </summary>
        public bool IsSelf { get { return isSelf; } }
        /// <summary>
        /// ローカルの自分では無いオブジェクトかどうか
        /// </summary>
        public bool IsOpponent { get { return !isSelf; } }
        /// <summary>
        /// ハンドのクラスを返します
        /// </summary>
        public HandsController Hands { get { return m_hands; } }
        /// <summary>
        /// トリガーゾーンのクラスを返します
        /// </summary>
        public TriggerZoneController TriggerZone { get { return m_triggerZoneController; } }
        /// <summary>
        /// CP大画像のクラスを返します
        /// </summary>
        public CapacityPointViewControllerLarge CpLarge { get { return m_cpLarge; } }
        /// <summary>
        /// Cemeteryのクラスを返します
        /// </summary>
        public CemeteryController Cemetery { get { return m_Cemetery; } }
        /// <summary>
        /// Libraryのクラスを返します
        /// </summary>
        public LibraryController Library { get { return m_Library; } }
        /// <summary>
        /// ジョーカーゲージのクラスを返します
        /// </summary>
        public JokerController Joker { get { return m_joker; } }
        /// <summary>
        /// キャラクターのクラスを取得
        /// </summary>
        public PlayerCharacterController Chara { get { return m_Chara; } }
        /// <summary>
        /// 盤面クラスを取得
        /// </summary>
        public FieldControllerBase Field { get { return m_field; } }
        /// <summary>
        /// プレイヤー情報のクラス
        /// </summary>
        public PlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

        //予め取得できる部分はここでしておく。
        void Awake()
        {
            // Created before any view is looked up, so PlayerInfo is never null once Awake has
            // run.
            m_PlayerInfo = new PlayerInfo();

            // ハンドを取る
            m_hands = this.GetComponentInChildren<HandsController>();
            // The trigger zone and LP view are taken from this same object. The other views are
            // searched for among its children.
            m_triggerZoneController = GetComponent<TriggerZoneController>();
            // cp
            m_cp = this.GetComponentInChildren<CapacityPointViewController>();
            m_Cemetery = this.GetComponentInChildren<CemeteryController>();
            m_Library = this.GetComponentInChildren<LibraryController>();
            m_joker = this.GetComponentInChildren<JokerController>();
            m_Lp = GetComponent<LPViewController>();

            // LINQ Single throws if there is no match or more than one. The scene must therefore
            // hold exactly one character and one field for each side.
            m_Chara = FindObjectsOfType<PlayerCharacterController>().Single(ui => ui.IsSelf == IsSelf);
            m_field = FindObjectsOfType<FieldControllerBase>().Single(field => field.IsSelfField == IsSelf);
            m_NGHint = BattleObjects.Get<NGHintController>(EObject.NGHint);

            // The self side uses the CP_zone_01 branch and the opponent uses CP_zone_02. The first
            // child under ColorChange holds both the LP gauge and the LP digits.
            Transform target = BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild("CP_zone_" + ((IsSelf) ? "01" : "02") + "/ColorChange").transform.GetChild(0);
            m_Lp.SetObject(target.FindChild("LPgauge"));
            // The character's LP change listeners fan out to the gauge, the digits and, on the
            // self side, the hand window life counter.
            m_Chara.AddLpChangeListner(m_Lp.OnValueChange);

            General.SimpleNumberViewer viewer= target.FindChild("LPDigit").GetComponent<General.SimpleNumberViewer>();
            m_Chara.AddLpChangeListner(viewer.OnValueChange);

            
            // Only the local, front side reacts to hand drags and owns the hand window counters
            // and the auto attack button. The opponent side only gets its life threshold timings.
            if (isSelf)
            {
                // 自分なら、ドラッグイベント時にCPPreviewをさせるイベントを登録
                m_hands.onBeginDragEvent.AddListener(OnHandDragBegin);
                m_hands.onEndDragEvent.AddListener(OnHandDragEnd);
                // The self side gets the Self timings for the three life thresholds. The else
                // branch gives the opponent the Target timings.
                m_Chara.SetChangeUnder5 = ActisWindowController.Timing.SelfLife5;
                m_Chara.SetChangeUnder3 = ActisWindowController.Timing.SelfLife3;
                m_Chara.SetChange1 = ActisWindowController.Timing.SelfLife1;

                viewer= transform.FindChild("SelfHandWindowView/Large/HandWindow/Life").SafeGetComponent<General.SimpleNumberViewer>();
                m_Chara.AddLpChangeListner(viewer.OnValueChange);

                // 大きい表示のcp演出クラスを取得
                m_cpLarge = m_cp.GetComponent<CapacityPointViewControllerLarge>();
                // 大きい表示のCP演出クラスと連動
                m_cp.onNumChange.AddListener(m_cpLarge.OnCpChanged);
                // The large CP view listens to both the current and the maximum CP events of the
                // small view, so it tracks every CP change the small view raises.
                m_cp.onMaxNumChange.AddListener(m_cpLarge.OnMaxCpChanged);
                // ライブラリ
                viewer = transform.FindChild("SelfHandWindowView/Large/HandWindow/LibraryCount").SafeGetComponent<General.SimpleNumberViewer>();
                m_Library.onNumChange.AddListener(viewer.OnValueChange);
                // 墓地
                viewer = transform.FindChild("SelfHandWindowView/Large/HandWindow/CemeteryCount").SafeGetComponent<General.SimpleNumberViewer>();
                // The cemetery count is wired through AddEvent, while the library count above uses
                // onNumChange.
                m_Cemetery.AddEvent(viewer.OnValueChange);

                // The auto attack button is bound only by the self side. Its click sends the
                // request through AutoAttack.
                BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack).SetClickEvent(AutoAttack);
            }
            else
            {
                m_Chara.SetChangeUnder5 = ActisWindowController.Timing.TargetLife5;
                m_Chara.SetChangeUnder3 = ActisWindowController.Timing.TargetLife3;
                m_Chara.SetChange1 = ActisWindowController.Timing.TargetLife1;
            }
        }

		public void initialize( BattleUserData userData )
		{
		}

		/// <summary>
		/// キャラクター情報のセット
		/// </summary>
		public void SetCharacter()
        {
            // The character is chosen by the AgentId currently held in m_PlayerInfo.
            m_Chara.SetCharacter(m_PlayerInfo.AgentId);
        }

        /// <summary>
        /// 音声キー名指定再生。
        /// </summary>
        /// <param name="cue">Cue id.</param>
        public void PlayVoice(CharaVoiceManager.CueId cue)
        {
            m_Chara.PlayVoice(cue);
        }

        //表示更新
        /// <summary>
        /// パラメータ更新
        /// </summary>
		public void ParameterUpdate( Battle.Server.ServerPlayerInfo info )
		{
			// Convert runs first so that every view update below reads parts of the same new
			// snapshot.
			m_PlayerInfo.Convert( info );

            m_hands.ParameterUpdate(m_PlayerInfo.HandInfo);
            m_triggerZoneController.ParameterUpdate(m_PlayerInfo.TriggerZoneInfo);
            // The CP view and the character take the whole PlayerInfo. The other views take only
            // their own part.
            m_cp.ParameterUpdate(m_PlayerInfo);
            m_Cemetery.ParameterUpdate(m_PlayerInfo.CemeteryInfo);
            m_Library.ParameterUpdate(m_PlayerInfo.LibraryInfo);
            m_joker.ParameterUpdate(m_PlayerInfo.JokerInfo);
            m_Chara.ParameterUpdate(m_PlayerInfo);
            m_field.ParameterUpdate(m_PlayerInfo.FieldInfo);
        }
        /// <summary>
        /// CP変化のコール
        /// </summary>
        /// <param name="cp">CP</param>
		public void OnCpChange( int cp )
        {
            m_cp.OnCpChange(cp);
        }
        /// <summary>
        /// 最大CP変化のコール
        /// </summary>
        /// <param name="cp">CP</param>
		public void OnMaxCpChange( int cp )
        {
            m_cp.OnMaxCpChange(cp);
        }
        /// <summary>
        /// ターン
        /// </summary>
        /// <param name="isActive">アクティブかどうか</param>
        public void SetTurnIconView(bool isActive)
        {
            m_Chara.SetTurnIconView(isActive);
        }

        /// <summary>
        /// ハンドドラッグされた時に呼ばれる
        /// </summary>
        /// <param name="gameObject">ドラッグされたオブジェクト</param>
        void OnHandDragBegin(GameObject gameObject)
        {
            // The dragged object must carry a HandCardController. The rest of the handler works
            // from its CardInfo.
            CardInfo cardInfo = gameObject.GetComponent<HandCardController>().CardInfo;
            //エボリューションだった場合、All表示
            if (cardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.EvoMonster)
            {
                // 操作可能なユニットの進化適用エリアを有効にする
                List<Unit> units = m_field.Units;
                // For an evolution card, only units that FunctionLockController allows to be
                // operated get their EvoUnitApplyArea raycast turned on. Locked units keep it off,
                // so they do not receive the pointer for the drop.
                for (int i = 0; i < units.Count; i++)
                {
                    if (!FunctionLockController.Instance.IsUnitOperation(m_field.GetUnitIndexFromUnit(units[i])))
                    {
                        continue;
                    }

                    units[i].ViewController.CanvasUIController.transform.FindChild("EvoUnitApplyArea").GetComponent<UnityEngine.UI.RaycastTarget>().raycastTarget = true;
                }
            }

            //カードをドラッグし始めたらビュータイプを切り替え
            m_hands.OverridePermitOn(cardInfo.OverrideList);

            // CPをオーバーライドする
            m_cpLarge.OnCardDragCPAnimation(cardInfo);

            //カーソルを表示
            UITargetCursorManager.Instance.SetAllCursor(cardInfo);
        }

        /// <summary>
        /// ハンドのドラッグが終了された時に呼ばれる
        /// </summary>
        /// <param name="gameObject">ドラッグされたオブジェクト</param>
        void OnHandDragEnd(GameObject gameObject)
        {
            //CPをオーバーライドする関数を呼ぼう
            m_cpLarge.OnCardDragCPAnimationEnd();

            //カーソルを非表示
            UITargetCursorManager.Instance.Hide();

            // On drag end the apply area is turned off on every unit, whatever card was dragged.
            // This undoes anything OnHandDragBegin enabled.
            List<Unit> units = m_field.Units;
            for (int i = 0; i < units.Count; i++)
            {
                units[i].ViewController.CanvasUIController.transform.FindChild("EvoUnitApplyArea").GetComponent<UnityEngine.UI.RaycastTarget>().raycastTarget = false;
            }

            //ビューも非表示に戻す
            m_hands.OverridePermitOff();
        }

        /// <summary>
        /// ドロー
        /// </summary>
        public void DrawCards(List<Battle.Server.ServerCardInfo> list, UnityEngine.Events.UnityAction end = null, bool isMove = true, bool isSe = true)
        { 
            // A new draw cancels the running draw sequence. The cancelled run's cards are shown
            // and its end callback is called if it had not been handed to an effect yet.
            if (m_DrawCoroutine != null)
            {
                // The old coroutine is stopped before FinishCancelledDraw, so it cannot later hand
                // out the same end callback that FinishCancelledDraw calls.
                StopCoroutine(m_DrawCoroutine);
                FinishCancelledDraw();
            }
            // StartCoroutine runs DrawCardOrder synchronously up to its first yield. By the joker
            // check below, every card has therefore been added and the first card's effect has
            // started. With an empty list, end has already been called.
            m_DrawCoroutine = StartCoroutine(DrawCardOrder(list, end, isMove));

            bool isJoker = false;
            // Only the first Joker in the list matters, because the loop breaks. Two jokers still
            // give a single gauge reset to power 0 and one OnDrawJoker.
            for (int i = 0; i < list.Count; i++)
            {
                // ジョーカードロー演出
                if (list[i].BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
                {
                    isJoker = true;
                    JokerInfo info = new JokerInfo();
                    info.SetJokerPower(0.0f);
                    m_joker.ParameterUpdate(info);
                    m_joker.OnDrawJoker();
                    break;
                }
            }

            if (isSe)
            {
                // Plays the joker draw cue when a joker was drawn, and the turn change cue
                // otherwise.
                SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(isJoker ? BattleSEManager.CueId.kJokerDraw : BattleSEManager.CueId.kTurnChange);
            }

            // トークボイス
            if (isJoker)
            {
                // The voice line plays only for a joker draw, and it plays even when isSe is
                // false.
                PlayVoice(CharaVoiceManager.CueId.kJokerDraw);
            }
        }

        /// <summary>
        /// カミドロー時の演出からオーダー
        /// </summary>
        IEnumerator DrawCardOrder(List<Battle.Server.ServerCardInfo> list, UnityEngine.Events.UnityAction end, bool isMove)
        {
            // Stored so that a cancel can reveal these cards and call end.
            m_DrawList = list;
            m_DrawEnd = end;

            //カードのポジション配置の順序が反転するので先に配置しちゃう
            var effScale = m_hands.CardScale;

            // Every card is added to the hand and hidden before any effect starts. A Joker entry
            // is cast to ServerJokerCardInfo, and that cast throws if the server item is of
            // another type.
            for (int i = 0; i < list.Count; i++)
            {
                CardInfo card = null;
                if (list[i].BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
                {
                    var joker = new CardJokerInfo();
                    joker.Convert((Battle.Server.ServerJokerCardInfo)list[i]);
                    card = joker;
                }
                else
                {
                    card = new CardInfo();
                    card.Convert(list[i]);
                }

                // AddCard always adds the card covered. If it returns null, there is no object to
                // hide.
                HandCardController ctrl = AddCard(card);
                if (ctrl != null)
                {
                    //演出終了まで非表示にしておく(エフェクトが出る前にカードが見えちゃうので
                    ctrl.SetActive(false);
                }
            }

            //引いたカードのエフェクトを順に出していく。
            for (int i = 0; i < list.Count; i++)
            {
                // Only the last card's effect carries end. For a 3-card list, i = 0 and i = 1 get
                // null and i = 2 gets end, and m_DrawEnd is cleared at that moment.
                UnityEngine.Events.UnityAction cbEnd = null;
                if (i == list.Count - 1)
                {
                    cbEnd = end;
                    m_DrawEnd = null;
                }

                // Cards are found by the server card Index, not by their position in the hand.
                HandCardController ctrl = m_hands.GetCardFromCardIndex(list[i].Index);
                if (ctrl != null)
                {
                    //見えるようにする
                    ctrl.SetActive(true);

                    //カミにカードが移動してから演出を始める場合
                    if (isMove)
                    {
                        // 引いた時にカミからカードが移動するように見せるための調整
                        ctrl.DrawMove();
                    }

                    if (ctrl.CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
                    {
                        // A joker gets the joker draw effect, and every other card gets the normal
                        // draw effect. Both are scaled by the hand's card scale read before the
                        // loop.
                        UIEffectManager.Instance.SetJokerDrawEffect(ctrl, ctrl.transform.position, effScale, null, cbEnd);
                    }
                    else
                    {
                        UIEffectManager.Instance.SetCardDrawEffect(ctrl, ctrl.transform.position, effScale, null, cbEnd);
                    }
                }
                else if (cbEnd != null)
                {
                    // If the last card has no controller, no effect can carry end, so it is called
                    // here.
                    cbEnd();
                }
                // Waits one frame per card, so the effects start staggered and a cancel can come
                // between them.
                yield return null;
            }
            // With an empty list neither loop runs and no yield happens, so end is called here,
            // still inside the StartCoroutine call.
            if (list.Count == 0 && end != null)
            {
                m_DrawEnd = null;
                end();
            }
            // Cleared when the run completes, so a later FinishCancelledDraw has no cards to
            // reveal.
            m_DrawList = null;
            yield break;
        }

        // 中断されたドローのカードを表示し、未通知の終了コールバックを呼ぶ
        private void FinishCancelledDraw()
        {
            // Reveals every card of the cancelled run, including those whose effect had not
            // started yet.
            if (m_DrawList != null)
            {
                for (int i = 0; i < m_DrawList.Count; i++)
                {
                    HandCardController ctrl = m_hands.GetCardFromCardIndex(m_DrawList[i].Index);
                    if (ctrl != null)
                    {
                        ctrl.SetActive(true);
                    }
                }
            }
            m_DrawList = null;
            // The field is nulled before the callback runs, so a DrawCards started from inside
            // that callback cannot find and call it again.
            UnityEngine.Events.UnityAction prevEnd = m_DrawEnd;
            m_DrawEnd = null;
            if (prevEnd != null)
            {
                prevEnd();
            }
        }

        //表示用
        private void SetCardActive()
        {
            for (int i = 0; i < m_hands.HandCount; i++)
            {
                m_hands.Hands[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ハンドにカードを追加する
        /// </summary>
        /// <param name="card">カード情報</param>
        /// <returns></returns>
        public HandCardController AddCard(CardInfo card)
        {
            // This overload always adds the card covered and returns its controller.
            return m_hands.AddCard(card, true);
        }
        /// <summary>
        /// ハンドにカードを追加する
        /// </summary>
        /// <param name="card">カード情報</param>
        /// <param name="isCover">カバーするかどうか</param>
        public void AddCard(CardInfo card, bool isCover)
        {
            m_hands.AddCard(card, isCover);
        }

        /// <summary>
        /// ハンドブレイクされた時のコール
        /// </summary>
        public void HandBreak(List<int> list, UnityEngine.Events.UnityAction end)
        {
            // トリガー表示中はエフェクトを出さない
            bool isEffect = (m_hands.WindowType != HandWindowViewType.Trigger);

            // While the trigger window is shown, the cards are removed without effects.
            float effScale = m_hands.CardScale;

            //全カードにエフェクトをだすなら
            for (int i = 0; i < list.Count; i++)
            {
                UnityEngine.Events.UnityAction eff_end = null;
                // Only the first card's effect carries end. For cards a, b and c, a's effect gets
                // it and b and c get null.
                if (i == 0)
                {
                    eff_end = end;
                }

                // Positions are read in this loop, before the removal loop. Once a card is
                // removed, its hand index no longer resolves.
                Transform pos = m_hands.GetHandCardPos(m_hands.GetHandIndexFromCardIndex(list[i]));
                if (isEffect)
                {
                    UIEffectManager.Instance.SetHandBreakEffect(pos.position, effScale, null, eff_end);
                }
            }
            //カードを削除
            for (int i = 0; i < list.Count; i++)
            {
                // Cards are removed after their effects have been placed at their old positions.
                m_hands.RemoveHandCardFromCardIndex(list[i]);
            }

            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kHandBreak);

            // With effects off, end is called directly. With effects on and an empty list, no
            // effect is created and end is not called here.
            if (!isEffect && end != null)
            {
                end();
            }
        }

        public void RemoveCard(int cardIndex)
        {
            m_hands.RemoveHandCardFromCardIndex(cardIndex);
        }

        /// <summary>
        /// カードからハンドインデックスのハンドカードを返す
        /// </summary>
        /// <param name="cardIndex"></param>
        /// <returns></returns>
        public HandCardController GetHandByCardIndex(int cardIndex)
        {
            return m_hands.GetCardFromCardIndex(cardIndex);

        }
        /// <summary>
        /// ハンドのマスク表示を変更する
        /// </summary>
        /// <param name="isView"></param>
        public void HandMaskVisibleChange(bool isView)
        {
            m_hands.HandMaskVisibleChange(isView);
        }

        /// <summary>
        /// ハンド内のフィールドオブジェクトのマスク表示を変更する
        /// </summary>
        /// <param name="isView"></param>
        public void HandCardMaskVisibleChange(bool isView)
        {
            m_hands.HandCardMaskVisibleChange(isView);
        }

        /// <summary>
        /// ハンド内のフィールドオブジェクトのマスク表示を更新する
        /// </summary>
        public void HandCardMaskVisibleUpdate()
        {
            m_hands.HandCardMaskVisibleUpdate();
        }
        /// <summary>
        /// ハンドのオブジェクトを全て表示状態にする
        /// </summary>
        public void HandObjectAllActivate()
        {
            m_hands.HandObjectAllActivate();
        }

        /// <summary>
        /// ハンドカードを墓地に送る
        /// </summary>
        /// <param name="cardIndex"></param>
        public void ThrowHandCardToCemetery(int cardIndex)
        {
            var controller = GetHandByCardIndex(cardIndex);
            if (isSelf)
            {
                // On the self side only a discard request is sent, carrying the remaining turn
                // time. The controller looked up above is used only in the opponent branch.
                Battle.Server.BattleServer.Instance.Sender.SendHandDiscard(cardIndex, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
            }
            else
            {
                controller.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ハンドカードをトリガーゾーンに送る
        /// </summary>
        public void TryAddTriggerCard(int cardIndex)
        {
            HandCardController controller = GetHandByCardIndex(cardIndex);
            // When the card may be set, a request is sent. Otherwise a hint is chosen: a Joker is
            // refused first, and otherwise a zone already holding 4 or more cards shows the max
            // card hint. Any other refusal shows no hint, and the card is made visible again in
            // every refusal.
            if (controller.CardInfo.IsTriggerZoneSet)
            {
                Battle.Server.BattleServer.Instance.Sender.SendTriggerZoneSet(cardIndex, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
            }
            else
            {
                if (controller.CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
                {
                    m_NGHint.Set(NGHintController.Type.TriggerZone_JokerDrop);
                }
                else if (TriggerZone.Cards.Count >= 4)
                {
                    m_NGHint.Set(NGHintController.Type.TriggerZone_MaxCard);
                }

                controller.gameObject.SetActive(true);
            }
        }
        public void SetTriggerCard(CardInfo cardInfo)
        {
            m_triggerZoneController.AddTriggerCard(cardInfo);
        }

        public TriggerZoneCardController GetTriggerCardController(int cardIndex)
        {
            return m_triggerZoneController.GetFromCardIndex(cardIndex);
        }

        public CardInfo RemoveTriggerCard(int cardIndex)
        {
            // Removes the card from the trigger zone and returns its CardInfo.
            return m_triggerZoneController.RemoveFromCardIndex(cardIndex, true);
        }

        public void BreakTriggerCards(List<int> list,UnityEngine.Events.UnityAction end)
        {
            for (int i = 0; i < list.Count; i++)
            {
                UnityEngine.Events.UnityAction eff_end = null;
                if (i == 0)
                {
                    eff_end = end;
                }

                // Each card's break effect is started and the card is removed in the same pass.
                // Only the first effect carries end, so an empty list never calls it.
                m_triggerZoneController.BreakEffect(list[i], eff_end);
                m_triggerZoneController.RemoveFromCardIndex(list[i], true);
            }

            // The break cue plays once per call, even for an empty list.
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kHandBreak);
        }

        /// <summary>
        /// トリガーゾーンにスロットを返す
        /// </summary>
        /// <returns></returns>
        public GameObject TriggerZoneFirstEmptyButton()
        {
            return m_triggerZoneController.FirstEmptyButton();
        }

        /// <summary>
        /// フィールドインデックスからフィールドのユニットを返す
        /// </summary>
        /// <param name="fieldIndex">フィールドインデックス</param>
        /// <returns></returns>
        public Unit GetUnitFromIndex(int fieldIndex)
        {
            return m_field.GetUnitControllerFromIndex(fieldIndex);
        }


        /// <summary>
        /// ハンドカードをフィールドに送る
        /// </summary>
        /// <param name="cardIndex">カードインデックス</param>
        public void TryAddUnitFromHandIndex(int cardIndex)
        {

            HandCardController controller = GetHandByCardIndex(cardIndex);
            CardInfo cardInfo = controller.CardInfo;
            Alralin.Modules.StaticData.Data.Card cardData = controller.CardInfo.BaseCardInfo;
            // A summonable monster is sent as a drive request. Otherwise a full field of 5 or more
            // units takes priority over a CP shortage. For example, with 5 units and too little
            // CP, only the max unit hint is shown.
            if (cardData.Category == Alralin.Modules.StaticData.Types.CardCategory.Monster)
            {
                if (cardInfo.IsSummons)
                {
                    Battle.Server.BattleServer.Instance.Sender.SendUnitDrive(cardInfo.Index, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
                }
                else
                {
                    if (Field.UnitCount >= 5)
                    {
                        m_NGHint.Set(NGHintController.Type.Field_MaxUnit);
                    }
                    else if (cardInfo.Cost > PlayerInfo.Cp)
                    {
                        m_NGHint.Set(NGHintController.Type.Field_CPShortage);
                    }

                    controller.gameObject.SetActive(true);
                }
            }
            else if (cardData.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
            {
                // A joker is sent as a use request only when it is usable and its condition is not
                // over. Otherwise a CP shortage hint may be shown.
                if (cardInfo.IsUse && !cardInfo.IsConditionOver)
                {
                    Battle.Server.BattleServer.Instance.Sender.SendHandUse(cardInfo.Index, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
                }
                else
                {
                    if (cardInfo.Cost > PlayerInfo.Cp)
                    {
                        m_NGHint.Set(NGHintController.Type.Field_CPShortage);
                    }

                    controller.gameObject.SetActive(true);
                }
            }
            else
            {
                // These categories are never sent from here. Evolution cards and trigger or
                // intercept cards get their own hint, any other category gets none, and the card
                // is shown again in every case.
                if (cardData.Category == Alralin.Modules.StaticData.Types.CardCategory.EvoMonster)
                {
                    m_NGHint.Set(NGHintController.Type.Field_EvolveCardToDrop);
                }
                else if (cardData.Category == Alralin.Modules.StaticData.Types.CardCategory.Trigger
                    || cardData.Category == Alralin.Modules.StaticData.Types.CardCategory.Intercept)
                {
                    m_NGHint.Set(NGHintController.Type.Field_TriggerInterceptDrop);
                }

                controller.gameObject.SetActive(true);
            }
        }

        public void UnitEvolution(int handCardIndex, int unitIndex)
        {
            HandCardController controller = GetHandByCardIndex(handCardIndex);
            CardInfo cardInfo = controller.CardInfo;
            Alralin.Modules.StaticData.Data.Card cardData = controller.CardInfo.BaseCardInfo;
            // EvolutionList holds the field indexes this card can evolve. Only a listed index
            // sends the evolve request.
            if(cardInfo.EvolutionList.Contains(unitIndex))
            {
                Battle.Server.BattleServer.Instance.Sender.SendUnitEvolve(handCardIndex, unitIndex, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
            }
            else
            {
                // The target unit is looked up only to compare colours. A CP shortage hint takes
                // priority over a wrong colour hint.
                Unit unit = Field.GetUnitControllerFromIndex(unitIndex);
                if (cardInfo.Cost > PlayerInfo.Cp)
                {
                    m_NGHint.Set(NGHintController.Type.Field_CPShortage);
                }
                else if (cardData.Color != unit.Info.CardInfo.BaseCardInfo.Color)
                {
                    m_NGHint.Set(NGHintController.Type.Field_WrongEvolveElement);
                }

                controller.gameObject.SetActive(true);
            }
        }

        public void UnitOverride(int baseCardIndex, int movedCardIndex)
        {
            // The override is sent with no local check, and the hand is left unchanged here.
            Battle.Server.BattleServer.Instance.Sender.SendHandOverride(baseCardIndex, movedCardIndex, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
        }

        public void AutoAttack()
        {
            // Sends the auto attack request with the remaining turn time.
            Battle.Server.BattleServer.Instance.Sender.SendAutoAttack(SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
        }

        /// <summary>
        /// ジョーカーカードドロー時 コール
        /// </summary>
        public void DrawJoker()
        {
            // ジョーカーゲージ演出
            m_joker.OnDrawJoker();
        }

        /// <summary>
        /// ライフが変更される場合の処理
        /// </summary>
        /// <param name="value">変更後の値</param>
        public void OnLifeChange(int value, bool isVoice, UnityEngine.Events.UnityAction callBack)
        {
            // 音声再生
            m_Chara.OnLpValueChange(value, isVoice, callBack);
        }

        /// <summary>
        /// ロックオンマーカーエフェクト再生
        /// </summary>
        public void PlayLockonMarker()
        {
            m_Chara.PlayLockonMarker();
        }
        /// <summary>
        /// ロックオンマーカーエフェクト停止
        /// </summary>
        public void StopLockonMarker()
        {
            m_Chara.StopLockonMarker();
        }

    }
}
