/*
 * Drives the deck-edit scene, which holds two screens side by side under one sliding root: the
 * card-select editor and the deck viewer. StartProcess plays the BGM and resets the static save
 * state in DeckSaveProcessController. It then builds both screens from prefabs, wires the viewer's
 * actions and the common UI's buttons to the editor, initializes both screens in parallel, and
 * fades in with white. ToDeckView and ToCardSelect switch screens by sliding the root horizontally
 * while input is blocked, and carry the mascot object across so it stays on the new screen.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UniRx;
using Alralin;
using General;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using General.MascotActis;
using Alralin.Modules.Managers;
using DeckEdit;

namespace DeckEdit
{
    public class DeckEditRootController : SingletonMonoBehaviour<DeckEditRootController>
    {
        /// <summary>
        /// EditRootのルート
        /// </summary>
        [SerializeField]
        RectTransform m_Root;

        /// <summary>
        /// CanvasGroup
        /// </summary>
        [SerializeField]
        CanvasGroup m_CanvasGroup;

        MascotActisCreator actis;

        /// <summary>
        /// デッキエディットプレハブ
        /// </summary>
        [SerializeField]
        GameObject m_DeckEditPrefab;

        /// <summary>
        /// デッキエディットマネージャー
        /// </summary>
        DeckEditManager DeckEdit { get; set; }

        /// <summary>
        /// デッキビュー
        /// </summary>
        [SerializeField]
        GameObject m_DeckViewerPrefab;

        /// <summary>
        /// デッキビューコントローラー
        /// </summary>
        ADeckViewController DeckViewer { get; set; }

        /// <summary>
        /// UI要素(共通)
        /// </summary>
        [SerializeField]
        DeckEditCommonUIController CommonUI;

        /// <summary>
        /// 画面の横幅
        /// </summary>
        [SerializeField]
        float m_Width = 1920;

        /// <summary>
        /// アニメーション時間
        /// </summary>
        [SerializeField]
        float m_AnimTime = 0.5f;

        /// <summary>
        /// サウンド
        /// </summary>
        [SerializeField]
        CriAtomSource m_BGM;

        /// <summary>
        /// シーン開始
        /// </summary>
        public void StartProcess()
        {
            // 音楽再生
            SoundObjectManager.Instance.PlayBGM(m_BGM.cueName);

            // Resets the static button list and editing flag shared by every
            // DeckSaveProcessController; this has to run before any of them is initialized, since
            // their Initialize adds to that list.
            DeckSaveProcessController.Init();

            // 初期化
            Observable.FromCoroutine(() => Initialize()).StartAsCoroutine(_ =>
            {
                // Runs only after Initialize and everything it waits on has finished, so the fade
                // reveals both screens already built.
                SingletonMonoBehaviour<FadeManager>.Instance.SetColor(Color.white);
                SingletonMonoBehaviour<FadeManager>.Instance.FadeReset(true);
                SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f);
            });
        }

        /// <summary>
        /// デッキ閲覧画面に切り替え
        /// </summary>
        public void ToDeckView(bool isRebuild)
        {
            // Puts the viewer first among its siblings so it is drawn beneath the editor while the
            // slide plays, since later siblings render on top.
            DeckViewer.transform.SetAsFirstSibling();
            var actis = FindObjectOfType<MascotActisCreator>();

            // Input stays blocked until the root slide completes; the ChangeScene callback turns
            // it back on.
            ChangeEnabledInteractable(false);

            DeckEdit.Close();
            DeckViewer.PreOpen(UserDeckDataManager.Instance.CurrentDeckData, isRebuild, null);
            DeckViewer.Open();
            // Sliding the root to -m_Width brings the viewer, which sits at +m_Width inside the
            // root, to screen x 0: with m_Width 1920 the root goes to -1920 and the viewer at 1920
            // within it lands on screen.
            ChangeScene(false, () =>
            {
                ChangeEnabledInteractable(true);
            });
            if (actis != null)
            {
                // The mascot is tweened toward +m_Width while the root moves the other way, then
                // reparented into the viewer's first child and put last so it draws on top;
                // assigning transform.parent keeps its world position.
                MoveActisAtChangeScene(actis.GetComponent<RectTransform>(), false, () =>
                 {
                     actis.transform.parent = DeckViewer.GetChildren().First().transform;
                     actis.transform.SetAsLastSibling();
                 });
            }
        }

        /// <summary>
        /// カードセレクト画面に切り替え
        /// </summary>
        public void ToCardSelect()
        {
            var actis = FindObjectOfType<MascotActisCreator>();
            if (actis != null)
            {
                // The mascot is moved into the editor's first child before the slide starts, at
                // sibling index 1 rather than last.
                actis.transform.parent = DeckEdit.GetChildren().First().transform;
                actis.transform.SetSiblingIndex(1);
            }
            ChangeEnabledInteractable(false);

            DeckEdit.Open();
            // Moving the root back to x 0 shows the editor; the viewer is closed only after the
            // slide, so it stays visible while it moves out.
            ChangeScene(true, () =>
            {
                DeckViewer.Close();
                ChangeEnabledInteractable(true);
            });

            if (actis != null)
            {
                MoveActisAtChangeScene(actis.GetComponent<RectTransform>(), true, () =>
                 {
                     // After the mascot tween ends, the editor is put first among its siblings,
                     // reversing the order ToDeckView set.
                     DeckEdit.transform.SetAsFirstSibling();
                 });
            }
        }

        #region Private Method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        IEnumerator Initialize()
        {
            // デッキ情報の取得
            int deckId = PlayerPrefs.GetInt(DeckEditDefine.KEY_LOAD_DECK_ID);
            // PlayerPrefs.GetInt returns 0 when the key is missing, so deckId is 0 in that case.
            Debug.Log("DebugEditRoot deckId:" + deckId);

            UserDeckDataManager.Instance.Load(deckId, GAME_TYPE.NORMAL);

            // プレハブの取得
            DeckEdit = m_Root.gameObject.CreateAddChild(m_DeckEditPrefab).GetComponent<DeckEditManager>();
            // Both prefabs are created under m_Root so one slide of the root moves them together;
            // the viewer is then shifted right by m_Width with a zero-length tween.
            DeckViewer = m_Root.gameObject.CreateAddChild(m_DeckViewerPrefab).GetComponent<ADeckViewController>();

            // デッキビューを右に配置
            DeckViewer.GetComponent<RectTransform>().DOAnchorPosX(m_Width, 0f);
            yield return Observable.FromCoroutine(() => Setup()).StartAsCoroutine();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        IEnumerator Setup()
        {
            // 処理を登録
            DeckEdit.OnEventChangeView += ToDeckView;
            // The viewer's actions call straight into the editor: returning to card select, copy,
            // paste, the rebuild flag, clearing the deck and leaving the scene.
            DeckViewer.SetActionChangeView(ToCardSelect);
            DeckViewer.SetActionCopyDeck(DeckEdit.CopyDeck);
            DeckViewer.SetActionPasteDeck(DeckEdit.PasteDeck);
            DeckViewer.SetActionChangeIsNeedRebuild(DeckEdit.PreOpen);
            DeckViewer.SetActionClearDeck(DeckEdit.ClearDeck);
            DeckViewer.SetActionBackSceneProcess(DeckEdit.BackScene);

            // UI系の設定
            yield return Observable.FromCoroutine(() => CommonUI.Initialize(UserDeckDataManager.Instance.CurrentDeckData)).
                StartAsCoroutine(_ =>
                {
                    // These button handlers are registered only once CommonUI.Initialize has
                    // finished with the current deck data.
                    CommonUI.SetActionOnClickBackButton(() =>
                    {
                        DeckEdit.BackButtonProcess();
                    });
                    CommonUI.SetActionOnClickAgentCustomizePanel(() =>
                    {
                        DeckEdit.CallAgentCustomize();
                    });
                });

            // 各画面の初期化
            yield return Observable.Merge(
                Observable.FromCoroutine(() => InitializeDeckViewer()),
                Observable.FromCoroutine(() => DeckEdit.Initialize())).
                StartAsCoroutine();
        }

        /// <summary>
        /// デッキビューの初期化
        /// </summary>
        /// <returns></returns>
        IEnumerator InitializeDeckViewer()
        {
            // デッキ情報の取得
            int deckId = PlayerPrefs.GetInt(DeckEditDefine.KEY_LOAD_DECK_ID);
            // A deck id equal to INVALID_DECK_ID means no saved deck, so the viewer gets a null
            // deck; otherwise the normal deck with that id is loaded from user data.
            IDeck deck = deckId == DeckEditDefine.INVALID_DECK_ID ? null : Alralin.Modules.Managers.UserDataManager.Instance.LoadDeck(UserDeckType.Normal, deckId);

            // The viewer is closed as soon as its setup ends, since the scene opens on the editor;
            // this runs in parallel with DeckEdit.Initialize, and Setup waits for both.
            yield return Observable.FromCoroutine(() => DeckViewer.Initialize(
                    new PlayerDeckInfo(Alralin.Modules.Managers.UserDataManager.Instance.User, deck), null)).StartAsCoroutine(_ =>
            {
                DeckViewer.Close();
            });
        }

        /// <summary>
        /// 画面の切り替え
        /// </summary>
        void ChangeScene(bool isDeckEdit, Action callback, float time = 0.5f)
        {
            // 移動
            SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kDialogOpen);
            // isDeckEdit true moves the root to 0 so the editor is on screen, false moves it to
            // -m_Width so the viewer is; the tween lasts m_AnimTime.
            m_Root.DOAnchorPosX(isDeckEdit ? 0 : -m_Width, m_AnimTime).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 画面変更時のActis移動
        /// </summary>
        /// <param name="isDeckEdit">デッキエディット画面ならtrue</param>
        /// <param name="callback">コールバック</param>
        /// <param name="time">アニメーション時間(Default:0.5秒)</param>
        void MoveActisAtChangeScene(RectTransform actis, bool isDeckEdit, Action callback, float time = 0.5f)
        {
            // 移動
            actis.DOAnchorPosX(isDeckEdit ? 0 : m_Width, m_AnimTime).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 操作のon/off
        /// </summary>
        /// <param name="isEnabled">操作の有効化</param>
        void ChangeEnabledInteractable(bool isEnabled)
        {
            // With blocksRaycasts off, nothing under this CanvasGroup receives pointer clicks,
            // which keeps buttons from firing mid-transition.
            m_CanvasGroup.blocksRaycasts = isEnabled;
        }

        #endregion
    }
}
