/*
 * Base for cells of the accordion list. A cell is set up as a parent or a child, stores its index
 * and type, runs an overridable setup step, and, if it has a Button, forwards taps to the list's
 * callback. The cell only records its open flag; the scroll view decides what opening or closing
 * does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DeckEdit;

namespace DeckFilter
{
    public abstract class AAccordionMenuCell : MonoBehaviour ,IAccordionMenuCell
    {
        public AccordionCellType CellType { get; protected set; }
        public int Index { get; protected set; }
        public bool IsOpen { get; protected set; }

        public virtual IEnumerator InitializeAsParent<T>(int index,T data,Action<bool,IAccordionMenuCell> isTaped)
        {
            Index = index;
            CellType = AccordionCellType.Parent;

            yield return this._InitializeAsParent<T>(data);
            var button = GetComponent<Button>();

            if (button != null)
            {
                button.OnClickAsObservable().Subscribe(_ =>
                {
                    // Passes IsOpen as read at tap time, before the callback changes it through
                    // SetIsOpen.
                    isTaped(this.IsOpen,this);
                }).AddTo(this);
            }
        }

        public virtual IEnumerator ReInitializeAsParent()
        {
            throw new NotImplementedException();
        }

        public virtual IEnumerator InitializeAsChild<T>(int index, T data, Action<IAccordionMenuCell> isTaped)
        {
            Index = index;
            CellType = AccordionCellType.Child;

            // AddTo(this) ties the setup coroutine to this object, so it stops if the cell is
            // destroyed.
            yield return Observable.FromCoroutine(() => this._InitializeAsChild<T>(data)).ToYieldInstruction().AddTo(this);

            var button = GetComponent<Button>();

            // Cells without a Button are still initialized but never report taps.
            if (button != null)
            {
                GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
                {
                    isTaped(this);
                }).AddTo(this);
            }
        }

        public virtual IEnumerator ReInitializeAsChild()
        {
            throw new NotImplementedException();
        }

        public int GetSiblingIndex()
        {
            return transform.GetSiblingIndex();
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public void SetIsOpen(bool state)
        {
            this.IsOpen = state;
        }

        protected virtual IEnumerator _InitializeAsParent<T>(T data)
        {
            // The default setup just waits one frame; subclasses fill in the cell from data.
            yield return null;
        }
        protected virtual IEnumerator _InitializeAsChild<T>(T data)
        {
            yield return null;
        }
    }
}
