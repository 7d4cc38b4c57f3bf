/*
 * Keeps a small pool of item objects under the scroll content and moves them as rows pass, so many
 * rows need few objects. Setup sizes the pool from the viewport and item size, places the items
 * from startRow and enables Update. Update rotates items between the head and tail of m_ItemList
 * and reports each new row through onUpdateItem. Item i always shows row m_HeadRow + i.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 再利用スクロール: 見えている行数 + 余分の数だけアイテムを作り、スクロールに合わせて
/// はみ出した行を反対側へ回し、新しい行番号で onUpdateItem を呼ぶ.
/// このコンポーネントはスクロールの content に付け、アイテムはその子に作る.
/// </summary>
public class UtilInfiniteScroll : UIBehaviour
{
	public enum Direction { Vertical, Horizontal }

	[SerializeField, Tooltip("アイテムのプレハブ")]
	protected RectTransform m_ItemBase;
	[SerializeField]
	protected Direction m_Direction = Direction.Vertical;

	[System.Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	protected readonly List<RectTransform> m_ItemList = new List<RectTransform>();
	// 先頭のアイテムが表示している行番号
	protected int m_HeadRow;
	// true なら先頭より上(負の行)へはスクロールしない
	protected bool m_IsLimit;
	protected bool m_IsSetup;

	private RectTransform m_RectTransform;
	protected RectTransform _RectTransform
	{
		get
		{
			if (m_RectTransform == null)
			{
				m_RectTransform = GetComponent<RectTransform>();
			}
			return m_RectTransform;
		}
	}

	// content の位置(行が進むと負になる).
	public float AnchoredPosition
	{
		get
		{
			// SetScroll stores a scroll of s as y = s or x = -s, so this returns -s in both
			// directions.
			return (m_Direction == Direction.Vertical) ? -_RectTransform.anchoredPosition.y : _RectTransform.anchoredPosition.x;
		}
	}

	// 1行の大きさ.
	public float ItemScale
	{
		get
		{
			// Without a prefab the size is 0: Setup creates no items and Update returns at once.
			if (m_ItemBase == null) return 0f;
			return (m_Direction == Direction.Vertical) ? m_ItemBase.sizeDelta.y : m_ItemBase.sizeDelta.x;
		}
	}

	/// <summary>
	/// isScroll: スクロールを許すか. margin: 見えている行数に足して作るアイテム数.
	/// isLimit: 負の行へ行かせないか. startRow: 最初に先頭に来る行.
	/// </summary>
	public void Setup(bool isScroll, int margin, bool isLimit, int startRow)
	{
		m_IsLimit = isLimit;
		ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
		float viewSize = 0f;
		if (scrollRect != null)
		{
			scrollRect.horizontal = isScroll && m_Direction == Direction.Horizontal;
			scrollRect.vertical = isScroll && m_Direction == Direction.Vertical;
			RectTransform view = scrollRect.GetComponent<RectTransform>();
			viewSize = (m_Direction == Direction.Vertical) ? view.sizeDelta.y : view.sizeDelta.x;
		}
		// Example: a 500 tall view with 120 tall items gives ceil(4.17) = 5, plus margin 2 = 7
		// items.
		int count = (ItemScale > 0f ? Mathf.CeilToInt(viewSize / ItemScale) : 1) + margin;
		// Starting at the current count, a repeat Setup only adds the items still missing.
		for (int i = m_ItemList.Count; i < count && m_ItemBase != null; i++)
		{
			RectTransform item = Instantiate(m_ItemBase);
			item.SetParent(transform, false);
			item.gameObject.SetActive(true);
			m_ItemList.Add(item);
			OnAttachItem(item.gameObject);
		}

		// Runs after the items exist but before they are placed for startRow.
		OnPostSetup();

		m_HeadRow = startRow;
		// Example: startRow 3 with 120 tall items scrolls the content by 360.
		SetScroll(startRow * ItemScale);
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			UpdateItem(m_ItemList[i], startRow + i);
		}
		m_IsSetup = true;
	}

	/// <summary>
	/// アイテムと位置を捨てて、次の Setup でもう一度作る.
	/// </summary>
	public void ResetParam()
	{
		m_ItemList.Clear();
		m_HeadRow = 0;
		m_IsSetup = false;
		SetScroll(0f);
	}

	protected virtual void OnAttachItem(GameObject obj)
	{
	}

	protected virtual void OnPostSetup()
	{
		UtilIInfiniteScrollSetup setup = GetComponent(typeof(UtilIInfiniteScrollSetup)) as UtilIInfiniteScrollSetup;
		if (setup != null)
		{
			setup.OnPostSetupItems();
		}
	}

	protected void Update()
	{
		if (!m_IsSetup || m_ItemList.Count == 0 || ItemScale <= 0f)
			return;

		// With the limit on, a scroll past the start is pulled back to 0 each frame.
		if (m_IsLimit && -AnchoredPosition < 0f)
		{
			SetScroll(0f);
		}
		// 先頭の行が見えなくなったら末尾へ回す
		while (-AnchoredPosition > (m_HeadRow + 1) * ItemScale)
		{
			// Example with 120 tall items and head row 0: a scroll of 250 runs this twice (250 >
			// 120, 250 > 240), leaving head row 2.
			RectTransform head = m_ItemList[0];
			m_ItemList.RemoveAt(0);
			m_ItemList.Add(head);
			UpdateItem(head, m_HeadRow + m_ItemList.Count);
			m_HeadRow++;
		}
		// 先頭より手前が見えたら末尾を先頭へ回す
		while (-AnchoredPosition < m_HeadRow * ItemScale && (!m_IsLimit || m_HeadRow > 0))
		{
			// Mirror case: a scroll of 100 with head row 2 runs twice and stops at head row 0.
			RectTransform tail = m_ItemList[m_ItemList.Count - 1];
			m_ItemList.RemoveAt(m_ItemList.Count - 1);
			m_ItemList.Insert(0, tail);
			// Lowered first, so the moved item shows the new head row.
			m_HeadRow--;
			UpdateItem(tail, m_HeadRow);
		}
	}

	protected void UpdateItem(RectTransform item, int row)
	{
		// Rows run down or right from the content origin, matching SetScroll.
		item.anchoredPosition = (m_Direction == Direction.Vertical) ? new Vector2(0f, -row * ItemScale) : new Vector2(row * ItemScale, 0f);
		onUpdateItem.Invoke(row, item.gameObject);
	}

	private void SetScroll(float amount)
	{
		_RectTransform.anchoredPosition = (m_Direction == Direction.Vertical) ? new Vector2(_RectTransform.anchoredPosition.x, amount) : new Vector2(-amount, _RectTransform.anchoredPosition.y);
	}
}
