/*
 * Drives the battle's opening mulligan window as a frame-by-frame state machine. StartMulligan
 * opens it, and Update waits for the open animation. Update then counts down while the player may
 * redraw, and finally plays the out animation and calls OnEnd, which hands the kept cards to the
 * player and destroys the object. DrawCards instantiates a hand card per server card into the
 * blank slots and flies them in one per frame. The mulliganable flag gates redraw and button
 * activation, and m_PlayCardEffect holds the window open after a redraw until SetPlayCardEffect
 * clears it. Button visibility and the tutorial cursor depend on the TutorialState set through
 * SetTutorialMode.
 */
using System.Collections.Generic;
using Battle.Server;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Alralin.Modules.StaticData.Types;

namespace Battle
{
    /// <summary>
    /// マリガンビュー管理クラス
    /// </summary>
    public class MulliganViewController : MonoBehaviour
    {
        /// <summary>
        /// オープン＆クローズステート
        /// </summary>
        enum OpenState
        {
            /// <summary>
            /// Update moves the window None → Open → Mulligan → Close → End; only StartMulligan
            /// leaves None, and End is final because OnEnd destroys the object.
            /// </summary>
            None,
            Open,
            Mulligan,
            Close,
            End
        }

        /// <summary>
        /// Normal shows both entry buttons; Tutorial keeps both hidden when buttons are activated;
        /// Urged shows only the Yes button with a tutorial cursor, and a redraw switches it back to
        /// Normal.
        /// </summary>
        public enum TutorialState
        {
            Normal,
            Tutorial,
            Urged,
        }

        #region//パス名、ハッシュなど
        /// <summary>
        /// オープン・クローズアニメのハッシュ
        /// </summary>
        private static readonly int AnimHash_Out = Animator.StringToHash("Out");
        
        /// <summary>
        /// Idleアニメのハッシュ
        /// </summary>
        private static readonly int AnimHash_Idle = Animator.StringToHash("Idle");

        /// <summary>
        /// ウィンドウのOutアニメのハッシュ
        /// </summary>
        private static readonly int AnimHash_WindowOut = Animator.StringToHash("mulliganwindow_Out");

        /// <summary>
        /// Child paths resolved with FindChild relative to this object; Awake and SetTutorialMode
        /// expect each of them to exist.
        /// </summary>
        private static readonly string ObjPath_Text = "TextWindow";
        private static readonly string ObjPath_Timer = "Timer";
        private static readonly string ObjPath_YesButton = "YesDrawButton";
        private static readonly string ObjPath_NoButton = "NoDrawButton";
        /// <summary>
        /// Start takes the window animator from the first child under this Base object.
        /// </summary>
        private static readonly string ObjPatj_Base = "WindowObjects/Base";
        /// <summary>
        /// Every child under this root becomes one card slot, in hierarchy order.
        /// </summary>
        private static readonly string ObjPatj_CardBlankRoot = "WindowObjects/CardBlanks";
        #endregion

        #region//パブリックフィールド
        /// <summary>
        /// タイマー
        /// </summary>
        public TimeController Timer { get { return m_Timer; } }
        #endregion

        #region//プライベートフィールド

        /// <summary>
        /// タイマー用コントローラー
        /// </summary>
        private TimeController m_Timer = null;
        /// <summary>
        /// マリガン中かどうか
        /// </summary>
        private bool mulliganable = false;

        /// <summary>
        /// Slot transforms; AddCard uses the current hand count as the slot index, so card i always
        /// sits on slot i.
        /// </summary>
        private List<Transform> m_CardBlanks = new List<Transform>();

        /// <summary>
        /// Hand cards created for the current draw, in the same order as the server list; DrawCards
        /// clears it before each draw.
        /// </summary>
        private List<HandCardController> m_HandCards = new List<HandCardController>();

        /// <summary>
        /// Copy of the last list given to DrawCards; OnEnd passes it to the player's DrawCards as
        /// the final hand.
        /// </summary>
        private List<ServerCardInfo> m_ServerCardList = new List<ServerCardInfo>();

        /// <summary>
        /// Root animator that plays the open, Idle and Out states that Update polls.
        /// </summary>
        private Animator m_Anim = null;
        /// <summary>
        /// ウィンドウのアニメター
        /// </summary>
        private Animator m_WindowAnim = null;
        /// <summary>
        /// Creates the HandCardController instances used by AddCard.
        /// </summary>
        private HandCardInstantiatorController m_InstantiatorController = null;

	    /// <summary>
	    /// Seconds left before Update may close the window on its own; it only counts down in the
	    /// Mulligan state.
	    /// </summary>
	    private float m_CardViewTime = 0f;
        /// <summary>オープン＆クローズステート</summary>
        private OpenState m_IsOpen = OpenState.None;

        /// <summary>戻すカードの動画を流したかどうか</summary>
        private bool m_PlayCardEffect = false;

        /// <summary>
        /// Chosen by SetTutorialMode; ReDraw resets Urged to Normal.
        /// </summary>
        TutorialState m_IsTutorial = TutorialState.Normal;

        /// <summary>
        /// Index 0 is the Yes button and index 1 the No button, as added in Awake; SetButtonActive
        /// relies on index 0 being Yes.
        /// </summary>
        private List<Button> m_EntryButtons = new List<Button>();
        #endregion

        /// <summary>
        /// カードリスト表示時間
        /// </summary>
        private static readonly float CardViewTime = 0.5f;

        /// <summary>
        /// Initial view delay set by StartMulligan, shorter than the 0.5 used by SetPlayCardEffect.
        /// </summary>
        private static readonly float HandAnimWait = 0.2f;
        /// <summary>
        /// Scale applied to each card in AddCard and to the draw effect.
        /// </summary>
        private static readonly float CardScale = 1.14f;
        /// <summary>
        /// Delay before DrawWait invokes the caller's end callback.
        /// </summary>
        private static readonly float ReDrawWait = 0.5f;

        /// <summary>
        /// Passing false lets Update close the window once acceptance has ended and m_CardViewTime,
        /// reset here to 0.5, has run out; true keeps the window open.
        /// </summary>
        public void SetPlayCardEffect( bool value )
        {
            m_PlayCardEffect = value;
            m_CardViewTime = CardViewTime;
        }

        public void SetTutorialMode( TutorialState value )
        {
            // Normal and Tutorial both hide the prompt text and the timer; only Urged shows them.
            switch( value )
            {
                case TutorialState.Normal:
                    {
                        transform.FindChild(ObjPath_Text).gameObject.SetActive(false);
                        transform.FindChild(ObjPath_Timer).gameObject.SetActive(false);
                    }
                    break;

                case TutorialState.Tutorial:
                    {
                        transform.FindChild(ObjPath_Text).gameObject.SetActive(false);
                        transform.FindChild(ObjPath_Timer).gameObject.SetActive(false);
                    }
                    break;

                case TutorialState.Urged:
                    {
                        transform.FindChild(ObjPath_Text).gameObject.SetActive(true);
                        transform.FindChild(ObjPath_Timer).gameObject.SetActive(true);
                    }
                    break;
            }
            m_IsTutorial = value;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Order matters: Yes first, No second.
            m_EntryButtons.Add(transform.FindChild(ObjPath_YesButton).GetComponent<Button>());
            m_EntryButtons.Add(transform.FindChild(ObjPath_NoButton).GetComponent<Button>());

            m_Anim = transform.SafeGetComponent<Animator>();
            m_InstantiatorController = transform.SafeGetComponent<HandCardInstantiatorController>();

            m_Timer = transform.FindChild(ObjPath_Timer).SafeGetComponent<TimeController>();

            Transform blanksRoot = transform.FindChild(ObjPatj_CardBlankRoot);
            foreach (Transform tr in blanksRoot)
            {
                m_CardBlanks.Add(tr);
            }

            #region//自軍ボタン
            // Both buttons start invisible and unclickable (alpha 0, no raycast) until
            // SetButtonActive(true) fades them in.
            for (int i = 0; i < m_EntryButtons.Count; ++i )
            {
                Image tergetImage = m_EntryButtons[i].GetComponent<Image>();

                tergetImage.raycastTarget = false;

                Color tmp = tergetImage.color;
                tmp.a = 0f;

                tergetImage.color = tmp;
            }
            #endregion
        }

        private void Start()
        {
            // Fetched in Start rather than Awake; EndSelfMulligan uses it, so it must not run
            // before Start.
            m_WindowAnim = transform.FindChild(ObjPatj_Base).GetChild(0).GetComponent<Animator>();
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        private void Update()
        {
            switch (m_IsOpen)
            {
                case OpenState.None:
                    {
                    }
                    break;
                // Open lasts until the root animator finishes its current clip, then Idle is
                // played and the mulligan phase begins.
                case OpenState.Open:
                    {
                        //カードが出終わったら次のステップへ
                        if (m_Anim.IsAnimationEnd())
                        {
                            m_Anim.Play(AnimHash_Idle);
                            m_IsOpen = OpenState.Mulligan;
                        }
                    }
                    break;
                case OpenState.Mulligan:
                    {
                        // Example: after StartMulligan the value is 0.2, so about 0.2 seconds of
                        // frames pass before an auto-close is possible; it stops decreasing once
                        // below zero.
                        if( m_CardViewTime >= 0f )
                        {
                            m_CardViewTime -= Time.deltaTime;
                        }

                        // While acceptance is open the only exit here is the timer running out,
                        // which just clears mulliganable; the window then closes on a later frame
                        // through the else branch once no redraw effect is pending and the view
                        // time is spent.
                        if (mulliganable)
                        {
                            if (m_Timer.IsEnd())
                            {
                                // 時間切れでマリガン受付終了
                                EndMulliganMode();
                            }
                        }
                        else if(!m_PlayCardEffect && m_CardViewTime <= 0f )
                        {
                            // カードを戻して終了
                            EndSelfMulligan();
                        }
                    }
                    break;
                case OpenState.Close:
                    {
                        // Close waits for the Out animation started by EndSelfMulligan before
                        // finishing.
                        if (m_Anim.IsAnimationEnd())
                        {
                            m_IsOpen = OpenState.End;
                            OnEnd();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// マリガン開始
        /// </summary>
        public void StartMulligan()
        {
            // Only the first call does anything; later calls find the state already past None.
            if (m_IsOpen != OpenState.None)
                return;

            gameObject.SetActive(true);
            m_PlayCardEffect = false;

            // The timer is only configured here; TimerStart starts it.
            m_Timer.SetLimitTime( 5 );
            SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonLock();
            mulliganable = true;
            // Hand input and the cemetery button stay locked for the whole window; OnEnd releases
            // them.
            SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal(true);

            m_CardViewTime = HandAnimWait;

            m_IsOpen = OpenState.Open;
        }

        /// <summary>
        /// 再ドロー
        /// </summary>
        public void ReDraw()
        {
            if (mulliganable)
            {
                // Reports the redraw with the remaining time in hundredths, truncated: 3.478
                // seconds left sends 347.
                BattleServer.Instance.Sender.SendMulligan(true, (int)(m_Timer.RemainingSecond * 100f));

                // Holds the window open in Update until SetPlayCardEffect(false) is called; the
                // buttons stop taking raycasts so a second redraw cannot be pressed.
                m_PlayCardEffect = true;
                SetButtonActive(false);

                //再ドロー終了
                if (m_IsTutorial == TutorialState.Urged)
                {
                    SingletonMonoBehaviour<TutorialController>.Instance.HideCursor();
                    m_IsTutorial = TutorialState.Normal;
                }
            }
        }

        /// <summary>
        /// マリガン受付終了
        /// </summary>
        public void EndMulliganMode()
        {
            mulliganable = false;
        }

        /// <summary>
        /// 自分のマリガン完了
        /// </summary>
        public void EndSelfMulligan()
        {
            // Works from any state: acceptance ends, the timer stops, and both buttons fade out
            // before the Out animations play.
            EndMulliganMode();
            m_Timer.OnStop();
            SetButtonActive(false);
            m_Anim.Play(AnimHash_Out);
            // Updating the animator by zero time applies the Out request now, so the Close check
            // in Update reads the Out state rather than the one being left.
            m_Anim.Update(0f);
            m_WindowAnim.Play(AnimHash_WindowOut);
            m_IsOpen = OpenState.Close;
        }

        /// <summary>
        /// カードドロー
        /// </summary>
        public void DrawCards(List<Battle.Server.ServerCardInfo> list, UnityEngine.Events.UnityAction end)
        {
            //使用リストにコピー
            m_ServerCardList.Clear();
            // The list is copied so later changes to the caller's list do not alter what OnEnd
            // hands over.
            m_ServerCardList.AddRange(list);

            //カードを一旦全削除
            foreach( var handCard in m_HandCards )
            {
                // Old cards are deactivated before the list is cleared, so AddCard starts again at
                // slot 0.
                handCard.ObjectActivateChange( false );
            }
            m_HandCards.Clear();

            // Both coroutines run in parallel: the caller's end callback fires after ReDrawWait
            // however far the card animation has got.
            StartCoroutine(DrawWait(end));
            StartCoroutine(DrawCardOrder(list, null));
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kHandDraw, null);
        }

        private IEnumerator DrawWait( UnityEngine.Events.UnityAction end )
        {
            // end is invoked without a check, so DrawCards needs a non-null callback.
            yield return new WaitForSeconds( ReDrawWait );
            //ドローモード解除
            end();
        }

        private IEnumerator DrawCardOrder(List<Battle.Server.ServerCardInfo> list, UnityEngine.Events.UnityAction end)
        {
            //カードのパラメータを設定して出しておく
            for (int i = 0; i < list.Count; ++i)
            {
                CardInfo card = null;
                // Joker entries are cast to ServerJokerCardInfo, so any Joker-category entry must
                // be that type or the cast throws.
                if (list[i].BaseCardInfo.Category == CardCategory.Joker)
                {
                    CardJokerInfo joker = new CardJokerInfo();
                    joker.Convert((Battle.Server.ServerJokerCardInfo)list[i]);
                    card = joker;
                }
                else
                {
                    card = new CardInfo();
                    card.Convert(list[i]);
                }

                AddCard( card );
            }

            //出したカードを飛ばす
            for (int i = 0; i < list.Count; ++i)
            {
                Transform tr = m_CardBlanks[i];
                HandCardController hand = m_HandCards[i];
                hand.SetActive(true);

                hand.DrawMove();

                // エフェクトリクエスト
                UnityEngine.Events.UnityAction endCallBack = (i == 0) ? end : null;
                if (hand.CardInfo.BaseCardInfo.Category == CardCategory.Joker)
                {
                    SingletonMonoBehaviour<UIEffectManager>.Instance.SetJokerDrawEffect(hand, tr.position, CardScale, null, endCallBack, transform);
                }
                else
                {
                    SingletonMonoBehaviour<UIEffectManager>.Instance.SetCardDrawEffect(hand, tr.position, CardScale, null, endCallBack, transform);
                }


                yield return null;
            }

            // With an empty list no effect exists to fire the callback, so it is called directly.
            if (list.Count == 0)
            {
                if (end != null)
                {
                    end();
                }
            }
        }

        public HandCardController AddCard(CardInfo cardInfo)
        {
            // More cards than slots makes this index throw an out-of-range exception.
            Transform blank = m_CardBlanks[m_HandCards.Count];
            HandCardController handCard = m_InstantiatorController.Instantiate(false);

            handCard.Initialize(cardInfo);              // 情報の設定
            handCard.SetNumberVisible(true);            // コスト表示
            handCard.SetIsMove(false);                  // 移動フラグ
            handCard.SetPos(blank.position);            // 位置
            // The move controller is given the same slot position as its resting point.
            handCard.GetComponent<HandCardMoveController>().SetPos(blank.position);  // 位置をデフォオブジェクトに設定（汎用コントローラ利用のため）
            handCard.SetScale(CardScale);               // スケール
            // Cards stay inactive until DrawCardOrder or SetCardActive shows them.
            handCard.gameObject.SetActive(false);       // アクティブ情報

            m_HandCards.Add(handCard);

            return handCard;
        }

        public void SetCardActive()
        {
            foreach( HandCardController cardController in m_HandCards )
            {
                cardController.gameObject.SetActive(true);
            }
        }

        public bool IsOpen()
        {
            // False during the open and close animations even though the window is visible.
            return m_IsOpen == OpenState.Mulligan;
        }

        /// <summary>
        /// Runs once the Out animation ends: releases the locks taken in StartMulligan, hides UI
        /// effects, sends a final non-redraw mulligan message with the remaining time in
        /// hundredths, gives the player the last drawn cards, and destroys the window.
        /// </summary>
        private void OnEnd()
        {
            SingletonMonoBehaviour<OperationControllerBase>.Instance.CemeteryButtonUnLock();
            SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal(true);
            SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();

            SingletonMonoBehaviour<UIEffectManager>.Instance.OnHide();

            //リプレイ用に残り時間を送っておく
            BattleServer.Instance.Sender.SendMulligan(false, (int)(m_Timer.RemainingSecond * 100f));

            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.DrawCards(m_ServerCardList, null, true, true);

            Destroy( this.gameObject );
        }

        public void TimerStart()
        {
            // Outside the tutorial the timer starts only if the function lock allows timers; in
            // the tutorial only in Normal state. The IsPlay check keeps repeated calls from
            // calling OnStart again.
            if( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode !=
                General.GameDataManager.eBattleMode.TUTORIAL    )
            {
                if(
                    !m_Timer.IsPlay() &&
                    SingletonMonoBehaviour<FunctionLockController>.Instance.Timer
                    )
                {
                    m_Timer.OnStart();
                }

            }
            else
            {
                if( !m_Timer.IsPlay() && m_IsTutorial == TutorialState.Normal )
                {
                    m_Timer.OnStart();
                } 
            }
        }

        #region//

        /// <param name="isActive">アクティブにするかどうか</param>
        public void SetButtonActive(bool isActive , bool isReplay = false)
        {
            //マリガン終了後にボタンをアクティブにさせない
            if (mulliganable == false && isActive) return;

            // Deactivation applies to every button; activation skips all buttons in Tutorial
            // state, and in Urged state skips all but Yes, which also gets the tutorial cursor.
            for (int i = 0; i < m_EntryButtons.Count; ++i)
            {
                if (m_EntryButtons[i] == null) continue;
                // チュートリアルはYesのみ.
                if (m_IsTutorial == TutorialState.Tutorial && isActive == true) continue;
                // チュートリアル時はYesのみ. 
                if (i != 0 && m_IsTutorial != TutorialState.Normal && isActive == true) continue;
                // チュートリアルカーソル位置をセットする.
                if (i == 0 && m_IsTutorial == TutorialState.Urged && isActive) SingletonMonoBehaviour<TutorialController>.Instance.SetCursor(TutorialResource.ERes.MulliganButton);

                Button targetButton = m_EntryButtons[i].GetComponent<Button>();

                Image tergetImage = targetButton.GetComponent<Image>();

                tergetImage.raycastTarget = isActive;

                //停止時間
                float stopTime = 0.15f;

                // Fades over 0.15 seconds, or in a single step when isReplay is set.
                if (isActive)
                {
                    //リプレイの際はアニメーションを再生しない
                    if (isReplay) stopTime = 0f;
                    StartCoroutine(ButtonAlphaAnim(targetButton, 0.0f, 1.0f, stopTime));
                }
                else
                {
                    if (isReplay) stopTime = 0f;
                    StartCoroutine(ButtonAlphaAnim(targetButton, 1.0f, 0.0f, stopTime));
                }
            }
        }

        /// <summary>
        /// ボタンのアルファ値を変更
        /// </summary>
        private IEnumerator ButtonAlphaAnim(Button button, float start, float end, float time)
        {
            // The fade runs from the image's alpha when the coroutine starts toward end; after the
            // loop alpha is set to end exactly, so the final value does not depend on frame
            // timing.
            Image image = button.GetComponent<Image>();

            Color baseColor = image.color;

            float currentAnimationTime = 0.0f;
            while (currentAnimationTime <= time)
            {
                currentAnimationTime += Time.deltaTime;
                // With time 0 the single pass divides a positive elapsed time by zero, giving
                // infinity, which Lerp clamps to the end value.
                float alpha = Mathf.Lerp(baseColor.a, end, currentAnimationTime / time);
                var tmp = image.color;
                tmp.a = alpha;
                image.color = tmp;

                yield return new WaitForFixedUpdate();
            }
            baseColor.a = end;
            image.color = baseColor;
            yield break;
        }
        #endregion
    }
}
