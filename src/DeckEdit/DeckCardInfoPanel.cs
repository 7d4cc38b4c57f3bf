/*
 * Shows how many cards of each category the current deck holds, and toggles a detail panel. Setup
 * pairs the five Text fields with the five values UpdateText computes, in the same order.
 * UpdateText then re-runs whenever the deck count changes, until OnDestroy removes the handler.
 */
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Types;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
    public class DeckCardInfoPanel : MonoBehaviour
    {
        public Button m_BtnInfo;
        public RectTransform m_InfoPanel;
        public Text m_TxtUnitNum;
        public Text m_TxtTriggerNum;
        public Text m_TxtInterceptNum;
        public Text m_TxtDeckCardNum;
        public Text m_TxtDeckCardNumOnPanel;

        List<Text> Texts;
        bool IsPanelOpen = false;

        private void OnDestroy()
        {
            UserDeckDataManager.Instance.EventDeckNumChanged -= UpdateText;

        }
        public void Setup()
        {
            Texts = new List<Text>()
            {
                m_TxtUnitNum,
                m_TxtTriggerNum,
                m_TxtInterceptNum,
                m_TxtDeckCardNum,
                m_TxtDeckCardNumOnPanel
            };

            UpdateText();

            // Removing the handler before adding it keeps a single handler when Setup runs more
            // than once.
            UserDeckDataManager.Instance.EventDeckNumChanged -= UpdateText;
            UserDeckDataManager.Instance.EventDeckNumChanged += UpdateText;

            // AddTo ties the click subscription to this object's lifetime.
            m_BtnInfo.OnClickAsObservable().Subscribe(_ => ChangeIsPanelOpen()).AddTo(this);
        }

        /// <summary>
        /// Opens with an overshooting 0.3-second scale up, and closes with a 0.2-second scale down
        /// to zero.
        /// </summary>
        public void ChangeIsPanelOpen()
        {
            IsPanelOpen = !IsPanelOpen;
            if (IsPanelOpen)
            {
                m_InfoPanel.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack);
            }
            else
            {
                m_InfoPanel.DOScale(Vector2.zero, 0.2f).SetEase(Ease.OutQuart);
            }
        }

        /// <summary>
        /// Each category value sums PossesionCount over the deck entries whose static card data has
        /// that category, with Monster and EvoMonster counted together. For example, 20, 8 and 12
        /// give the texts 20, 8, 12, 40, 40. Setup must have filled Texts first.
        /// </summary>
        public void UpdateText()
        {
            var currentDeckCardInfos = UserDeckDataManager.Instance.GetCurrentDeckCardInfos();

            List<string> txtTmps = new List<string>();
            txtTmps.Add(currentDeckCardInfos.Where(info => StaticDataManager.Instance.GetCard((int)info.CardID.Val).Category == CardCategory.Monster || StaticDataManager.Instance.GetCard((int)info.CardID.Val).Category == CardCategory.EvoMonster).Sum(info => info.PossesionCount).ToString());
            txtTmps.Add(currentDeckCardInfos.Where(info => StaticDataManager.Instance.GetCard((int)info.CardID.Val).Category == CardCategory.Trigger).Sum(info => info.PossesionCount).ToString());
            txtTmps.Add(currentDeckCardInfos.Where(info => StaticDataManager.Instance.GetCard((int)info.CardID.Val).Category == CardCategory.Intercept).Sum(info => info.PossesionCount).ToString());

            // デッキの総数のカウントは、3つのcategoryの合計値を計算して算出する。
            string totalCount = (int.Parse(txtTmps[0]) + int.Parse(txtTmps[1]) + int.Parse(txtTmps[2])).ToString();
            // The total fills both deck count texts, the fourth and fifth slots.
            txtTmps.Add(totalCount);
            txtTmps.Add(totalCount);

            for (var i = 0; i < Texts.Count; i++)
            {
                Texts[i].text = txtTmps[i];
            }
        }
    }
}
