/*
 * Builds a two-level accordion in a ScrollRect from datas, which a subclass must set before
 * Initialize runs. For each headline it creates a header cell and, right after it in sibling
 * order, a hidden panel whose OptionHelpAccordionSubLineManager carries the same index. Header
 * clicks toggle the matching panel through FindCell, which looks panels up by that index. The
 * close button only deactivates the view, and disabling the view closes every panel, so reopening
 * shows all headlines collapsed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

namespace Option
{
    public class OptionAccordionMenuScrollView<T> : MonoBehaviour where T : OptionAccordionMenuHeadLineData
    {
        [SerializeField]
        protected ScrollRect scrollView;
        [SerializeField]
        private GameObject headLineCellPrefab;
        [SerializeField]
        private GameObject subLineCellPrefab;
        [SerializeField]
        private Button closeButton;

        protected List<T> datas;

        protected List<OptionAccordionMenuCell> cells = new List<OptionAccordionMenuCell>();

        public IEnumerator Initialize()
        {
            for (int i = 0; i < datas.Count; i++) 
            {
                var cell = scrollView.content.gameObject.CreateAddChild (headLineCellPrefab, false);
                var menuCell = cell.GetComponent<OptionAccordionMenuCell> ();
                // A cell reported as open is closed and its panel hidden; otherwise it is opened
                // and its panel shown. Panels of other headlines keep their state.
                yield return StartCoroutine (menuCell.Init (i, datas [i], (isOpen, _cell) => {
                    if (isOpen) {
                        _cell.SetIsOpen (false);
                        CloseAccordion (_cell);
                    } else {
                        _cell.SetIsOpen (true);
                        OpenAccordion (_cell);
                    }
                }));
                cells.Add (menuCell);
                // The header must be in cells before SetAccordion runs, because SetAccordion looks
                // its index up in that list.
                yield return SetAccordion (menuCell);
            }
            closeButton.OnClickAsObservable ().Subscribe (_ => {
                gameObject.SetActive (false);
            }).AddTo (this);
            // The scroll view becomes visible only after all rows exist, and it needs a
            // CanvasGroup component.
            scrollView.GetComponent<CanvasGroup> ().alpha = 1f;
            this.OnDisableAsObservable ().Subscribe (_ => {
                cells.ForEach (cell => {
                    cell.SetIsOpen (false);
                    CloseAccordion (cell);
                });
            }).AddTo (this);
            yield break;
        }

        IEnumerator SetAccordion(OptionAccordionMenuCell cell)
        {
            // Headers are added in order with index i, so this lookup returns the same number as
            // cell.index; for example, the third header gives 2.
            int index = cells.FindIndex (_cell => _cell.index == cell.index);
            GameObject newCell = scrollView.content.gameObject.CreateAddChild (subLineCellPrefab, false);
            var subLineManager = newCell.GetComponentInChildren<OptionHelpAccordionSubLineManager> (true);
            yield return StartCoroutine (subLineManager.Initialize (index, datas[index].SubLineList, () => {
                cells[index].SetIsOpen(false);
            }));
            // Putting the panel directly after its header keeps each panel under its own headline
            // instead of at the end of the content.
            int sibling = cell.transform.GetSiblingIndex () + 1;
            newCell.transform.SetSiblingIndex (sibling);
            newCell.SetActive (false);
        }

        void OpenAccordion(OptionAccordionMenuCell cell)
        {
            var child = FindCell (cell);
            child.gameObject.SetActive (true);
        }

        void CloseAccordion(OptionAccordionMenuCell cell)
        {
            var child = FindCell (cell);
            child.gameObject.SetActive (false);
        }

        OptionHelpAccordionSubLineManager FindCell(OptionAccordionMenuCell cell)
        {
            int index = cells.FindIndex (_cell => _cell.index == cell.index);
            // Inactive objects are included (true) because closed panels are deactivated, and they
            // could not be found to reopen otherwise.
            var list = this.scrollView.content.gameObject.GetComponentsInChildren<OptionHelpAccordionSubLineManager> (true).ToList ();
            return list.Find (c => c.Index == index);
        }
    }
}
