/*
 * Base for mission list windows that fill a layout with one item per mission of the chosen type.
 * Initialize reads that type's parameters from the MissionManager singleton, clears the previous
 * items, then creates and registers an item for each entry while its setup coroutine runs.
 * m_ItemList is the shared record of live items that UpdateState and PlayCompleteAnim walk, and
 * subclasses may fill it differently.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UniRx;

namespace Mission
{
    public abstract class MissionWindowBase : MonoBehaviour
    {
        [SerializeField, Tooltip("ミッション情報")]
        protected GameObject m_MissionItem;
        [SerializeField, Tooltip("レイアウトリスト")]
        protected GameObject m_LayoutList;

        //*************************************
        // Getter/Setter
        public eMissionType MissionType
        {
            get; set;
        }

        //! 新規となるかどうか
        public bool IsNew
        {
            get; set;
        }
        //*************************************

        //! MissionするItemの情報を保存するリスト
        protected List<MissionItemInfo> m_ItemList = new List<MissionItemInfo>();

        public virtual void Initialize(eMissionType i_missionType)
        {
            MissionType = i_missionType;

            // Indexed by the enum's integer value, so each mission type needs a matching slot in
            // the list.
            List<MissionParam> paramList = SingletonMonoBehaviour<MissionManager>.Instance.MissionParamList[(int)MissionType];

            // 初期化
            foreach (Transform test in m_LayoutList.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children are still
                // present while new ones are added.
                Destroy(test.gameObject);
            }
            m_ItemList.Clear();

            //生成
            foreach (MissionParam param in paramList)
            {
                MissionItemInfo cell = m_LayoutList.CreateAddChild(m_MissionItem).SafeGetComponent<MissionItemInfo>();

                m_ItemList.Add(cell);
                // Each item's setup coroutine is bound to this window's lifetime and stops if the
                // window is destroyed.
                Observable.FromCoroutine(() => cell.Initialize(this, param.id, param.type)).Subscribe().AddTo(this);
            }
        }

        //! ページ内をリセットする
        public virtual void Reset()
        {
        }

        /// <summary>
        /// ポジションをリセットする
        /// </summary>
        public virtual void ResetPosition()
        {
        }

        //! 自身のパートの更新
        public void UpdateState()
        {
            m_ItemList.ForEach(info => { info.ChangeStateSetup(); });
        }


        //! ミッション報酬受け取り演出
        public virtual IEnumerator PlayCompleteAnim(UnityAction i_action)
        {
            // Only the first completed item in list order animates; the break ends the loop after
            // it.
            foreach(MissionItemInfo info in m_ItemList)
            {
                if (info.IsCompleted)
                {
                    yield return info.PlayCompleteAnim(i_action);
                    break;
                }
            }
        }

        public void SetReceiveButton()
        {
        }


        /// <summary>
        /// アイテムの生成
        /// </summary>
        /// <param name="param"></param>
        public bool CreateItem(MissionParam param)
        {
            return true;
        }

        public void RemoveItem()
        {
        }
    }
}
