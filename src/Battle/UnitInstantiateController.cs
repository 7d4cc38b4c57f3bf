/*
 * Pools Unit objects cloned from prefab. Awake creates five inactive ones in advance, and
 * Instantiate hands out the first inactive one, creating another only when all are in use. The
 * unit comes back active at unit scale. Units stay in the list for reuse, which depends on
 * IsActiveObject turning false.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Battle
{
    public class UnitInstantiateController : MonoBehaviour
    {
        #region ==変数&プロパティ==
        [SerializeField] private GameObject prefab;
        [SerializeField] private GameObject parent;
        public GameObject Parent { get { return parent; } }

        //生成済みの数
        private int m_Count;

        //インスタンス化したツール一覧
        private List<Unit> m_Objects = new List<Unit>();
        public List<Unit> Objects { get { return m_Objects; } }
        #endregion


        #region ==生成&共通処理==
        public void Awake()
        {
            m_Count = 0;

            //最初に5体分画像読み込みと登録のみ行っておく
            for (int i = 0; i < 5; i++)
            {
                Unit unit = Create();
                unit.ObjectActivateChange(false);
            }
        }

        /// <summary>
        /// Loads the view, then parents the clone without keeping world position so that it takes
        /// the parent's local layout, and adds it to the pool.
        /// </summary>
        private Unit Create()
        {
            GameObject cloneObject = UnityEngine.Object.Instantiate(prefab);

            Unit unit = cloneObject.GetComponent<Unit>();
            unit.ViewController.Load();

            if (parent != null)
            {
                unit.gameObject.transform.SetParent(parent.transform, false);
            }

            m_Objects.Add(unit);
            ++m_Count;

            return unit;
        }

        public Unit Instantiate(bool worldPositionStays)
        {
            Unit unit = null;

            // m_Count always equals m_Objects.Count, since Create is the only place that changes
            // either.
            for (int i = 0; i < m_Count; i++)
            {
                if ((m_Objects[i].IsActiveObject) == false)
                {
                    unit = m_Objects[i];
                    break;
                }
            }

            if (unit == null)
            {
                if (prefab != null)
                {
                    unit = Create();
                }
                else
                {
                    Debug.LogWarning("prefab is not registered");
                }
            }

            // Scale is reset because a reused unit may have been scaled during earlier use.
            unit.transform.localScale = Vector3.one;

            unit.ObjectActivateChange(true);

            return unit;
        }
        #endregion
    }
}
