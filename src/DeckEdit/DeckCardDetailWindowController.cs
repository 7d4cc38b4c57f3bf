/*
 * Card detail window used with a common UI controller. The back button, the outside-window panel
 * and the common UI's outside click all return to the previous scene, and each infinite scroll
 * gets a ScrollAdjust that reports to EventScrollAdjust. FinalizeProcess clears the outside-click
 * handler before calling CallbackEnd.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using General;
using System;
using System.Collections.Generic;

namespace DeckEdit
{
    public class DeckCardDetailWindowController : ADeckCardDetailWindowController
    {
        Vector2 m_MaskPanerOffset = new Vector2(0, -128);

        public override void FinalizeProcess()
        {
            if (CommonUIController != null)
            {
                CommonUIController.SetEventOnClickOutsideWindow(null);
            }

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
                BackSceneProcess();
            }).AddTo(this);


            if (CommonUIController != null)
            {
                CommonUIController.SetEventOnClickOutsideWindow(() =>
                {
                    // Only this path plays the back sound; the two buttons call BackSceneProcess
                    // directly.
                    DeckEditHelper.PlaySEBackButton();
                    BackSceneProcess();
                });
            }

            for (int i = 0; i < m_InfiniteScrolls.Count; ++i)
            {
                var scrollAdjust = new ScrollAdjust();
                // Each scroll must carry a CardDetailScrollLockController; the loop index becomes
                // the ScrollAdjust's index.
                var scrollLock = m_InfiniteScrolls[i].GetComponent<CardDetailScrollLockController>();
                scrollAdjust.Initialize(i,
                                        scrollLock,
                                        EventScrollAdjust);
                ScrollAdjusts.Add(scrollAdjust);
            }
        }

        protected override IEnumerator Setup()
        {
            // The outside panel is offset by (0, -128) before the base setup runs.
            m_OutsideWindow.GetComponent<RectTransform>().anchoredPosition = m_MaskPanerOffset;
            yield return base.Setup();
            // A full garbage collection and one more frame follow once the base setup ends.
            System.GC.Collect();
            yield return null;
        }
    }
}
