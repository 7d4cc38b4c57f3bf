/*
 * Applies one fill amount to every image in m_ImageList, so fill, mask and frame images move
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
    public class ResultGauge : MonoBehaviour
    {
        /// <summary>
        /// 色変更画像 マスク用や枠線用
        /// </summary>
        [SerializeField, Tooltip("ゲージ画像")]
        private List<Image> m_ImageList;

        /// <summary>
        /// 画像の割合の指定
        /// </summary>
        public void SetFillAmount(float i_Value)
        {
            // Unity clamps Image.fillAmount to the range 0 to 1, so out-of-range values saturate
            // at empty or full.
            for (int i = 0, nMax = m_ImageList.Count; i < nMax; i++)
            {
                m_ImageList[i].fillAmount = i_Value;
            }
        }
    }
}
