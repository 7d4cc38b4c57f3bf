/*
 * Contract for accordion-menu cells, which are created either as a parent or as a child. Setup and
 * re-setup return IEnumerator so they can run as Unity coroutines. A parent's tap callback
 * receives a bool along with the cell; a child's receives only the cell.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	public enum AccordionCellType
	{
		/// <summary>
		/// Values are fixed at 0 and 1 rather than left implicit.
		/// </summary>
		Parent = 0x0,
		Child = 0x1
	}
}
namespace DeckEdit
{
	public interface IAccordionMenuCell {
		AccordionCellType CellType { get; }

		int Index { get; }

		bool IsOpen { get; }

		IEnumerator InitializeAsParent<T>(int index,
			T data,
			System.Action<bool, IAccordionMenuCell> isTaped);

		IEnumerator ReInitializeAsParent();

		IEnumerator InitializeAsChild<T>(int index,
			T data,
			System.Action<IAccordionMenuCell> isTaped);

		IEnumerator ReInitializeAsChild();

		void SetIsOpen(bool state);

		int GetSiblingIndex();

		GameObject GetGameObject();
	}
}
