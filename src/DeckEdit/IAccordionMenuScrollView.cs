/*
 * Contract for a scroll view that builds accordion cells from a parent prefab and keeps them in
 * Cells. Initialization, re-initialization and data loading run as coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	public interface IAccordionMenuScrollView
	{
		ScrollRect ScrollView { get; }

		GameObject PrefabCellAsParent { get; }

		List<IAccordionMenuCell> Cells { get; }

		IEnumerator Initialize();
		IEnumerator ReInitialize();

		IEnumerator LoadDataList();
	}

	/// <summary>
	/// アコーディオンの要素データ (フィルタ情報などが実装する目印).
	/// </summary>
	public interface IAccordionElementData
	{
	}
}
