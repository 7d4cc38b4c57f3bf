/*
 * Runs the deck-list tutorial and keeps its progress in PlayerPrefs under two deck-list keys and
 * one deck-edit key, where a value of 1 means complete. Initialize reads these keys and chooses
 * between skipping, resuming after deck edit, and playing the first or second deck-list part.
 * OpenTutorialWindow and OpenActisWindow create panels under canvas and store UIManager and
 * ActisWindow. SetupSampleDeck, EndSampleDeck and _CompleteTurtorial rely on those stored panels,
 * so the windows must be opened first. Completion writes its key, destroys both windows, then
 * selects the first deck or calls CallbackEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using UniRx.Triggers;
using UniRx;
using SystemTutorial;
using DeckList;
using DeckEdit;

namespace DeckList
{
    /// <summary>
    /// デッキリスト講習を管理するクラス
    /// 
    /// デッキリストは、
    /// 独立しているシーン。
    /// デッキ編集からの講習復帰もあり、複数人EPが存在する為、少々処理が分岐している。
    /// 
    /// このクラスでは、主に
    /// 
    /// デッキ編集シーンから来た時、戻った時の処理や、
    /// シーン全体に関わる講習演出を管理する。
    /// </summary>
    public class DeckListTutorialManager : SingletonMonoBehaviour<DeckListTutorialManager>, ITutorialManager
    {
        #region Sequence ID

        /// <summary>サンプルデッキが存在するSequenceID</summary>
        private static readonly int SEQUENCE_ID_SAMPLE_DECK = 9;

        #endregion

        #region field

        [SerializeField] private GameObject canvas;
        [SerializeField] private GameObject actisWindow;
        [SerializeField] private GameObject tutorialUIPanel;
        [SerializeField, Tooltip("2個目の講習用のUI管理（デッキ編集画面の講習から戻ってきた続き）")]
        private GameObject tutorialUIPanel_2;
        [SerializeField, Tooltip("デッキ編集初回機能講習途中の状態で入ってきた場合")]
        private GameObject tutorialUIPanel_PlayingDeckEdit;

        /// <summary>
        /// Stored by Initialize; called on the skip path and when the second part completes.
        /// </summary>
        private Action CallbackEnd { get; set; }

        private TutorialUIManager UIManager { get; set; }
        private ActisWindow ActisWindow { get; set; }

        #region デッキリスト専用

        [SerializeField, Tooltip("サンプルデッキオブジェクトのプレハブ")]
        private GameObject m_PrefabSampleDeck;
        private SelectSampleDeckWindow SampleDeckWindow { get; set; }

        #endregion

        /// <summary>
        /// Holds the touch subscription made by EndSampleDeck, so its own callback can dispose it.
        /// </summary>
        private IDisposable Disposable { get; set; }

        #endregion

        #region Public functions/ITutorialManager

        /// <summary>
        /// True when either deck-list key is missing or set to 0. Example: key 1 set to 1 and key 2
        /// missing gives true. The deck-edit key is not checked here.
        /// </summary>
        public bool IsHaveTutorial()
        {
            return !PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST)
            || !PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2)
            || PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) && PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) == 0
            || PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2) && PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2) == 0;
        }

        public void Initialize()
        {
            // Only the overload taking two callbacks starts the tutorial; this one always throws.
            throw new Exception("Invalid Function");
        }

        public void Initialize(Action<bool> callbackInitializeEnd, Action callbackEnd)
        {
            var isComplete1 = PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST)
             && PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) == 1;
            var isComplete2 = PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2)
             && PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2) == 1;
            var isCompleteDeckList = PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT)
             && PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKEDIT) == 1;
            var isAlreadyCompleted = DeckEditHelper.IsDeckEditTutorialEnd();
            CallbackEnd = callbackEnd;

            // This reads as (all three complete) or isAlreadyCompleted. Checked case by case,
            // every key combination reaches exactly one branch, so callbackInitializeEnd is called
            // once in each.
            if (isComplete1 && isComplete2 && isCompleteDeckList || isAlreadyCompleted)
            {
                callbackInitializeEnd(false);
                CallbackEnd();
            }
            else if (isComplete1 && isCompleteDeckList == false)
            {
                // デッキ編集から戻って来た場合のみ、講習を再開する。
                ActisWindowSequenceManager.Instance.Initialize(
                    DeckEditDefine.KEY_TABLE_NAME_DECKLIST_PLAYING_DECKEDIT);
                // Part 1 is done but deck edit is not, so the panel for resuming from deck edit is
                // used.
                OpenTutorialWindow(DeckEditDefine.KEY_TABLE_NAME_DECKLIST_PLAYING_DECKEDIT, tutorialUIPanel_PlayingDeckEdit);
                callbackInitializeEnd(true);
                OpenActisWindow(DeckEditDefine.KEY_TABLE_NAME_DECKLIST_PLAYING_DECKEDIT, actisWindow);
            }
            else if (isComplete1 == false || isComplete2 == false)
            {
                // Example: key 1 complete, deck edit complete and key 2 not complete gives the
                // second table and tutorialUIPanel_2.
                var tableName = isComplete1
                    ? DeckEditDefine.KEY_TABLE_NAME_DECKLIST_2
                    : DeckEditDefine.KEY_TABLE_NAME_DECKLIST;
                ActisWindowSequenceManager.Instance.Initialize(tableName);
                OpenTutorialWindow(tableName, isComplete1 ? tutorialUIPanel_2 : tutorialUIPanel);
                // The sequence id is read after Initialize(tableName), and SetupStatus needs the
                // UIManager created just above. The Actis window opens only after SetupStatus
                // finishes.
                Observable.FromCoroutine(() => SetupStatus(ActisWindowSequenceManager.Instance.SequenceID))
                    .StartAsCoroutine(__ =>
                    {
                        callbackInitializeEnd(true);
                        OpenActisWindow(tableName, actisWindow);
                    });
            }
        }

        public void OpenTutorialWindow(string key, GameObject tutorialUIPanel)
        {
            var go = canvas.CreateAddChild(tutorialUIPanel, true);
            UIManager = go.GetComponent<TutorialUIManager>();
            if (UIManager != null)
            {
                UIManager.LoadSequenceUIObjectsFromChild();
            }
        }

        public void OpenActisWindow(string sequenceTableName, GameObject actisWindow)
        {
            var go = canvas.CreateAddChild(actisWindow, true);
            ActisWindow = go.GetComponent<ActisWindow>();
            // The sequence table is initialized here as well, so the window starts on the table
            // named by the caller.
            ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);
            ActisWindow.Initialize();
        }

        public void OpenTutorialWindow() { }

        public void CompleteTurtorial()
        {
            // Completes part 1 if its key is missing or 0, otherwise part 2, so successive calls
            // move through the two parts in order.
            this._CompleteTurtorial(
                !PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) ||
                PlayerPrefs.HasKey(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) &&
                PlayerPrefs.GetInt(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST) == 0
                    ? DeckEditDefine.KEY_IS_COMPLETE_DECKLIST
                    : DeckEditDefine.KEY_IS_COMPLETE_DECKLIST_2);
        }

        public void CompleteTurtorialPlayingDeckEdit()
        {
            // The resume path always marks part 1, which leads to SelectDeck rather than
            // CallbackEnd.
            this._CompleteTurtorial(DeckEditDefine.KEY_IS_COMPLETE_DECKLIST);
        }

        #endregion


        #region Privete Functions

        /// <summary>サンプルデッキをセットアップする</summary>
        public void SetupSampleDeck()
        {
            // The Actis sequence advances only after the sample deck window has finished
            // initializing.
            Observable.FromCoroutine(() => _SetupSampleDeck()).StartAsCoroutine(__ =>
            {
                ActisWindow.NextSequence();
            });
        }

        /// <summary>サンプルデッキを終了する</summary>
        public void EndSampleDeck()
        {
            SampleDeckWindow.Open();
            // The 30-frame wait keeps a touch that is already in progress from closing the window
            // at once.
            Observable.TimerFrame(30)
                .Subscribe(l =>
                {
                    // Skip(1) drops the first value, so any later change in touch state, press or
                    // release, closes the window. Disposable is assigned before any later change
                    // can arrive.
                    Disposable = this.ObserveEveryValueChanged(_ => InputUtility.IsTouch())
                        .Skip(1)
                        .Subscribe(_ =>
                        {
                            if (Disposable != null)
                                Disposable.Dispose();
                            if (SampleDeckWindow != null)
                                Destroy(SampleDeckWindow.gameObject);
                            ActisWindow.NextSequence();
                        });
                }).AddTo(this);
        }

        /// <summary>講習からの復帰時、ステータスをセットアップする</summary>
        private IEnumerator SetupStatus(int SequenceID)
        {
            // Waits 30 frames before and after the setup, so the panel is settled when the Actis
            // window opens.
            yield return Observable.TimerFrame(30).StartAsCoroutine();

            // 初期化
            if (SequenceID == SEQUENCE_ID_SAMPLE_DECK)
            {
                yield return Observable.FromCoroutine(() => _SetupSampleDeck()).StartAsCoroutine();
            }

            yield return Observable.TimerFrame(30).StartAsCoroutine();
        }

        /// <summary>サンプルデッキをセットアップする</summary>
        private IEnumerator _SetupSampleDeck()
        {
            var go = UIManager.gameObject.CreateAddChild(m_PrefabSampleDeck, false);
            // As the first sibling it is drawn behind the other tutorial UI children.
            go.transform.SetAsFirstSibling();
            SampleDeckWindow = go.GetComponent<SelectSampleDeckWindow>();
            yield return Observable.FromCoroutine(() => SampleDeckWindow.Initialize(agentId => { })).StartAsCoroutine();
        }

        /// <summary>講習終了</summary>
        private void _CompleteTurtorial(string key)
        {
            // Saved at once, so progress survives if the app closes before the scene ends.
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
            ActisWindow.DestroyThis();
            if (UIManager)
                Destroy(UIManager.gameObject);
            // Finishing part 1 selects a deck and does not call CallbackEnd; CallbackEnd is called
            // only for the other key.
            if (key == DeckEditDefine.KEY_IS_COMPLETE_DECKLIST)
            {
                SelectDeck();
            }
            else
            {
                if (CallbackEnd != null) CallbackEnd();
            }
        }

        /// <summary>先頭のデッキ選択</summary>
        private void SelectDeck()
        {
            var decks = Alralin.Modules.Managers.UserDataManager.Instance.LoadDecks(Alralin.Modules.Data.Enums.UserDeckType.Normal);
            // Relies on at least one Normal deck existing, since index 0 is read.
            DeckListController.Instance.SelectDeck(decks.Decks[0].DeckId);
        }

        #endregion
    }
}
