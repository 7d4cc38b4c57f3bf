/*
 * Runs the intercept selection window. SetWindow opens it with a six-second timer and a callback.
 * SelectStart arms the cursors for the trigger zone slots that may be chosen and plays the intro,
 * after which Update enables the cancel button outside the tutorial. A cursor drag, the cancel
 * button or the timer running out all end in OnSelect, which closes the window and reports the
 * slot, or -1 for cancel, with the remaining time in hundredths of a second. In spectator mode the
 * card detail view is moved under this window while it is open and put back on Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using General;

namespace Battle
{
    public class InterceptSelectController : MonoBehaviour
    {
        private static readonly string ObjPath_FrontObjects = "FrontObjects";
        private static readonly string ObjPath_Timer = ObjPath_FrontObjects + "/Timer";
        private static readonly string ObjPath_CancelButton = ObjPath_FrontObjects + "/Cancel";
        private static readonly string ObjPath_AutoCancel = ObjPath_FrontObjects + "/AutoCancel";
        /// <summary>
        /// Index i is both cursor i and trigger zone slot i. Init reads exactly four entries.
        /// </summary>
        private static readonly string[] ObjPath_Cursors = new string[]
        {
            "Cursors/effect_TriggerOk_00",
            "Cursors/effect_TriggerOk_01",
            "Cursors/effect_TriggerOk_02",
            "Cursors/effect_TriggerOk_03"
        };
        /// <summary>
        /// Played by SelectStart. Update leaves State.In once this clip ends.
        /// </summary>
        private static readonly int AnimHash_In = Animator.StringToHash("InterceptSelect_Idle");
        private static readonly int AnimHash_Out = Animator.StringToHash("InterceptSelect_Out");

        private enum State
        {
            Wait,
            In,
            Idle,
            Out
        }

        private State m_State = State.Wait;
        private TimeController m_Timer;
        public TimeController Timer
        {
            get
            {
                if (!m_IsInit)
                {
                    Init();
                }

                return m_Timer;
            }
        }
        /// <summary>
        /// The cast truncates, so 5.567 seconds also gives 556. This reads m_Timer directly without
        /// running Init.
        /// </summary>
        public int GetTime
        {
            get
            {
                // イメージ：残り秒数が5.56秒なら、556を返す
                return (int) (m_Timer.RemainingSecond * 100);
            }
        }
        private Transform m_FrontObjectsRoot;
        private Button m_Button;
        private InterceptAutoCancel m_AutoCancelArea;

        private List<InterceptSelectCursorController> m_Cursors = new List<InterceptSelectCursorController>();
        public List<InterceptSelectCursorController> Cursors { get { return m_Cursors; } }

        private UnityAction<int, int> onSelect = null;

        private Animator m_Anim = null;
        private bool m_IsInit;

        /// <summary>
        /// Every state except In checks the timer, so running out reports -1 as a cancel.
        /// </summary>
        void Update()
        {
            switch (m_State)
            {
                case State.In:
                    if (m_Anim.IsAnimationEnd(0))
                    {
                        if (!IsTutorial())
                        {
                            //通常モードならキャンセルボタンを有効化して、
                            m_Button.GetComponent<Image>().raycastTarget = true;
                            //自動キャンセルエリアを非表示にする.
                            m_AutoCancelArea.gameObject.SetActive(false);
                        }

                        m_State = State.Idle;
                    }
                    break;
                default:
                    if (m_Timer.IsEnd())
                    {
                        OnSelect(-1);
                    }
                    break;
            }
        }

        /// <summary>
        /// m_IsInit is set first. The cancel listener, the cursor callbacks and the life listener
        /// are all added here, so this must run only once.
        /// </summary>
        private void Init()
        {
            m_IsInit = true;

            m_State = State.Wait;

            m_FrontObjectsRoot = transform.FindChild(ObjPath_FrontObjects);
            m_Timer = transform.FindChild(ObjPath_Timer).GetComponent<TimeController>();

            m_AutoCancelArea = transform.FindChild(ObjPath_AutoCancel).GetComponent<InterceptAutoCancel>();
            m_AutoCancelArea.gameObject.SetActive(false);

            m_Button = transform.FindChild(ObjPath_CancelButton).GetComponent<Button>();
            m_Button.onClick.AddListener(() =>
            {
                OnSelect(-1);
            });

            m_Anim = GetComponent<Animator>();

            for (int i = 0; i < 4; ++i)
            {
                var cursor = transform.FindChild(ObjPath_Cursors[i]).GetComponent<InterceptSelectCursorController>();
                // Copies the loop index because the for variable is shared. Without the copy,
                // every lambda would see the final value, 4.
                var number = i;
                // The three callbacks work together. Select reports the slot. Touch disables
                // raycasts on every other cursor, so only the pressed one receives pointer events.
                // Touch end re-enables all four, because -1 matches no index.
                cursor.Init(() =>
                {
                    OnSelect(number);
                }, () =>
                {
                    SetCursorRaycast(number, false);
                }, () =>
                {
                    SetCursorRaycast(-1, true);
                });

                m_Cursors.Add(cursor);
            }

            // 積みカードライフ監視
            {
                var player = BattleContext.Instance.PlayerSelf;

                // The LifeCount viewer is registered once as a listener on the player's LP
                // changes.
                var counter = transform.FindChild(ObjPath_FrontObjects + "/CancelIntercept_ColorChange").GetChild(0)
                                    .FindChild("LifeCount")
                                    .SafeGetComponent<SimpleNumberViewer>();
                player.Chara.AddLpChangeListner(counter.OnValueChange);
            }
        }

        public bool IsIdle()
        {
            return m_State == State.Idle;
        }

        public bool IsCancelButtonTouch()
        {
            return m_AutoCancelArea.IsTouch;
        }

        public void SetWindow(UnityAction<int, int> callback)
        {
            gameObject.SetActive(true);

            if (!m_IsInit)
            {
                Init();
            }

            if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.SPECTATOR)
            {
                // オブジェクトの前後関係を強制的に置き換えたせいで、まともなカード情報が出せなくなったため、
                // 見物モードで参照されるカード情報については親をもとに戻し、自分が前面になるようSetチルドレンする.
                BattleObjects.Get<Transform>(EObject.CardDetail).SetParent(transform);
                // Taking FrontObjects' sibling index inserts the card detail at that position and
                // shifts FrontObjects one place later in the draw order.
                BattleObjects.Get<Transform>(EObject.CardDetail).SetSiblingIndex(m_FrontObjectsRoot.GetSiblingIndex());
            }

            // Six-second limit. It is reset on every open but started only in SelectStart, and
            // only when the timer function is unlocked.
            m_Timer.SetLimitTime(6);
            m_Timer.OnReset();

            onSelect = callback;

            //最初は当たり判定を無効にしておいて、モーション終了したら有効にする.
            //決定ボタンは、キャンセル(積みカード確認)中に押せてしまっていたので、
            //それを防ぐ目的も兼ねている.

            //自動キャンセルエリアを初期化しておく.
            m_AutoCancelArea.Init();
            //自動キャンセルエリアを有効化しておく.
            m_AutoCancelArea.gameObject.SetActive(true);

            //キャンセルボタンのタップ判定を無効にしておく.
            m_Button.GetComponent<Image>().raycastTarget = false;

            // Stays In until the intro clip ends. SelectStart must follow, because it plays that
            // clip.
            m_State = State.In;

            //チュートリアルの時は、自動キャンセルシステムを働かせず、そのかわりにボタンを表示できないようにする
            if (IsTutorial())
            {
                m_AutoCancelArea.gameObject.SetActive(false);
                m_Button.interactable = false;
            }
        }

        /// <summary>
        /// Counts as tutorial only when the battle is a tutorial and the timer function is locked.
        /// A tutorial with the timer unlocked behaves like a normal battle.
        /// </summary>
        private bool IsTutorial()
        {
            return (
                !FunctionLockController.Instance.Timer &&
                GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL
            );
        }

        /// <summary>
        /// checkIndexes are trigger zone slots 0 to 3, each used to index both m_Cursors and the
        /// player's trigger zone cards. Only the listed cursors are activated by Set here.
        /// </summary>
        public void SelectStart(List<int> checkIndexes)
        {
            //重ねられるカードのみをここで登録する.
            for (int i = 0; i < checkIndexes.Count; ++i)
            {
                int idx = checkIndexes[i];

                var cursor = m_Cursors[idx];
                cursor.Set(BattleContext.Instance.PlayerSelf.TriggerZone.Cards[idx]);
                cursor.SetRaycastTarget(true);
            }

            // 行動パートの制御
            if (FunctionLockController.Instance.Timer)
            {
                m_Timer.OnStart();
                m_Button.gameObject.SetActive(true);
            }
            else
            {
                if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
                {
                    m_Button.interactable = false;
                    m_Button.GetComponent<Image>().raycastTarget = false;
                }

                // Without the timer, the listed cursors play their loop animation through
                // TutorialMode.
                for (int i = 0; i < checkIndexes.Count; ++i)
                {
                    m_Cursors[checkIndexes[i]].TutorialMode();
                }
            }

            m_Anim.Play(AnimHash_In);
        }

        /// <summary>
        /// Stops the timer first, so when OnSelect reads GetTime afterwards it gets the time left
        /// at the moment of choice.
        /// </summary>
        public void Close(bool isAnim = true)
        {
            m_Timer.OnStop();

            if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.SPECTATOR)
            {
                // 上で弄ったカード情報の親を LayerTop に戻し、Set チルドレンし直す.
                BattleObjects.Get<Transform>(EObject.CardDetail).SetParent(BattleObjects.Get<Transform>(EObject.LayerTop));
                // For example, if the cemetery window is at sibling 3, the card detail goes to 4,
                // directly after it.
                int index = BattleObjects.Get<Transform>(EObject.CemeteryWindow).GetSiblingIndex() + 1;
                BattleObjects.Get<Transform>(EObject.CardDetail).SetSiblingIndex(index);

                // 描画し直したうえで、詳細を非表示(上の下)にする.
                BattleObjects.Get<CardDetailController>(EObject.CardDetail).Close();
            }

            // OnSelect passes false for a cancel (-1), so cancels hide at once. A real pick plays
            // the out animation through the coroutine.
            if (isAnim)
                StartCoroutine(CloseAnimation());
            else
            {
                Hide();
            }
        }

        private void Hide()
        {
            foreach (var cursor in m_Cursors)
            {
                cursor.Hide();
            }

            m_State = State.Wait;
            gameObject.SetActive(false);
        }

        private IEnumerator CloseAnimation()
        {
            m_State = State.Out;

            //キャンセルボタンのタップ判定も無効化しておく.
            m_Button.GetComponent<Image>().raycastTarget = false;
            m_Anim.Play(AnimHash_Out);

            // Applies the Out clip before the first check, so the loop does not read the previous
            // clip as already ended.
            m_Anim.Update(0);
            while(!m_Anim.IsAnimationEnd(0))
            {
                yield return null;
            }

            // Hide deactivates the object, which ends this coroutine's owner and resets the state
            // to Wait.
            Hide();
        }

        /// <summary>
        /// onSelect is called without a null check, so SetWindow must have set a callback before
        /// any selection path can fire.
        /// </summary>
        private void OnSelect(int index)
        {
            Close(index != -1);
            int getTime = GetTime;
            onSelect(index, getTime);
        }

        /// <summary>
        /// For example, notIndex 2 with active false turns off cursors 0, 1 and 3. With -1 no slot
        /// matches, so all cursors change.
        /// </summary>
        public void SetCursorRaycast(int notIndex, bool active)
        {
            for (int i = 0; i < m_Cursors.Count; ++i)
            {
                if(i != notIndex)
                {
                    m_Cursors[i].SetRaycastTarget(active);
                }
            }
        }
    }
}
