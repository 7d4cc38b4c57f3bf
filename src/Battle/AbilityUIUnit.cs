/*
 * Plays one unit's ability presentation as a state machine that advances only when Update is
 * called, while the owner polls IsEnd. The first Update locks hand operations and then takes one
 * of two paths. An SR card whose ability passes the effect window's Check plays that effect; any
 * other card has the camera zoom in on the unit. Both paths then open the ability window and wait
 * for it and the effect window to finish. The zoom path zooms back out before ending, and
 * callbacks, not Update, move the state out of LoadSR, ZoomIn and ZoomOut.
 */
using UnityEngine;
using UniRx;

namespace Battle
{
    /// <summary>
    /// ユニットのアビリティ演出を再生するクラス
    /// </summary>
    public class AbilityUIUnit : IAbilityUI
    {
        /// <summary>
        /// アビリティ演出再生ステート
        /// </summary>
        private enum State
        {
            Init,               // 初期状態
            LoadSR,             // SR演出ロード
            ZoomIn,             // ズームイン演出
            DispUI,             // UI表示
            DispUIWait,         // UI表示終了待ち
            ZoomOut,            // ズームアウト演出
            End,                // 終了
        }

        // アビリティ演出ステート
        private State m_State;

        // バトル演出コントローラー
        private BattleDirectionController m_BattleDirection;

        // アビリティ演出ウィンドウ
        private AbilityWindowController m_Window;

        // SRエフェクトウィンドウ
        private SpEffectWindowController m_SpEffectWindow;

        // アビリティを発動したユニット
        private Unit m_Unit;

        // アビリティ情報
        private AbilityInfo m_AbilityInfo;

        // SR演出が再生されたか
        private bool m_IsSRMoviePlay;

        // 自ユニットか         
        private bool m_IsSelf;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AbilityUIUnit(Unit unit, AbilityInfo abilityInfo)
        {
            m_Unit = unit;
            m_AbilityInfo = abilityInfo;
            m_IsSRMoviePlay = false;
            // True when the unit's turn side matches the local player's; it is passed to the
            // ability window.
            m_IsSelf = (unit.Info.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn);

            // バトルオブジェクトの取得
            m_BattleDirection = BattleObjects.Get<BattleDirectionController>(EObject.BattleManager);
            m_Window = BattleObjects.Get<AbilityWindowController>(EObject.AbilityInfoWindow);
            m_SpEffectWindow = BattleObjects.Get<SpEffectWindowController>(EObject.SpEffectController);

            // ステートを初期化する
            m_State = State.Init;
        }

        /// <summary>
        /// アビリティ演出の進行を進める
        /// </summary>
        public void Update()
        {
            // Zoom path: Init, ZoomIn, DispUI from ZoomInEnd, DispUIWait, ZoomOut, then End from
            // ZoomOutEnd. Effect path: Init, LoadSR, DispUI from the effect subscription,
            // DispUIWait, End.
            switch (m_State)
            {
                // 初期状態
                case State.Init:
                    {
                        // 演出中は手札操作を弾く
                        var operationButtonController = SingletonMonoBehaviour<OperationControllerBase>.Instance;
                        operationButtonController.HandLockNormal(true);

                        // SRユニットでエフェクト演出がある場合は、エフェクト演出を再生する
                        var cardRarity = m_Unit.CardInfo.Rarity;
                        if (cardRarity == Alralin.Modules.StaticData.Types.CardRarity.SR)
                        {
                            // The result is kept because it later decides whether a zoom-out is
                            // needed; the effect path never zooms in.
                            m_IsSRMoviePlay = m_SpEffectWindow.Check(m_AbilityInfo.Id);
                            if (m_IsSRMoviePlay)
                            {
                                // This is set before subscribing, so if Set emits at once, the
                                // DispUI written by the callback is not overwritten. The flag
                                // passed to Set is whether the unit moves first, and AddTo ties
                                // the subscription to the effect window's GameObject.
                                m_State = State.LoadSR;

                                // 表示
                                m_SpEffectWindow.Set(m_AbilityInfo.Id, m_Unit.Info.Turn == Turn.First).Subscribe(obj =>
                                {
                                    // アビリティウィンドウの表示へ進む
                                    m_State = State.DispUI;
                                }).AddTo(m_SpEffectWindow.gameObject);
                                // Skips the zoom-in; non-SR cards and SR cards that fail Check
                                // fall through to it.
                                return;
                            }
                        }

                        // ズームイン中状態
                        m_State = State.ZoomIn;

                        // ZoomIn is set just before this call because ZoomInEnd only advances from
                        // ZoomIn, so a callback raised during the call is still accepted.
                        m_BattleDirection.ZoomInCamera(m_Unit.gameObject, new UnityEngine.Events.UnityAction(ZoomInEnd));
                        break;
                    }

                // SR演出読み込み中
                case State.LoadSR:
                    // 終了時にステートを処理する
                    break;

                // ズームイン演出中
                case State.ZoomIn:
                    // 終了時にステートを処理する
                    break;

                // UI表示開始
                case State.DispUI:
                    // ステータスを変更する
                    m_State = State.DispUIWait;
                    // The state has already moved to DispUIWait, so the window is opened only
                    // once.
                    m_Window.SetWindow(m_AbilityInfo, null, m_Unit.Info.Index, m_IsSelf, true);
                    break;

                // UI表示終了待ち
                case State.DispUIWait:
                    // Both windows must report finished, whichever path was taken.
                    if (m_Window.IsEnd() && m_SpEffectWindow.IsEnd())
                    {
                        // Only the zoom path moved the camera, so only it zooms back out.
                        if (!m_IsSRMoviePlay)
                        {
                            m_State = State.ZoomOut;
                            m_BattleDirection.ZoomOutCamera(new UnityEngine.Events.UnityAction(ZoomOutEnd));
                        }
                        else
                        {
                            m_State = State.End;
                        }
                    }
                    break;

                // ズームアウト演出中
                case State.ZoomOut:
                    // 終了時にステートを処理する
                    break;
            }
        }

        /// <summary>
        /// アビリティ演出が終了しているか
        /// </summary>
        public bool IsEnd()
        {
            return m_State == State.End;
        }

        /// <summary>
        /// ズームイン終了時イベント
        /// </summary>
        private void ZoomInEnd()
        {
            // A late or repeated zoom-in callback does nothing once the state has left ZoomIn.
            if (m_State == State.ZoomIn)
            {
                m_State = State.DispUI;
            }
        }

        /// <summary>
        /// ズームアウト終了時イベント
        /// </summary>
        private void ZoomOutEnd()
        {
            m_State = State.End;
        }
    }
}
