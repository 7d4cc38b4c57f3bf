/*
 * Shows missions in a recycled scroll instead of one object per mission. Setup clears existing
 * items, sets the row count at three missions per row and registers OnActionUpdateItem. The item
 * controller calls that handler to fill a row object for a given row number. m_ItemList therefore
 * holds only items in rows that currently exist, and the row handler keeps it in step as rows are
 * refilled. Initialize only records the mission type, so Setup must run afterwards to build
 * anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using General;

using UniRx;

namespace Mission
{
    public class MissionWindowNormal : MissionWindowBase
    {
        [SerializeField, Tooltip("スクロールビュー")]
        private GameObject m_ScrollView;
        [SerializeField, Tooltip("再利用スクロール")]
        private UtilInfiniteScroll m_infiniteScroll;
        [SerializeField, Tooltip("アイテム制御")]
        private UtilItemControllerLimited m_missionItemController;

        [SerializeField, Tooltip("NormalMissionItemを入れるボックス")]
        private GameObject m_missionItemBox;

        private bool m_isInitialized = false;
        /// <summary>
        /// Missions per row; the row count, row filling and index math all use it.
        /// </summary>
        private int m_oneLineItemNum = 3;

        public void SetInitialized(bool isInisitliazed)
        {
            m_isInitialized = isInisitliazed;
        }

        private void Start()
        {
        }

        //ページ移動
        public override void ResetPosition()
        {
            ScrollRect scroll = m_ScrollView.GetComponent<ScrollRect>();
            if (scroll)
            {
                Debug.Log("[Pos] " + scroll.verticalNormalizedPosition);
                // A normalized position of 1 is the top of the vertical scroll.
                scroll.verticalNormalizedPosition = 1.0f;
            }
        }

        public void MovePage(int i_pageNo)
        {
            ScrollLockController scroll = m_ScrollView.GetComponent<ScrollLockController>();
            // Paging works only if a ScrollLockController is on the scroll view; otherwise the
            // call does nothing.
            if (scroll)
            {
                scroll.MovePage(i_pageNo);
            }
        }


        //*************************************************
        // MissionWindowBase
        //*************************************************

        //! 初期化
        public override void Initialize(eMissionType i_missionType)
        {
            // Unlike the base, builds nothing here; item creation is left to Setup and the row
            // callback.
            MissionType = i_missionType;
        }

        /// <summary>
        /// スクロールビューのセットアップ
        /// </summary>
        public void Setup()
        {
            Reset();
            List<MissionParam> paramList = SingletonMonoBehaviour<MissionManager>.Instance.MissionParamList[(int)MissionType];
            m_missionItemController.OnActionUpdateItem = OnActionUpdateItem;
            // Rounds the row count up: 7 missions give 7 / 3 = 2 plus 1 for the remainder, so 3
            // rows.
            m_missionItemController.ListItemMax = paramList.Count / m_oneLineItemNum + ((paramList.Count % m_oneLineItemNum > 0) ? 1 : 0);
            m_infiniteScroll.ResetParam();
            m_infiniteScroll.Setup(true, 2, true, 0);
            m_isInitialized = true;
        }

        //! ページ内をリセットする
        public override void Reset()
        {
            // 初期化
            foreach (Transform test in m_LayoutList.transform)
            {
                Destroy(test.gameObject);
            }
            m_ItemList.Clear();
        }

        //! ミッション報酬受け取り演出
        public override IEnumerator PlayCompleteAnim(UnityAction i_action)
        {
            List<MissionParam> curMissionList = SingletonMonoBehaviour<MissionManager>.Instance.MissionParamList[(int)MissionType];

            foreach (MissionParam param in curMissionList)
            {
                System.Func<MissionItemInfo, bool> condition = (MissionItemInfo info) => {
                    return info.MissionId == param.id;
                };
                // Only items in rows that exist right now are found; missions in rows not
                // currently built are skipped.
                MissionItemInfo itemInfo = m_ItemList.Find(new Predicate<MissionItemInfo>(condition));
                if (itemInfo != null)
                {
                    if (itemInfo.IsCompleted)
                    {
                        // The first completed mission in list order plays, then the loop stops.
                        yield return itemInfo.PlayCompleteAnim(i_action);
                        break;
                    }
                }
            }
        }

        //! UtilItemControllerのアイテム更新イベント
        //! スクロール位置に合わせて引数のi_objにMissionItemInfoを３個ずつ追加していく
        private void OnActionUpdateItem(int i_itemCount, GameObject i_obj)
        {
            //作成してあったものをすべて削除
            foreach (Transform childT in i_obj.transform)
            {
                // Removing these from m_ItemList before destroying them keeps the list limited to
                // live items.
                MissionItemInfo[] itemInfos = childT.GetComponentsInChildren<MissionItemInfo>();
                foreach(MissionItemInfo itemInfo in itemInfos)
                {
                    m_ItemList.Remove(itemInfo);
                }
                //Destroｙ
                Destroy(childT.gameObject);
            }

            //それぞれのミッションを３個（m_oneLineItemNum）ずつ生成
            List<MissionParam> paramList = SingletonMonoBehaviour<MissionManager>.Instance.MissionParamList[(int)MissionType];
            int itemMax = paramList.Count;

            // Wraps the row number into the row range, so a controller counting past either end
            // maps back to a valid row.
            int targetNo = CalcIndex(i_itemCount, m_missionItemController.ListItemMax);
            for (int i = 0; i < m_oneLineItemNum; ++i)
            {
                // Row 2 covers missions 6, 7 and 8; with 7 missions only mission 6 is created and
                // the loop breaks at 7.
                int targetIndex = targetNo * m_oneLineItemNum + i;
                if (itemMax <= targetIndex)
                {//3個（m_oneLineItemNum）ずつ生成してって、残り要素数が３を切ったらそこで止める
                    break;
                }
                MissionItemInfo cell = i_obj.CreateAddChild(m_MissionItem).SafeGetComponent<MissionItemInfo>();
                // targetIndex is declared inside the loop, so each lambda keeps its own index.
                Observable.FromCoroutine(() => cell.Initialize(this, paramList[targetIndex].id, paramList[targetIndex].type)).Subscribe().AddTo(this);
                m_ItemList.Add(cell);
            }
        }

        /// <summary>
        /// インデックスを取得
        /// </summary>
        /// <param name="i_no"></param>
        /// <returns></returns>
        private int CalcIndex(int i_no, int i_ltemNum)
        {
            int num = i_no;
            // Negative input wraps from the end: with 3 rows, -1 % 3 is -1 and adding 3 gives 2,
            // while -3 % 3 is 0 and stays 0.
            if (num < 0)
            {
                num %= i_ltemNum;
                if (num != 0)
                {
                    num += i_ltemNum;
                }
            }
            else if (num >= i_ltemNum)
            {
                // Values past the end wrap by remainder: 5 with 3 rows gives 2; in-range values
                // pass unchanged.
                num %= i_ltemNum;
            }
            return num;
        }
    }
}
