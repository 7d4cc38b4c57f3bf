/*
 * Pops a set of transforms in and out of view with DOTween.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DeckEdit
{
    public class CardDetailInfoSwitchObject : MonoBehaviour
    {
        /// <summary>
        /// Built from two components, so z starts at 0; the tween in Open brings all three axes to
        /// 1.
        /// </summary>
        private static Vector3 m_FadeInStartScale = new Vector3(0.7f,0.7f);

        public List<Transform> m_Transforms;

        public  void Open(float time = 0.1f)
        {
            for(int i = 0;i < m_Transforms.Count; ++i)
            {
                var trans = m_Transforms[i];
                trans.gameObject.SetActive(true);
                trans.localScale = m_FadeInStartScale;
                trans.DOScale(1, time).SetEase(Ease.OutQuad);
            }
        }

        public void Close(float time = 0.1f)
        {
            for(int i = 0;i < m_Transforms.Count; ++i)
            {
                var trans = m_Transforms[i];
                // Zero duration, so each object is set to scale 0 and deactivated on completion
                // without a visible animation.
                trans.DOScale(0, 0).SetEase(Ease.OutQuart).OnComplete(() =>
                {
                    trans.gameObject.SetActive(false);
                });
            }
        }
    }
}
