/*
 * Card detail window without a common UI controller: the back button and the outside-window panel
 * both return to the previous scene, and each infinite scroll gets an indexed ScrollAdjust.
 * FinalizeProcess only calls CallbackEnd.
 */
using UnityEngine;
using UniRx;
using General;
using System;

namespace DeckEdit
{
    public class DeckCardDetailWindowControllerCommon : ADeckCardDetailWindowController
    {
        public override void FinalizeProcess()
        {
            if (CallbackEnd != null) { CallbackEnd(); }
        }

        protected override void RegisterRelation()
        {
            m_BtnBackScene.OnClickAsObservable().Subscribe(_ =>
            {
                BackSceneProcess();
            }).AddTo(this);
            m_OutsideWindow.OnClickAsObservable().Subscribe(_ =>
            {
                // Only the outside-panel close plays the cancel sound; the back button does not.
                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kCancele);
                BackSceneProcess();
            }).AddTo(this);

            for (int i = 0; i < m_InfiniteScrolls.Count; ++i)
            {
                var scrollAdjust = new ScrollAdjust();
                // Each scroll needs a CardDetailScrollLockController on the same object; the loop
                // index becomes the ScrollAdjust's index.
                var scrollLock = m_InfiniteScrolls[i].GetComponent<CardDetailScrollLockController>();
                scrollAdjust.Initialize(i,
                                        scrollLock,
                                        EventScrollAdjust);
                ScrollAdjusts.Add(scrollAdjust);
            }
        }
    }
}
