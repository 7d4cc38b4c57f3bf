/*
 * Keeps a pool of hand card objects made from one prefab under one parent. Awake fills the pool
 * with seven inactive cards. Instantiate hands out the first card whose IsActiveObject is false,
 * creates a new one only when every card is taken, and marks the chosen card active. Cards go back
 * to the pool when ObjectActivateChange(false) is called on them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    public class HandCardInstantiatorController : MonoBehaviour
    {
        [SerializeField]
        GameObject prefab;

        [SerializeField]
        GameObject parent;

        /// <summary>
        /// Pool in creation order; m_Count rises with every Add, so it equals the list's length.
        /// </summary>
        List<HandCardController> m_Objects = new List<HandCardController>();

        // 7で初期化するのは手札カード列数7
        private static readonly int DefaultObjectNum = 7;

        int m_Count;

        #region プロパティ
        //instance化するプレハブ
        public GameObject Prefab { get { return prefab; } }

        //生成するオブジェクトの親
        public GameObject Parent { get { return parent; } }

        //インスタンス一覧
        public List<HandCardController> Objects { get { return m_Objects; } }

        #endregion


        #region 関数
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Awake()
        {
            // 表示数カウントを初期化
            m_Count = 0;

            // オブジェクトプールを確保
            for (int i = 0; i < DefaultObjectNum; i++)
            {
                // Every pooled card starts inactive, so the first seven Instantiate calls reuse
                // these objects.
                var obj = Create();
                obj.ObjectActivateChange(false);
            }
        }

        /// <summary>
        /// オブジェクトの生成
        /// </summary>
        HandCardController Create()
        {
            // The prefab must carry a HandCardController.
            GameObject gameObject = UnityEngine.Object.Instantiate(prefab);

            HandCardController objs = gameObject.GetComponent<HandCardController>();

            if (parent != null)
            {
                // SetParent with false keeps the prefab's local position, rotation and scale under
                // the parent.
                objs.gameObject.transform.SetParent(parent.transform, false);
            }
            
            // プールオブジェクトに登録
            m_Objects.Add(objs);
            // オブジェクト数を登録が行われるたびに足しこむ
            m_Count++;

            return objs;
        }

        /// <summary>
        /// オブジェクトの複製
        /// </summary>
        public HandCardController Instantiate(bool worldPositionStays) {

            HandCardController instance = null;

            // プールに個数が足りない時は足す
            for (int i = 0; i < m_Count; i++) {
                // Takes the first free card in pool order.
                if (!m_Objects [i].IsActiveObject) {
                    instance = m_Objects [i];
                    break;
                }
            }

            if (instance == null) {
                if(prefab!=null){
                    instance = Create ();
                }else{
                    Debug.LogWarning ("prefab is not registered");
                }
            }

            instance.ObjectActivateChange (true);

            return instance;
        }
        #endregion

    }
}
