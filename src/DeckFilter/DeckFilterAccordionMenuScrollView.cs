/*
 * Builds the sub-filter accordion and opens and closes its rows. Initialize loads the filter list
 * from DeckFilterInfo, sets up the main filter, then creates one parent cell per sub-filter entry.
 * Each parent also gets a child cell, which is parked under m_PoolRootObject. Opening a parent
 * moves its child into the scroll content just below it and scrolls so both show; closing parks
 * the child again. m_CellsPool keeps every child whether shown or parked, so a child's state is
 * told only by its transform parent.
 */
using DeckEdit;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckFilter
{
    public class DeckFilterAccordionMenuScrollView : AAccordionMenuScrollView<IFilterData>
    {
        /// <summary>
        /// Parent transform for child cells that are not shown, outside the scroll content.
        /// </summary>
        [SerializeField]
        private GameObject m_PoolRootObject = null;
        [SerializeField]
        private DeckFilterMainFilterController m_MainFilter = null;

        public DeckFilterAccordionMenuScrollView() : base()
        {

        }

        public override IEnumerator Initialize()
        {
            // フィルタ一覧のロード
            yield return Observable.FromCoroutine(() => LoadDataList()).StartAsCoroutine();
            // メインのフィルタの初期化
            yield return Observable.FromCoroutine(() => m_MainFilter.Initialize()).StartAsCoroutine();
            // フィルタのインスタンス化
            yield return Observable.FromCoroutine(() => InstantiateParent(ScrollView.content.gameObject, PrefabCellAsParent, false, datas)).StartAsCoroutine();
            // Set only after every parent and child cell exists, so the list appears fully built.
            ScrollView.GetComponent<CanvasGroup>().alpha = 1.0f;
        }

        public override IEnumerator ReInitialize()
        {
            yield return Observable.FromCoroutine(() => m_MainFilter.ReInitialize()).StartAsCoroutine();
            // Covers shown and parked children alike, since m_CellsPool keeps all of them.
            yield return Observable.FromCoroutine(() => ReInitializeSubFilter()).StartAsCoroutine();
        }

        public override IEnumerator LoadDataList()
        {
            yield return Observable.FromCoroutine(() => DeckFilterInfo.Instance.LoadDataList()).StartAsCoroutine();
            datas = DeckFilterInfo.Instance.SubElementDatas;
        }

        /// <summary>
        /// Re-runs the child setup of every pooled child cell one at a time, in creation order.
        /// </summary>
        protected IEnumerator ReInitializeSubFilter()
        {
            foreach (var cell in m_CellsPool)
            {
                yield return Observable.FromCoroutine(() => cell.ReInitializeAsChild()).StartAsCoroutine();
            }
        }

        protected override IEnumerator InstantiateParent(GameObject parent, GameObject prefab, bool clearTransform, List<IFilterData> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                // Each pass waits until the parent is initialized and added to m_Cells before
                // building its child, so m_Cells stays in data order and _InstantiateChild can
                // find the parent there.
                var go = parent.CreateAddChild(prefab, clearTransform);
                var cell = go.GetComponent<IAccordionMenuCell>();
                // 初期化
                yield return Observable.FromCoroutine(() => cell.InitializeAsParent(i, datas[i], (bool isOpen, IAccordionMenuCell _cell) =>
                {
                    // Toggle handler for each parent: the current open state decides the flip, so
                    // a tap on an open parent closes it and a tap on a closed one opens it.
                    if (isOpen)
                    {
                        _cell.SetIsOpen(false);
                        CloseAccordion(_cell);
                    }
                    else
                    {
                        _cell.SetIsOpen(true);
                        OpenAccordion(_cell);
                    }
                })).StartAsCoroutine(_ => m_Cells.Add(cell));



                // リソースに配置＆格納
                yield return Observable.FromCoroutine(() => _InstantiateChild(ScrollView.content.gameObject, PrefabCellAsChild, false, datas, cell)).StartAsCoroutine();
            }
        }

        /// <summary>
        /// Shows the pooled child whose Index matches the parent as the next sibling, so it renders
        /// directly under the parent; the one-frame yield lets layout update before sizes are read.
        /// </summary>
        protected override IEnumerator InstantiateChild(GameObject rootObj, GameObject prefab, bool clearTransform,
            List<IFilterData> datas, IAccordionMenuCell cell)
        {
            // プールからサブメニューを持ってくる
            IAccordionMenuCell child = PushPool(cell.Index);

            int sibling = cell.GetSiblingIndex() + 1;
            child.GetGameObject().transform.SetSiblingIndex(sibling);
            // スクロールを調整できる感じに待つ
            yield return null;
            // スクロールのいい位置に調整する
            AdjustPosition(rootObj.GetComponent<RectTransform>(), cell.GetGameObject().GetComponent<RectTransform>(),
                child.GetGameObject().GetComponent<RectTransform>(), sibling);
        }

        /// <summary>
        /// height sums the rows above the parent in hierarchy order, stopping at the first cell
        /// with the parent's Index, and the opened block is capped at the window height. Example:
        /// window 600, rows above 500, parent 100 and child 200 give addHeight 300 and adjustHeight
        /// -200; with a main filter 150 tall the target is 350, so a root at y 0 tweens to 350. The
        /// root only moves when it sits below the target.
        /// </summary>
        protected override void AdjustPosition(RectTransform root, RectTransform parent, RectTransform child, int sibling, float duration = 0.3f)
        {
            // 自分より上の要素を全て足した合計
            var height =
                root.GetComponentsInChildren<AAccordionMenuCell>()
                    .TakeWhile(cell => cell.Index != parent.GetComponent<AAccordionMenuCell>().Index)
                    .Sum(cell => cell.GetComponent<RectTransform>().sizeDelta.y);
            var windowHeight = ScrollView.GetComponent<RectTransform>().sizeDelta.y;
            // 親の幅に加えて子のサイズ
            var addHeight = parent.sizeDelta.y + child.sizeDelta.y > windowHeight
                ? windowHeight
                : parent.sizeDelta.y + child.sizeDelta.y;

            // 高さ調整しきし
            var adjustHeight = windowHeight - (height + addHeight);
            // フィルタの分
            var filterHeight = m_MainFilter.GetComponent<RectTransform>().sizeDelta.y - adjustHeight;
            // ルートをそこまで移動
            if (root.anchoredPosition.y < filterHeight) {
                root.DOAnchorPosY(filterHeight, duration, false);
            }
        }

        /// <summary>
        /// Builds a parent's child at creation time, using the data at the parent's position in
        /// m_Cells. Its close handler marks the parent closed and parks the child, and once
        /// initialized it goes straight into the pool.
        /// </summary>
        private IEnumerator _InstantiateChild(GameObject parent, GameObject prefab, bool clearTransform, List<IFilterData> datas, IAccordionMenuCell cell)
        {
            var index = m_Cells.FindIndex(_cell => _cell.Index == cell.Index);
            var go = parent.CreateAddChild(prefab, clearTransform);
            var newCell = go.GetComponent<IAccordionMenuCell>();
            // 初期化
            yield return Observable.FromCoroutine(() => newCell.InitializeAsChild(index, datas[index], (_cell) =>
            {
                cell.SetIsOpen(false);
                PopPool(_cell);
            })).StartAsCoroutine(_ => AddPool(newCell));
        }

        protected override void CloseAccordion(IAccordionMenuCell cell)
        {
            // Relies on the open child sitting right after its parent, as InstantiateChild places
            // it.
            var child =
                ScrollView.content.gameObject.GetComponentsInChildren<IAccordionMenuCell>()
                    .Where(
                        x => x.GetSiblingIndex() == (cell.GetSiblingIndex() + 1)).FirstOrDefault();
            PopPool(child);
        }

        private void AddPool(IAccordionMenuCell cell)
        {
            cell.GetGameObject().transform.SetParent(m_PoolRootObject.transform, false);
            m_CellsPool.Add(cell);
        }

        /// <summary>
        /// Moves the child with the given Index into the scroll content; it stays listed in
        /// m_CellsPool.
        /// </summary>
        private IAccordionMenuCell PushPool(int index)
        {
            var cell = m_CellsPool.Where(_cell => _cell.Index == index).FirstOrDefault();

            cell.GetGameObject().transform.SetParent(ScrollView.content.gameObject.transform, false);

            return cell;
        }

        /// <summary>
        /// Parking only changes the transform parent; the cell stays in m_CellsPool for reuse.
        /// </summary>
        private void PopPool(IAccordionMenuCell cell)
        {
            cell.GetGameObject().transform.SetParent(m_PoolRootObject.transform, false);
        }
    }
}
