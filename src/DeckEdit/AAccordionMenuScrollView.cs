/*
 * Builds a one-level accordion list inside a ScrollRect for data of type T. Initialize waits for
 * the subclass's LoadDataList to fill datas, then creates one parent cell per item under the
 * scroll content, and only then makes the view visible. Tapping a parent flips its open flag and
 * either inserts a child cell for the same data item directly after it or removes that child.
 * m_Cells tracks only parent cells, in data order, and a child is found again by its position
 * among the content's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DeckEdit
{
    public abstract class AAccordionMenuScrollView<T> : MonoBehaviour , IAccordionMenuScrollView
    {
        [SerializeField]
        protected ScrollRect scrollView;
        public ScrollRect ScrollView { get { return scrollView; } }

        [SerializeField]
        protected GameObject m_PrefabCellAsChild;
        public GameObject PrefabCellAsChild { get { return m_PrefabCellAsChild; } }

        [SerializeField]
        protected GameObject m_PrefabCellAsParent;
        public GameObject PrefabCellAsParent { get { return m_PrefabCellAsParent; } }

        [SerializeField]
        protected List<IAccordionMenuCell> m_Cells = new List<IAccordionMenuCell>();
        public List<IAccordionMenuCell> Cells { get { return m_Cells; } }

        [SerializeField]
        protected List<IAccordionMenuCell> m_CellsPool = new List<IAccordionMenuCell>();
        public List<IAccordionMenuCell> CellsPool { get { return m_CellsPool; } }
        /// <summary>
        /// Filled by LoadDataList; parent cell i and any child opened from it both show datas[i].
        /// </summary>
        protected List<T> datas;

        public virtual IEnumerator Initialize()
        {
            yield return Observable.FromCoroutine(() => LoadDataList()).StartAsCoroutine();
            // set parent item's cell
            yield return InstantiateParent(scrollView.content.gameObject, PrefabCellAsParent, false, datas);

            // Assumes a CanvasGroup on the ScrollRect's object; the view is shown only after all
            // parent cells are built.
            scrollView.GetComponent<CanvasGroup>().alpha = 1;
        }

        public abstract IEnumerator LoadDataList();

        public virtual IEnumerator ReInitialize()
        {
            throw new NotImplementedException();
        }

         protected virtual IEnumerator InstantiateParent(GameObject parent, GameObject prefab, bool clearTransform, List<T> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                var cell = parent.CreateAddChild(prefab, clearTransform);
                
                // The callback receives the flag as it was at tap time: true means the cell was
                // open, so it is marked closed and its child removed; false marks it open and adds
                // a child.
                yield return StartCoroutine(cell.GetComponent<IAccordionMenuCell>().InitializeAsParent<T>(i, datas[i], (isOpen, _cell) =>
                {
                    if (isOpen == true)
                    {
                        _cell.SetIsOpen(false);
                        CloseAccordion(_cell);
                    }
                    else
                    {
                        _cell.SetIsOpen(true);
                        OpenAccordion(_cell);
                    }
                }));

                m_Cells.Add(cell.GetComponent<IAccordionMenuCell>());
            }
        }

        protected virtual IEnumerator InstantiateChild(GameObject parent, GameObject prefab, bool clearTransform, List<T> datas, IAccordionMenuCell cell)
        {
            // Parents are stored in data order with Index equal to their data position, so this
            // lookup also gives the datas index.
            int index = m_Cells.FindIndex(_cell => _cell.Index == cell.Index);
            var newCell = scrollView.content.gameObject.CreateAddChild(PrefabCellAsChild, false);
            yield return Observable.FromCoroutine(() => newCell.GetComponent<IAccordionMenuCell>().InitializeAsChild<T>(index, datas[index], (_cell) =>
            {
                // A tap on the child also closes the accordion: the parent's flag is cleared
                // before the child is destroyed.
                cell.SetIsOpen(false);
                DestroyAccordion(_cell);
            })).StartAsCoroutine(_ =>
            {
                // Runs after the child finishes initializing and moves it right after its parent.
                // Example: parents at siblings 0, 1, 2; opening parent 1 puts the child at 2 and
                // pushes parent 2 to 3.
                var siblingIndex = cell.GetSiblingIndex() + 1;
                newCell.transform.SetSiblingIndex(siblingIndex);
            });
        }

        protected virtual void AdjustPosition(RectTransform root, RectTransform parent, RectTransform child, int sibling, float duration = 0.3f)
        {
        }

        protected virtual void OpenAccordion(IAccordionMenuCell cell)
        {
            Observable.FromCoroutine(() => InstantiateChild(scrollView.content.gameObject, PrefabCellAsChild, false, datas, cell)).StartAsCoroutine();
        }

        protected virtual void CloseAccordion(IAccordionMenuCell cell)
        {
            var index = cell.GetSiblingIndex();
            var cells = scrollView.content.gameObject.GetComponentsInChildren<IAccordionMenuCell>();

            // Relies on the open child sitting directly after its parent, as InstantiateChild
            // places it, and on the found cells following sibling order; in the example above,
            // closing parent 1 destroys the cell at position 2.
            DestroyAccordion(cells[index+1]);
        }
         protected virtual void DestroyAccordion(IAccordionMenuCell cell)
         {
            Destroy(cell.GetGameObject());
         }
    }
}
