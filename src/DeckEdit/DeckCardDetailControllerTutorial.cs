/*
 * Shows a tutorial card-detail panel for the owned card whose art id equals m_CardId. Initialize
 * must run first, because Open and Close read ItemController, which is null before it. Initialize
 * instantiates the item prefab under m_RootObj at zero scale, loads the card into it, wires its
 * buttons and optionally opens it. Open and Close then scale that item up or down. The text and
 * create modes are kept here and pushed to the item controller whenever they change.
 */
using UnityEngine;
using DG.Tweening;
using General;
using System.Collections.Generic;
using System;
using UniRx;
using System.Collections;
using System.Linq;



namespace DeckEdit
{
    public class DeckCardDetailControllerTutorial : MonoBehaviour
    {
        [SerializeField] private GameObject m_PrefabItem;
        private ADeckCardDetailItemController ItemController;
        [SerializeField] private GameObject m_RootObj;
        [SerializeField] private int m_CardId;

        public System.Action EventChangeIsNeedRebuild { get; set; }
        public System.Action EventProcessEnd { get; set; }

        private bool IsFlavorTextMode { get; set; }
        private bool IsCardCreateMode { get; set; }
        private int ItemBaseListNo { get; set; }

        void Start()
        {
            // Plays the dialog-open cue from the common sound manager when the component starts,
            // independently of when Open runs.
            SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen);
        }

        public void Open(bool isImmediate = false, Action callback = null)
        {
            UnityEngine.RectTransform rectTransform = ItemController.gameObject.GetComponent<UnityEngine.RectTransform>();
            // Without a RectTransform nothing animates and the callback is never invoked.
            if (rectTransform != null)
            {
                if (isImmediate)
                {
                    rectTransform.DOScale(UnityEngine.Vector3.one, 0).OnComplete(() =>
                    {
                        callback?.Invoke();
                    });
                }
                else
                {
                    // Snaps to 70% in 0.01 s, then grows to full size over 0.5 s. SetEase is
                    // called on the sequence that Append returns, so OutQuart eases the sequence
                    // as a whole rather than each step.
                    Sequence seq = DOTween.Sequence();
                    seq.Append(rectTransform.DOScale(new UnityEngine.Vector2(0.7f, 0.7f), 0.01f)).SetEase(Ease.OutQuart);
                    seq.Append(rectTransform.DOScale(UnityEngine.Vector3.one, 0.5f)).SetEase(Ease.OutQuart);
                    seq.OnComplete(() =>
                    {
                        callback?.Invoke();
                    });
                    seq.Play();
                }
            }
        }

        public void Close(bool isImmediate = false, Action callback = null)
        {
            UnityEngine.RectTransform rectTransform = ItemController.gameObject.GetComponent<UnityEngine.RectTransform>();
            if (rectTransform != null)
            {
                if (isImmediate)
                {
                    rectTransform.DOScale(UnityEngine.Vector3.zero, 0).OnComplete(() =>
                    {
                        callback?.Invoke();
                    });
                }
                else
                {
                    Sequence seq = DOTween.Sequence();
                    // Shrinks to zero over 0.3 s, back to the scale the item starts with, from
                    // which Open can show it again.
                    seq.Append(rectTransform.DOScale(UnityEngine.Vector3.zero, 0.3f)).SetEase(Ease.OutQuart);
                    seq.OnComplete(() =>
                    {
                        callback?.Invoke();
                    });
                    seq.Play();
                }
            }
        }


        public IEnumerator Initialize(bool isOpen, Action callback = null)
        {
            GameObject go = m_RootObj.CreateAddChild(m_PrefabItem);
            ItemController = go.GetComponent<ADeckCardDetailItemController>();

            // Starts at zero scale so that Open's scale-up is what first shows the item; when
            // isOpen is false, the caller must call Open later.
            ItemController.gameObject.GetComponent<UnityEngine.RectTransform>().localScale = UnityEngine.Vector2.zero;

            var infos = UserPossessionCardDataManager.Instance.GetInfos();
            // Each owned card's art id is cast through ulong to long before it is compared with
            // m_CardId, and the first match wins.
            var info = infos.Where(tmp => (long)(ulong)tmp.CardID.ValForArt == m_CardId).FirstOrDefault();
            // With no match the coroutine stops here: the item stays at zero scale, its buttons
            // are not wired and the callback is never called.
            if (info == null)
            {
                Debug.LogError("Not Find CardId : " + m_CardId);
                yield break;
            }
            yield return Observable.FromCoroutine(() => ItemController.Initialize(info)).StartAsCoroutine();
            
            RegisterRelation();

            if (isOpen)
            {
                Open(false, callback);
            }
            yield return null;
        }

        private void RegisterRelation()
        {
            var controller = this.ItemController;

            // IsFirstRegister keeps the subscriptions from being added twice if this runs again
            // for the same item controller; AddTo(this) ends them when this component is
            // destroyed.
            if (controller.IsFirstRegister)
            {
                controller.m_BtnToCardCreate.OnClickAsObservable()
                    .Subscribe(_ =>
                    {
                        // This button always switches to create mode; only a call to the public
                        // ChangeInfoMode(false) switches back.
                        ChangeInfoMode(true);

                    })
                    .AddTo(this);

                controller.m_BtnChangeText.OnClickAsObservable()
                    .Subscribe(x =>
                    {
                        ChangeTextMode(!IsFlavorTextMode);

                    })
                    .AddTo(this);

                //Goldしかないので強制false
                controller.m_BtnChangeGold.interactable = false;

                controller.m_BtnCreateArrowUp.OnClickAsObservable()
                    .Subscribe(x =>
                    {
                        controller.ChangeCreateNum(true);
                    })
                    .AddTo(this);

                // ObserveEveryValueChanged checks IsValidArrowUp each frame and pushes only
                // changes, so the arrow's interactable state follows that flag without the click
                // handler updating it.
                controller.m_BtnCreateArrowUp.ObserveEveryValueChanged(_ => controller.IsValidArrowUp)
                    .Subscribe(isValid =>
                    {
                        controller.m_BtnCreateArrowUp.interactable = isValid;
                    })
                    .AddTo(this);

                controller.m_BtnCreateArrowDown.OnClickAsObservable()
                    .Subscribe(x =>
                    {
                        controller.ChangeCreateNum(false);
                    })
                    .AddTo(this);

                controller.m_BtnCreateArrowDown.ObserveEveryValueChanged(_ => controller.IsValidArrowDown)
                    .Subscribe(isValid =>
                    {
                        controller.m_BtnCreateArrowDown.interactable = isValid;
                    })
                    .AddTo(this);


                controller.IsFirstRegister = false;
            }

            // Runs on every call, not only the first, so the item controller always carries this
            // panel's current modes.
            controller.IsFlavorTextMode = IsFlavorTextMode;
            controller.IsCardCreateMode = IsCardCreateMode;
        }

        public void ChangeInfoMode(bool isCreate)
        {
            IsCardCreateMode = isCreate;
            ItemController.ChangeInfoMode(IsCardCreateMode);
        }

        /// <summary>
        /// Called with the negation of the current flag, so each click on the text button turns
        /// flavor-text mode on or off.
        /// </summary>
        private void ChangeTextMode(bool isFlavor)
        {
            IsFlavorTextMode = isFlavor;
            ItemController.ChangeTextMode(IsFlavorTextMode);
        }

        private void OnClickCreate(DeckCardDetailItemController itemController)
        {
            Debug.Log("OnClickCreate");
        }

        private void EventEndCreate(bool isSuccess) { }
        private void EventEndDust(bool isSuccess) { }
    }
}
