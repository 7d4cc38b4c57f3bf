/*
 * Large CP panel with the same pip logic, plus a number effect and a cost preview while a card is
 * dragged. It keeps the last CP in m_Cp so OnCpChanged can detect a decrease, and plays
 * m_CPNumberEffect when CP drops while the hand root is active. OnCardDragCPAnimation highlights
 * the pips a card would spend, and OnCardDragCPAnimationEnd clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using General;
using DG.Tweening;

using Alralin.Modules.StaticData.Types;

namespace Battle
{
    [RequireComponent(typeof(CapacityPointViewController))]
    public class CapacityPointViewControllerLarge : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_HandRoot;
        [SerializeField]
        private RectTransform cpObjRoot;
        [SerializeField]
        private SimpleNumberViewer cpNumber;
        [SerializeField]
        private CapacityPointEffectController m_CPNumberEffect;

        private List<CapacityPointObject> cpLifeObjects = new List<CapacityPointObject>();

        private int m_Cp; // 現在のcp
        
        private void Awake()
        {
            foreach (Transform cpObj in this.cpObjRoot.transform)
            {
                CapacityPointObject obj = cpObj.GetComponent<CapacityPointObject>();
                // SetIsLarge must come before LoadSprite, which picks the large sprites based on
                // that flag.
                obj.SetIsLarge(true);
                obj.LoadSprite();
                cpLifeObjects.Add(obj);
            }

            m_CPNumberEffect.gameObject.SetActive(false);
        }

        public void OnCpChanged(int newCp)
        {
            // 消費か否かを、現在のステータスから判定する
            var consumption = m_HandRoot.gameObject.activeSelf;

            cpNumber.OnValueChange(newCp);

            // 消費でCPが減った場合はエフェクト再生
            if (consumption && (m_Cp > newCp))
            {
                m_CPNumberEffect.Activate(null);
            }

            for (int i = 0; i < cpLifeObjects.Count; i++)
            {
                CapacityPointObject obj = cpLifeObjects[i];
                obj.ChangeState(i < newCp, consumption);
            }

            // m_Cp is updated last so the comparison above sees the previous value. It starts at
            // 0, so the first call never plays the effect.
            m_Cp = newCp;
        }

        public void OnMaxCpChanged(int newMaxCp)
        {
            for (int i = 0; i < cpLifeObjects.Count; i++)
            {
                CapacityPointObject obj = cpLifeObjects[i];
                obj.ChangeActive(i < newMaxCp);
            }
        }

        public void OnCardDragCPAnimation(CardInfo card)
        {
            for (int i = 0; i < m_Cp; i++)
            {
                bool isTarget = false;
                // The highest Cost pips among those available are highlighted. With m_Cp 5 and
                // Cost 2, pips 3 and 4 animate; if Cost exceeds m_Cp, none do. Pips at or above
                // m_Cp are not touched.
                if (m_Cp >= card.Cost)
                {
                    if (i >= m_Cp - card.Cost && i < m_Cp)
                    {
                        isTarget = true;
                    }
                }
                cpLifeObjects[i].AnimationUse(isTarget);
            }
        }

        public void OnCardDragCPAnimationEnd()
        {
            // Only pips below m_Cp are reset, the same range the drag highlight works on.
            for (int i = 0; i < m_Cp; i++)
            {
                bool isTarget = false;
                cpLifeObjects[i].AnimationUse(isTarget);
            }
        }
    }
}
