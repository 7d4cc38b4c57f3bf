/*
 * Drives the tutorial character's message window through the step list held by the
 * ActisWindowSequenceManager singleton. Initialize places the window at the recorded vertical slot
 * and plays the current step. Each step may slide the window, type out a message, swap tutorial UI
 * objects keyed by step number, and fire animator triggers. Unless a step is force-controlled, one
 * mouse-up advances through NextSequence, which closes the window after the last step; quitting
 * midway saves progress.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using DG.Tweening;
using General;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using Ease = DG.Tweening.Ease;

namespace SystemTutorial
{
    public class ActisWindow : MonoBehaviour
    {
        /// <summary> メッセージウィンドウやキャラクターを格納するオブジェクト </summary>
        [SerializeField]
        private GameObject window;

        [SerializeField]
        private GameObject actis;

        /// <summary> 表示するメッセージ </summary>
        [TooltipAttribute("左右反転用のメッセージウィンドウ")]
        [SerializeField]
        private GameObject[] messageTextObjects;

        /// <summary> メッセージを表示する </summary>
        private GameObject messageTextObject;

        /// <summary>
        /// Handed unchanged to TextAnimationManager.Play each time a message starts; the inspector
        /// slider limits it to 0 through 1.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float textAnimationSpeed = 0.05f;

        /// <summary> 左右に表示される位置 </summary>
        [SerializeField]
        private List<RectTransform> XPositions;

        /// <summary> 上下に表示される位置 </summary>
        [SerializeField]
        private List<RectTransform> YPositions;

        /// <summary>
        /// Element 0 alone gets the Touched trigger when a message step is left, while every
        /// element gets In and Out triggers.
        /// </summary>
        [SerializeField]
        private Animator[] messageWindowAnimators;

        [SerializeField]
        private Animator charactorAnimator;
    
        /// <summary>
        /// Found in the scene by Initialize and may stay null, so each use below checks for null
        /// first.
        /// </summary>
        private TutorialUIManager uiManager;

        [SerializeField]
        private CharactorAnimationHandlerManager charactorAnimationHandlerManager;
        /// Actisのアニメーションが終了した時に、それぞれのアニメーションのアクションを取るために必要な値
        /// アニメーションの後でゲーム開始する場合や、グループ追加ボタンを押せるようにする場合に使用します
        public CharactorAnimationHandlerManager CharactorAnimationHandlerManager
        {
            get { return charactorAnimationHandlerManager; }
        }

        /// <summary>
        /// Must run before the other methods, because it sets uiManager and messageTextObject; the
        /// manager's table must already be loaded, since PlaySequence reads the current step.
        /// </summary>
        public void Initialize()
        {
            uiManager = FindObjectOfType<TutorialUIManager>();
            messageTextObject = messageTextObjects[0];
            // Snaps without animation to the last recorded slot, so a resumed tutorial reopens
            // where it stopped; the enum value is the index, e.g. MIDDLE (1) picks the second
            // entry of YPositions.
            window.transform.localPosition = new Vector3(
                window.transform.localPosition.x,
                YPositions[(int)ActisWindowSequenceManager.Instance.WindowPositionY].localPosition.y,
                window.transform.localPosition.z);
            window.SetActive(true);
            PlaySequence();
        }

        public void NextSequence()
        {
            if (ActisWindowSequenceManager.Instance.IsSequenceEnd())
            {
                DestroyWindow();
            }
            else
            {
                // Read before the index moves, so the Touched trigger depends on the step being
                // left, not the one about to play.
                string message = ActisWindowSequenceManager.Instance.GetSequence().message;
        
                ActisWindowSequenceManager.Instance.NextSequence();

                if (message != string.Empty)
                {
                    messageWindowAnimators[0].SetTrigger("Touched");
                }

                PlaySequence();
            }
        }

        private void PlaySequence()
        {
            ActisWindowSequence sequence = ActisWindowSequenceManager.Instance.GetSequence();
            float yPosition = 0.0f;
            ActisWindowSequence.Y y = sequence.GetY();
            // NONE leaves the window in place and keeps the previously recorded slot for saving.
            if (y != ActisWindowSequence.Y.NONE)
            {
                yPosition = YPositions[(int) y].position.y;
                ActisWindowSequenceManager.Instance.RecordWindowYPosition(sequence.GetY());
                if (window.transform.localPosition.y - yPosition != 0)
                {
                    Ease yAnimationEaseType = sequence.GetYAnimationEaseType();
                    // Unset means SetEase is not called, leaving DOTween's default ease in effect.
                    if (yAnimationEaseType == Ease.Unset)
                    {
                        window.GetComponent<RectTransform>().DOMoveY(yPosition, sequence.duration);
                    }
                    else
                    {
                        window.GetComponent<RectTransform>().DOMoveY(yPosition, sequence.duration).SetEase(yAnimationEaseType);
                    }
                }

            }

            //  テキストウィンドウ表示だったら
            if (sequence.message != string.Empty)
            {
                messageTextObject.SetActive(true);
                // Takes the first Text under this component and blanks it, so the previous message
                // does not show before typing starts.
                Text text = this.GetComponentInChildren<Text>();
                text.text = string.Empty;
                text.gameObject.SetActive(true);
                // For a tap-advanced step, the click listener is attached only after the
                // OnComplete stream completes plus 0.1 second, so a tap during typing cannot skip
                // ahead; Take(1) allows one advance, and Select plays the touch sound as a side
                // effect.
                TextAnimationManager.Play(text, sequence.message, textAnimationSpeed);

                //  表送りだったら
                if (!sequence.isForceControll)
                {
                    //  テキスト表示完了時に
                    TextAnimationManager.OnComplete.Delay(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => { }, () =>
                    {
                        //  テキストオブジェクトをクリックアクションを登録する
                        messageTextObject
                            .UpdateAsObservable()
                            .Where(__ => Input.GetMouseButtonUp(0))
                            .Select(__ => SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch))
                            .Take(1)
                            .Subscribe(__ => NextSequence());
                    });
                }
            }
            //  テキストウィンドウを消すだけだったら
            else
            {
                // The listener below uses this component's Update stream, because Update does not
                // run on the now inactive message object.
                messageTextObject.SetActive(false);

                //  表送りだったら
                if (!sequence.isForceControll)
                {
                    this.UpdateAsObservable()
                        .Where(_ => Input.GetMouseButtonUp(0))
                        .Select(_ => SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch))
                        .Take(1)
                        .Subscribe(_ => NextSequence());
                }
            }

            // Step numbers double as UI object keys: at SequenceID 3 the object keyed "2" is
            // hidden and "3" is shown; ID 0 has no predecessor to hide.
            if (uiManager != null && ActisWindowSequenceManager.Instance.SequenceID > 0)
            {
                //  1つ前のアニメーションを停止する
                if (uiManager.ContainsKey((ActisWindowSequenceManager.Instance.SequenceID - 1).ToString()))
                {
                    uiManager.GetObject((ActisWindowSequenceManager.Instance.SequenceID - 1).ToString())
                        .SetActive(false);
                }
            }

            //  現在のアニメーションを再生する
            if (uiManager != null && uiManager.ContainsKey(ActisWindowSequenceManager.Instance.SequenceID.ToString()))
            {
                uiManager.GetObject(ActisWindowSequenceManager.Instance.SequenceID.ToString()).SetActive(true);
            }

            //  Actisアニメーションを再生する
            if (!string.IsNullOrEmpty(sequence.charactorAnimationTriggerName))
            {
                // In and Out also drive the window animators, so the window enters and leaves with
                // the character; other trigger names reach only the character.
                if (sequence.charactorAnimationTriggerName == "In" || sequence.charactorAnimationTriggerName == "Out")
                {
                    messageWindowAnimators.ForEach(animator => animator.SetTrigger(sequence.charactorAnimationTriggerName));
                }

                charactorAnimator.SetTrigger(sequence.charactorAnimationTriggerName);
            }
        }

        /// <summary> ウィンドウを閉じる </summary>
        public void DestroyWindow()
        {
            //  UIマネージャがRegisterされていた場合はUIが消える
            if (uiManager != null)
            {
                uiManager.AllOff();
            }

            // Only exit animations are played here; the GameObject stays until DestroyThis is
            // called.
            messageWindowAnimators.ForEach(animator => animator.SetTrigger("Out"));
            charactorAnimator.SetTrigger("Out");
            
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so uiManager can still be read after this
        /// object is destroyed.
        /// </summary>
        public void DestroyThis()
        {
            Destroy(gameObject);
            if (uiManager != null)
            {
                Destroy(uiManager.gameObject);
            }
        }
        
        /// <summary>
        /// On the last step nothing is written, so values saved earlier for this table stay as they
        /// were.
        /// </summary>
        void OnApplicationQuit()
        {
            if (ActisWindowSequenceManager.Instance.IsSequenceEnd())
            {
                return;
            }

            ActisWindowSequenceManager.Instance.Save();
        }
    }
}
