/*
 * Runs the deck filter dialog window as a single live instance. Awake replaces any earlier
 * instance and hides the window. Initialize wires the buttons once and runs the inner dialog
 * controller's setup behind a loading indicator; Setup then snapshots the current filters and
 * re-enables input. Back, an outside tap and Decide all go through FinalizeProcess, which records
 * whether the exit was a save and closes the window. Closing restores the snapshot unless the exit
 * was a save, then runs the stored end callback. IsFilterSaved lets callers read the outcome
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System;
using System.Collections.Generic;
using System.Collections;
using DeckEdit;
using Alralin.Modules.StaticData.Types;

namespace DeckFilter
{
    public class DeckFilterWindowController : AWindowController, IDeckFilterWindowController
    {
        /// <summary>
        /// Set in Awake, so it points at the most recently awakened window.
        /// </summary>
        private static DeckFilterWindowController m_Instance = null;

        public static DeckFilterWindowController Instance{
            get{
                return m_Instance;
            }
        }

        #region inspector

        [SerializeField]
        private DeckFilterDialogController Controller;

        [SerializeField]
        private RectTransform RectWindow; // ウィンドウの表示非表示時の制御用

        [SerializeField]
        private Button m_BtnBack; // ウィンドウを閉じるボタン

        [SerializeField]
        private Button m_BtnDecide; // カードフィルタを決定ボタン

        [SerializeField]
        private Button m_BtnReset; // フィルタリセットボタン

        [SerializeField]
        private CanvasGroup m_CanvasGroup; // タブのタッチ制御

        [SerializeField]
        private GameObject m_PanelBlockRaycast; // レイキャストバケットを非表示にする必要があるごにためのパネル
        #endregion
        #region property

        /// <summary>
        /// リセットボタン を押した時の通知
        /// </summary>
        public IObservable<Unit> OnClickResetAsObservable {get;set;}

        /// <summary>
        /// 決定ボタン を押した時の通知
        /// </summary>
        public IObservable<Unit> OnClickSaveAsObservable {get;set;}

        /// <summary>
        /// 終了時に呼ぶ
        /// </summary>
        private Action CallbackEnd{get;set;}

        /// <summary>
        /// 呼んだ時にtrueになっている場合には、適用ボタンが呼ばれている
        /// この処理を呼ぶと false にもどる
        /// </summary>
        private bool IsSaved{get;set;}


        #endregion
        #region method

        private void Awake()
        {
            // インスタンスの生成/保持
            if( DeckFilterWindowController.Instance != null)
            {
                // A newly awakened window destroys the earlier window's GameObject before taking
                // over the static reference.
                Destroy(DeckFilterWindowController.Instance.gameObject);
            }
            m_Instance = this;
            // Passing isOnlyClose as true hides and deactivates the window without running
            // AfterCloseProcess. As a result, startup neither restores filters nor clears the
            // outside-tap handler.
            Close(null,true);
        }

		/// <summary>
		/// 最初に呼ぶ処理
		/// </summary>
		/// <param name="callbackEnd"> 終了時に呼ぶ処理 </param>
		/// <returns></returns>
		public override IEnumerator Initialize(Action callbackEnd = null)
		{
            // FinalizeProcess runs this through Close after the window has finished closing.
            CallbackEnd = callbackEnd;

            // ローディングアイコン開始 直後に消す（初期化終了の通知用）
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.LOADING);

            // 一度だけ呼ぶ処理
            RegisterRelation();

            // 初期化は、コルーチンをラップする
            yield return Observable.FromCoroutine(() => {
                // This callback only logs. The completion work is in the StartAsCoroutine handler
                // below.
                return Controller.Initialize(() => {
                    Debug.Log("process end Window");
                });
            })
            .StartAsCoroutine(_ => {
                // The loading indicator opened above is closed here, after the controller
                // finishes. Setup also runs only at this point, so input stays blocked until
                // initialization is done.
                Debug.Log("initialize end Window");

                SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play( General.CommonSEManager.CueId.kDialogOpen );

                // ローディングセンサ閉じる
                SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();

                Setup();
            });

		}

        /// <summary>
        /// キャラの変更により再初期化が必要な時に、一度メモリを破棄
        /// したい場合は、再初期化処理ではここを呼ぶ
        /// </summary>
		/// <returns></returns>
        public IEnumerator ReInitialize()
        {
            // The save flag is cleared before reloading, so an earlier save cannot stop the
            // snapshot from being restored on the next cancel. Setup then takes a fresh snapshot.
            IsSaved = false;
            yield return Observable.FromCoroutine(() => 
                Controller.ReInitialize()
            )
            .StartAsCoroutine(_ => {
                Setup();
            });
        }
        public override IEnumerator ReInitialize(Action callbackEnd)
        {
            // The callbackEnd argument is ignored, and the CallbackEnd stored by Initialize stays
            // in use.
            return ReInitialize();
        }

        /// <summary>
        /// 保存された時に、外部から呼ばれる処理
        /// ショートカット処理
        /// </summary>
        public void SaveProcess()
        {
            Debug.Log("SaveProcess");
            // Takes the same path as the Decide button, marking the exit as a save so the filters
            // are kept.
            FinalizeProcess(true);
        }       

        

        /// <summary>
        /// UI表示開始
        /// </summary>
        /// <param name="callback"></param>
        public void Open(Action callback = null)
        {
            gameObject.SetActive(true);
            // The scale tween has zero duration, so the ease has no visible effect. The controller
            // is refreshed and the caller notified from OnComplete.
            RectWindow.DOScale(Vector2.one, 0f).SetEase(Ease.OutBack).OnComplete(() =>{

                // コンポーネント側を開く(情報の最新化を行う)
                Controller.Open(null,0f);

                if(callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// UI表示終了
        /// </summary>
        /// <param name="callback"></param>
        public void Close(Action callback = null, bool isOnlyClose = false)
        {
            // Inside OnComplete the order is fixed: AfterCloseProcess runs first (unless
            // isOnlyClose is set), then the caller's callback, then deactivation. A cancel
            // therefore restores filters before the end callback sees them.
            RectWindow.DOScale(Vector2.zero, 0f).SetEase(Ease.OutQuart).OnComplete(() =>{

                if(! isOnlyClose)
                    AfterCloseProcess();

                if(callback != null)
                {
                    callback();
                }

                gameObject.SetActive(false);
            });
        }
        
        public override GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// フィルタが保存されて抜けたかどうか？
        /// このメソッドは　OnClickSaveAsObservable と OnClickResetAsObservable で呼ばれるようにする
        /// </summary>
        /// <returns></returns>
        public bool IsFilterSaved()
        {
            // Returns the flag as left by the most recent FinalizeProcess or ReInitialize. Reading
            // it does not change it.
            return IsSaved;
        }

        /// <summary>
        /// 一度だけ登録するメソッド。
        /// </summary>
        private void RegisterRelation(){
            // 画面右下ボタン：ウィンドウクローズ
            m_BtnBack
                .OnClickAsObservable()
                .Subscribe( _ => {
                    // Back counts as a cancel, so closing restores the filter snapshot.
                    FinalizeProcess(false);
                })
                .AddTo(this);

            // フィルタ決定
            OnClickSaveAsObservable = m_BtnDecide
                .OnClickAsObservable();

            // The same click stream is exposed for outside subscribers and also drives the save
            // here. The reset stream is only exposed, with no subscriber inside this class.
            OnClickSaveAsObservable
                .Subscribe( _ => {
                    SaveProcess();
                })
                .AddTo(this);
            
            // フィルタリセット
            OnClickResetAsObservable = m_BtnReset
                .OnClickAsObservable();
        }

        /// <summary>
        /// 初期化を抜けた時のセットアップ内容
        /// ・外タップ
        /// ・DeckFilterInfo情報の操作（ウィンドウ表示中に消えることが想定されるため）
        /// ・入力反応復帰
        /// </summary>
        private void Setup(){

            // 外タップ
            var edit = GameObject.FindObjectOfType<DeckEditCommonUIController>();
            // The outside-tap handler is registered only when a DeckEditCommonUIController exists
            // in the scene. Otherwise outside taps do nothing here.
            if(edit != null)
                edit.SetEventOnClickOutsideWindow(()=>{
                    DeckEditHelper.PlaySEBackButton();
                    FinalizeProcess(false);
                });

            // 0番目を更新する（仮保存する）
            DeckFilterInfo.Instance.SaveTemporaryFilters();
            
            // 入力許可
            m_CanvasGroup.interactable = true;
            // Input is re-enabled only after the temporary snapshot has been taken, so every edit
            // starts from a saved state.
            m_PanelBlockRaycast.SetActive(false);
        }

        /// <summary>
        /// 保存もしくは和え込みを行って、処理を抜ける際の処理
        /// </summary>
        /// <param name="isSave"></param>
        private void FinalizeProcess(bool isSave){
            Debug.Log("FinalizeProcess");
            // The flag is set before Close so that AfterCloseProcess, which runs in Close's
            // completion, sees whether to restore.
            IsSaved = isSave;

            Close(()=>{
                // Runs after the restore step and before the window is deactivated.
                if(CallbackEnd != null)
                    CallbackEnd();
            });

        }

        /// <summary>
        /// ウィンドウ閉じた時の処理
        /// </summary>
        private void AfterCloseProcess(){
            // 外タップ
            var edit = GameObject.FindObjectOfType<DeckEditCommonUIController>();
            // Clears the outside-tap handler that Setup registered.
            if(edit != null)
                edit.SetEventOnClickOutsideWindow(null);

            // 抜ける時にフィルタが外部で変更されたら元に戻しておく(キャンセルした場合)
            if(! IsSaved){
                // On a cancel, the filters go back to the snapshot taken in Setup.
                DeckFilterInfo.Instance.ReturnTemporaryFilters();
            }
        }

        #endregion
    }
}
