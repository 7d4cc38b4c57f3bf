/*
 * Keeps a row of life-point markers in step with a life value: the value N turns on the first N
 * registered markers and turns off the rest, and each marker plays its own effect as it changes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;
using Battle;
using Object = UnityEngine.Object;


namespace Battle
{
    public class LPViewController : MonoBehaviour
    {
        /// <summary>
        /// Starts at 0, so a first call with 0 changes nothing and the markers keep whatever state
        /// they had in the scene.
        /// </summary>
        private int m_Lp;

        private List<LPObject> m_Objects = new List<LPObject>();

        void Awake()
        {
            m_Lp = 0;
        }

        /// <summary>
        /// ライフポイントを表示するゲームオブジェクトの登録
        /// </summary>
        public void SetObject(Transform root)
        {
            m_Objects.Clear();

            // Markers are taken in the root's child order, and that order decides which ones count
            // as the first N; a child without LPObject adds a null entry.
            foreach (Transform tran in root)
            {
                m_Objects.Add(tran.GetComponent<LPObject>());
            }
        }

        /// <summary>
        /// ライフポイントが変更されたときに実行
        /// </summary>
        /// <param name="value"></param>
        public void OnValueChange(int value)
        {
            if (m_Lp != value)
            {
                for (int i=0; i<m_Objects.Count; i++)
                {
                    // For example, with 5 markers and value 3, markers 0 to 2 turn on and 3 to 4
                    // turn off; a value above the count turns them all on.
                    m_Objects[i].SetActive(i < value);
                }
            }

            m_Lp = value;
        }
    }
}
