/*
 * Shows an integer as a row of digit images under the "Digits" child, with optional comma images
 * and plus/minus sign objects. On its first call OnValueChange runs Init to collect the digit and
 * comma images. It then clamps the value to what the digit count can hold and fills digits from
 * the ones place upward, hiding leading zeros when zero-fill is off. Sign objects are switched on
 * or off by the clamped value. They are moved among their siblings so a leading sign sits just
 * before the first shown digit, or after all digits and commas when the trailing option is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace General
{
    public class SimpleNumberViewer : UIBehaviour
    {
        public static readonly string DigitRoot = "Digits";
        public static readonly string CommaObject = "Comma";

        /// <summary>
        /// Help text shown in the inspector through Setumei; nothing in this class reads it.
        /// </summary>
        public static readonly string SetumeiBase = "Digits以下に配置されたオブジェクトが\n数値オブジェクトとして扱われます。\nDigits以下の中でもオブジェクト名が Comma の場合は\nカンマオブジェクトとして扱われます。\nPlusObjとMinusObjに設定したオブジェクトは+-符号として扱われます。\n片方だけ設定することも可能です。";
        [Multiline(6)]
        [SerializeField]
        private string Setumei = SetumeiBase;

        [Tooltip("0で埋めるか")]
        [SerializeField]
        private bool m_FillZero = true;
        [Tooltip("符号は超過とマイナス時のみ表示する")]
        [SerializeField]
        private bool m_IsSignOver = false;
        [SerializeField]
        [Tooltip("末尾に符号を付ける")]
        private bool m_IsSignEnd = false;
        [SerializeField] private GameObject m_PlusObj = null;
        [SerializeField] private GameObject m_MinusObj = null;
        [SerializeField]
        private List<Sprite> m_Sprites = new List<Sprite>() { null, null, null, null, null, null, null, null, null, null };

        private int m_DigitNum = 0;
        /// <summary>
        /// Largest magnitude the digits can show, set in Init to 10^n - 1 for n digit images, e.g.
        /// 999 for three.
        /// </summary>
        private int m_MaxNum = 0;
        private bool m_IsInit = false;

        // NumberのList
        private List<Image> m_Numbers = new List<Image>();

        // 区切りのList
        private List<Image> m_Commss = new List<Image>();

        /// <summary>
        /// Runs once; children added under Digits later are not picked up. AddFirst reverses child
        /// order, so index 0 of each list is the last child, which is treated as the ones digit and
        /// the comma nearest it.
        /// </summary>
        private void Init()
        {
            m_MaxNum = 1;

            // 走査中に配列増やしたくないので片方は LinkedList で構築
            LinkedList<Image> numbers = new LinkedList<Image>(); ;
            LinkedList<Image> commas = new LinkedList<Image>();

            Transform digitRoot = transform.FindChild(DigitRoot);
            foreach (Transform child in digitRoot)
            {
                // 符号キャラならスルー
                if (m_PlusObj == child.gameObject)
                {
                    continue;
                }

                if (m_MinusObj == child.gameObject)
                {
                    continue;
                }

                Image childImage = child.GetComponent<Image>();
                if (childImage == null)
                {
                    Debug.Log(child.name + "にImageがない");
                    continue;
                }

                // カンマならTypeで繰る
                if (string.Compare(child.name, CommaObject, true) == 0) // ignoreCase
                {
                    commas.AddFirst(childImage);
                    continue;
                }

                // 数値最大値 を求めておく
                m_MaxNum *= 10;

                numbers.AddFirst(childImage);
            }

            m_Numbers = numbers.ToList();
            m_Commss = commas.ToList();

            m_DigitNum = m_Numbers.Count;
            m_MaxNum--;

            m_IsInit = true;

        }

        public void OnValueChange(int value)
        {
            //最初の呼び出しでまだこちらが未定義
            if (!m_IsInit)
            {
                Init();
            }

            int commaCounter = 0;
            // Out-of-range values stick at the largest shown number: with three digits, 1234 shows
            // 999 and -1234 shows -999.
            int workValue = Mathf.Clamp(value, -m_MaxNum, m_MaxNum);
            int largestSiblingIndex = 0;

            //符号
            if (m_IsSignOver)
            {
                // With the over option, plus appears only for a positive value that was clamped,
                // e.g. 1000 with three digits; an exact 999 shows no plus.
                if (m_PlusObj != null)
                    m_PlusObj.SetActive(workValue >= 0 && value > m_MaxNum);
            }
            else
            {
                if (m_PlusObj != null)
                    m_PlusObj.SetActive(workValue >= 0);
            }
            if (m_MinusObj != null)
                m_MinusObj.SetActive(workValue < 0);

            // Signs first go to sibling index 0, before every digit, so the hidden-digit scan
            // below reads indices with the sign out of the way; the final leading position is set
            // after the loop.
            if (!m_IsSignEnd)
            {
                // 順番を調整
                if (m_PlusObj != null)
                    m_PlusObj.transform.SetSiblingIndex(largestSiblingIndex);

                if (m_MinusObj != null)
                    m_MinusObj.transform.SetSiblingIndex(largestSiblingIndex);
            }
            else
            {
                // 順番を調整
                if (m_PlusObj != null)
                    m_PlusObj.transform.SetSiblingIndex(m_DigitNum + m_Commss.Count);

                if (m_MinusObj != null)
                    m_MinusObj.transform.SetSiblingIndex(m_DigitNum + m_Commss.Count);
            }

            if (workValue < 0)
            {
                workValue = -workValue;
            }

            // 各桁ごと
            for (int i = 0; i < m_DigitNum; i++)
            {
                // Digits come off the low end each pass: 42 gives 2, then 4, then 0.
                int currentValue = workValue % 10;

                m_Numbers[i].sprite = m_Sprites[currentValue];

                workValue /= 10;

                //0埋めしないで桁が上がる
                if (!m_FillZero && currentValue == 0 && i > 0 && workValue <= 0)
                {
                    m_Numbers[i].enabled = false;
                    // Keeps the highest sibling index among hidden digits, the hidden one nearest
                    // the shown digits, as the slot for a leading sign.
                    if (largestSiblingIndex < m_Numbers[i].transform.GetSiblingIndex())
                        largestSiblingIndex = m_Numbers[i].transform.GetSiblingIndex();
                }
                else
                {
                    // 非表示ではないので表示
                    m_Numbers[i].enabled = true;

                    // カンマはそれ専用オブジェクトプールでやると思うので
                    // ここでは単に表示切り替えのみ
                    if (m_Commss.Count > commaCounter && i % 3 == 0 && i > 0)
                    {
                        m_Commss[commaCounter++].gameObject.SetActive(true);
                    }
                }
            }

            if (!m_IsSignEnd)
            {
                // 順番を調整
                if (m_PlusObj != null)
                    m_PlusObj.transform.SetSiblingIndex(largestSiblingIndex);

                if (m_MinusObj != null)
                    m_MinusObj.transform.SetSiblingIndex(largestSiblingIndex);
            }

            // 余ったカンマは非表示に
            if (m_Commss.Count > commaCounter)
                for (int i = commaCounter; i < m_Commss.Count; i++)
                {
                    m_Commss[commaCounter++].gameObject.SetActive(false);
                }
        }
    }
}
