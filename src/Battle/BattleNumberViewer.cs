/*
 * Shows a non-negative integer as sprite digits. Awake collects one Image per digit from named
 * child objects and loads the small number atlas. SetSprites can swap in another atlas.
 * UpdateValue then writes each digit's sprite, starting from the ones place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Battle
{
    public class BattleNumberViewer : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the ones digit and index 1 the tens digit, which is the order in which
        /// UpdateValue takes digits off the value.
        /// </summary>
        static readonly string[] ChildPathDigit = { "digit_01", "digit_10" };

        const int MaxDigitNum = 2;

        [Range(1, 2)]
        [SerializeField]
        int digitNum = 2;

        [SerializeField]
        bool fillZero = true;

        /// <summary>
        /// Must hold at least ten sprites, because UpdateValue indexes it directly with a digit
        /// from 0 to 9.
        /// </summary>
        Sprite[] m_NumberSprites = null;

        List<Image> m_Objects = new List<Image>();

        void Awake()
        {
            for (int i = 0; i < digitNum; i++)
            {
                // Each child named in ChildPathDigit must exist and carry an Image, and digitNum
                // can't exceed the two names listed.
                m_Objects.Add(transform.FindChild(ChildPathDigit[i]).GetComponent<Image>());
            }
            m_NumberSprites = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprites(AtlasSpritesManager.NumberType.Small);
        }

        //特殊な数値表示の場合はアトラス切り換えが必要(LP表示とか・・・)
        public void SetSprites(AtlasSpritesManager.NumberType type)
        {
            m_NumberSprites = null;
            m_NumberSprites = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprites(type);
        }

        public void UpdateValue(int value)
        {
            int workValue = value;

            // Digits beyond digitNum are dropped: with two digits, 123 shows as 23.
            for (int i = 0; i < digitNum; i++)
            {
                int result = workValue % 10;
                // With fillZero off, 7 shows its ones digit and hides the tens Image. With
                // fillZero on, 7 shows as 07.
                if (result == 0 && !fillZero)
                {
                    //空白にする
                    m_Objects[i].sprite = null;
                    m_Objects[i].enabled = false;
                }
                else
                {
                    m_Objects[i].sprite = m_NumberSprites[result];
                    m_Objects[i].enabled = true;
                }

                workValue = workValue / 10;
            }
        }
    }
}
