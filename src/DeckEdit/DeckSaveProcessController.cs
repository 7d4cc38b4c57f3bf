/*
 * Handles saving the current deck and the unsaved-changes prompt for the deck-edit screen.
 * Initialize hooks a save button and watches the current deck's agent, custom and name fields each
 * frame; any change after the first value sets a static editing flag shared by all instances.
 * Saving while not editing goes straight to UserDeckDataManager.Save; while editing, the deck is
 * checked for card count and card ownership and a yes/no dialog comes first. The back button
 * either leaves at once or, while editing, asks and passes the answer to the finalize callback.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Alralin;
using UnityEngine;
using Alralin.Modules.Data.Enums;
using UnityEngine.UI;
using System;
namespace DeckEdit
{
    using General;
    using Alralin.Modules.Managers;

    public class DeckSaveProcessController : MonoBehaviour
    {
        #region Property

        static List<Button> BtnSaveDecks { get; set; }

        /// <summary>
        /// Static, so it is shared across instances until Init resets it; the watchers set it to
        /// true, and only ChangedIsDeckEditing or Init can change it otherwise.
        /// </summary>
        static bool IsEditing { get; set; }

        /// <summary>
        /// セーブイベント
        /// </summary>
        Action EventOnCompleteSave { get; set; }

        /// <summary>
        /// 完了処理
        /// </summary>
        Action<bool> EventOnCompleteFinalize { get; set; }

        Action EventBackScene { get;set;}
        #endregion

        public static void Init()
        {
            // Replaces the list rather than clearing it, so buttons added before are dropped.
            BtnSaveDecks = new List<Button>();
            IsEditing = false;
        }

        #region Public Method
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="buttonSave">セーブボタン</param>
        /// <param name="eventOnCompleteSaveDialog">完了イベント</param>
        /// <param name="eventOnCompleteFinalizeDialog">完了イベント</param>
        /// <param name="eventBackScene">戻るイベント</param>
        public void Initialize(Button buttonSave, Action eventOnCompleteSaveDialog, Action<bool> eventOnCompleteFinalizeDialog, Action eventBackScene)
        {
            // Init has to have run first, since BtnSaveDecks stays null until then.
            BtnSaveDecks.Add(buttonSave);
            EventOnCompleteSave = eventOnCompleteSaveDialog;
            EventOnCompleteFinalize = eventOnCompleteFinalizeDialog;
            EventBackScene = eventBackScene;

            // セーブボタンのイベント
            buttonSave.OnClickAsObservable().Subscribe(xx =>
            {
                SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kDecide);
                // The subscription is bound to this component by AddTo and ends when it is
                // destroyed; the same holds for the three watchers below, whose Skip(1) drops the
                // value seen on the first check so only later changes mark the deck as edited.
                Save();
            }).AddTo(this);

            // デッキ情報編集中フラグのイベント処理ここから
            UserDeckData deckData = UserDeckDataManager.Instance.CurrentDeckData;

            // デッキデータのエージェントの更新
            this.ObserveEveryValueChanged(_ => deckData.agentID).
                Skip(1).Subscribe(agentID => ChangedIsDeckEditing(true)).AddTo(this);

            // デッキデータのカスタムの更新
            this.ObserveEveryValueChanged(_ => deckData.customID).
                Skip(1).Subscribe(customID => ChangedIsDeckEditing(true)).
                AddTo(this);

            // デッキ名を更新
            this.ObserveEveryValueChanged(_ => deckData.DeckName).
                Skip(1).Subscribe(DeckName => ChangedIsDeckEditing(true)).
                AddTo(this);
            // デッキ情報編集中フラグのイベント処理ここまで

        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public void BackButtonProcess()
        {
            // 編集中か
            if (IsEditing)
            {
                // The answer goes to EventOnCompleteFinalize, which decides what yes or no means;
                // nothing is saved or left here.
                DeckEditHelper.SetupDialogSelect(DeckEditDefine.TITLE_CONFIRM_BACK_SCENE, DeckEditDefine.MESSAGE_CONFIRM_BACK_SCENE, isYes =>
                {
                    if(EventOnCompleteFinalize != null)
                    {
                        EventOnCompleteFinalize(isYes);
                    }
                });
            }
            else
            {
                // No edits since load, so the scene is left without asking.
                EventBackScene();
            }

        }

        /// <summary>
        /// デッキ情報編集中フラグの更新
        /// </summary>
        /// <param name="isEditing">有効化</param>
        public void ChangedIsDeckEditing(bool isEditing)
        {
            IsEditing = isEditing;
        }

        /// <summary>
        /// 強制的にSave
        /// </summary>
        public void ForceSave()
        {
            Debug.Log("ForceSave");
            // Skips both the editing check and the regulation checks.
            SaveProcess();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 確認画面ありのセーブ処理
        /// </summary>
        void Save()
        {
            var cardIds = UserDeckDataManager.Instance.GetCardIds();
            var deckRegulationState = DeckRegulationState.Ok;
            string message_deck = string.Empty;
            // A deck whose id is still INVALID_DECK_ID is treated as new, so the title asks to
            // save a new deck; otherwise it asks to overwrite.
            string title = UserDeckDataManager.Instance.CurrentDeckData.deckID == DeckEditDefine.INVALID_DECK_ID ? DeckEditDefine.TITLE_CONFIRM_SAVE_NEW_DECK : DeckEditDefine.TITLE_CONFIRM_SAVE_OVERWRITE_DECK;
            if (!IsEditing)
            {
                // Nothing changed since load, so it saves at once with no dialog.
                SaveProcess();
            }
            else
            {
                // The assignments inside the condition record which check failed: the count check
                // runs first, and && skips the ownership check when it fails, so
                // deckRegulationState holds the first non-Ok result.
                if ((deckRegulationState = DeckRegulationCheckerFactry.CheckCardNum.Check(cardIds)) == DeckRegulationState.Ok &&
                    (deckRegulationState = DeckRegulationCheckerFactry.CheckCardIsHave.Check(cardIds)) == DeckRegulationState.Ok)
                {
                    message_deck = UserDeckDataManager.Instance.CurrentDeckData.deckID == DeckEditDefine.INVALID_DECK_ID ? DeckEditDefine.MESSAGE_CONFIRM_DECK_CREATE : DeckEditDefine.MESSAGE_CONFIRM_DECK_OVERWRITE;
                }
                else
                {
                    // On a failed check the dialog shows the error text in place of the
                    // confirmation, while a yes still leads to SaveProcess.
                    message_deck = DeckRegulationError.GetErrorText(deckRegulationState);
                }

                DeckEditHelper.SetupDialogSelect(title, message_deck, isYes =>
                {
                    if (isYes)
                    {
                        SaveProcess();
                    }
                });
            }
        }

        /// <summary>
        /// セーブ処理
        /// </summary>
        void SaveProcess()
        {
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            // The loading window stays open until this callback; on an exception it is only
            // closed, with no completion event, and on success CallbackSaveEnd closes it and
            // raises EventOnCompleteSave.
            UserDeckDataManager.Instance.Save(Exception =>
            {
                if (Exception != null)
                {
                    LoadingWindowManager.Instance.Close();
                }
                else
                {
                    CallbackSaveEnd();
                }
            });
        }

        /// <summary>
        /// セーブ処理の終了
        /// </summary>
        void CallbackSaveEnd()
        {
            LoadingWindowManager.Instance.Close();
            if (EventOnCompleteSave != null)
            {
                EventOnCompleteSave();
            }
        }
        #endregion
    }
}
