/*
 * Drives the deck list screen's buttons, its mask panel and its title image. Start wires the back
 * button, and connects the delete and rename buttons to the scene's DeckListController. It also
 * watches DeckDragManager's delete-mode and rename-mode flags. Whenever either flag changes,
 * SelectDeckProcess shows or hides the mask and picks the title sprite; while the mask is shown,
 * the back button acts as a tap on the mask.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using General;
using System.Linq;
using System;
using System.Collections.Generic;
using UniRx;

namespace DeckEdit
{
    /// <summary>
    /// デッキリスト画面の操作を管理するクラス
    /// </summary>
    public class DeckListUIManager : MonoBehaviour
    {
        [SerializeField] Button editDeckNameButton;
        [SerializeField] Button deckDeleteButton;
        [SerializeField] Button goTopButton;
        [SerializeField] GameObject maskPanel;
        [SerializeField] DeckListTitleChange titleChange;

        /// <summary>
        /// Mirrors the mask's active state so OnClickBackButton knows which way to route a back
        /// press.
        /// </summary>
        private bool isMaskPanelEnabled;

        [Serializable]
        public class TitleSprites
        {
            public enum TitleType
            {
                Normal,
                EditName,
                Delete
            }
            public TitleType type;
            public Sprite sprite;
        }

        [Serializable]
        public class DeckListTitleChange
        {
            [SerializeField] Image m_Title;
            [SerializeField] List<TitleSprites> m_Sprites;
            public void ChangeTitle(TitleSprites.TitleType type)
            {
                // Takes the first entry of the requested type. With no such entry, target is null
                // and reading its sprite throws, so m_Sprites needs one entry for each type used.
                var target = m_Sprites.Where((tmp) => tmp.type == type).FirstOrDefault();
                m_Title.sprite = target.sprite;
            }
        }

        void Start()
        {
            goTopButton.OnClickAsObservable().Subscribe(delegate (UniRx.Unit _)
            {
                OnClickBackButton();
            });

            // ObserveEveryValueChanged also emits the starting value, so SelectDeckProcess runs
            // once at start for each flag; after that, the mask follows whichever flag changed
            // last.
            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isDeleteMode)
                .Subscribe(isSelectingDeck =>
                {
                    SelectDeckProcess(isSelectingDeck);
                }).AddTo(this);

            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isEditDeckNameMode)
                .Subscribe(isSelectingDeck =>
                {
                    SelectDeckProcess(isSelectingDeck);
                }).AddTo(this);

            // Found once at start and captured by both button handlers.
            DeckList.DeckListController controller = FindObjectOfType<DeckList.DeckListController>();
            deckDeleteButton.OnClickAsObservable().Subscribe(delegate (UniRx.Unit _)
            {
                controller.SetupConfirmDialog(DeckList.ACTION_TYPE.DELETE_DECK);
            }).AddTo(this);
            editDeckNameButton.OnClickAsObservable().Subscribe(delegate (UniRx.Unit _)
            {
                controller.SetupConfirmDialog(DeckList.ACTION_TYPE.EDIT_DECK_NAME);
            }).AddTo(this);
        }

        /// <summary>
        /// 各ボタンが押下可能か
        /// </summary>
        public void SetEnableButtons(bool isEnable)
        {
            // The delete button is left as it is.
            editDeckNameButton.enabled = isEnable;
            goTopButton.enabled = isEnable;
        }
        /// <summary>
        /// マスクパネルの表示/非表示
        /// </summary>
        public void SelectDeckProcess(bool isEnabled)
        {
            maskPanel.SetActive(isEnabled);
            isMaskPanelEnabled = isEnabled;
            // Disabled gives Normal; enabled gives Delete when delete mode is on and EditName
            // otherwise. For example, rename mode on with delete mode off shows EditName.
            TitleSprites.TitleType type = isEnabled ? SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isDeleteMode ? TitleSprites.TitleType.Delete : TitleSprites.TitleType.EditName : TitleSprites.TitleType.Normal;
            titleChange.ChangeTitle(type);
        }

        public void SetEventOnClickMaskPanel(UnityEngine.Events.UnityAction callback)
        {
            Button button = maskPanel.GetComponent<Button>();
            // Clearing first leaves exactly one listener, so the back button's Invoke runs only
            // the latest callback.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(callback);
        }

        /// <summary>
        /// タイトルへ戻るボタン（戻るボタン）
        /// </summary>
        private void OnClickBackButton()
        {
            if (isMaskPanelEnabled)
            {
                Button button = maskPanel.GetComponent<Button>();
                button.onClick.Invoke();
            }
            else
            {
                FadeManager.Instance.SetColor(new Color(255, 255, 255, 0));
                // Fades out over 0.2 seconds and loads the top scene only once the fade finishes.
                FadeManager.Instance.FadeOut(0.2f, () =>
                {
                    AssetLoader.Instance.LoadScene(DeckEditDefine.SCENE_NAME_TOP_SCENE, false).Subscribe().AddTo(this);
                });
            }
        }
    }
}
