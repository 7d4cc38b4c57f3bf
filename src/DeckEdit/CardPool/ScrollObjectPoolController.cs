/*
 * Keeps a fixed pool of item RectTransforms laid out as a grid inside a ScrollRect content, and
 * reuses them row by row while the user scrolls, so only the visible rows plus a buffer ever
 * exist. Setup sizes the pool and the ScrollRect. Resize places every pooled item at its slot,
 * instantly on the first call and otherwise animated in by CoPlaySort. Update moves whole rows
 * from one edge to the other as the scroll offset crosses row boundaries. Each placement is
 * reported through m_OnUpdateItem with its data index so a listener can fill the item.
 * DisplayList, DiffRowNoAtBase and DiffPreFramePosition are the state shared between Resize and
 * the recycling code, and Resize resets all three.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DeckEdit.CardPool
{
    public class ScrollObjectPoolController : UIBehaviour
    {
        /// <summary>
        /// Parent for pooled items beyond ValidItemCount; Resize moves them here and deactivates
        /// them.
        /// </summary>
        public Transform m_PoolObjectRoot;
        [SerializeField] protected RectTransform m_ItemBasePrefab;
        protected Direction direction = Direction.Vertical;
        public enum Direction { Vertical, Horizontal }

        // ソートが開始された時のイベント
        public UnityAction EventStartSort { get; set; }
        // ソートが完了した時のイベント
        public UnityAction EventEndtSort { get; set; }
        private RectTransform m_rectTransform;
        public OnItemInitialize m_OnInitializeItem = new OnItemInitialize();
        public OnItemPositionChange m_OnUpdateItem = new OnItemPositionChange();

        /// <summary>
        /// Every item ever instantiated; the list only grows, and Resize decides which of them are
        /// shown.
        /// </summary>
        [System.NonSerialized] public List<RectTransform> m_itemList = new List<RectTransform>();
        /// <summary>
        /// Grid shape computed in UpdateParam: Width is the number of columns that fit the area,
        /// and Height is the number of rows needed to cover it.
        /// </summary>
        public NumObject NumInPage = new NumObject();

        /// <summary>
        /// Extra rows kept beyond the visible ones, so the pool holds Width * (Height + 3) items.
        /// </summary>
        private const int                       BUFFER_LINE_SIZE = 3;
        protected int                           ItemBufferSize { get; set; }//必要なオブジェクトの数
        protected int                           ValidItemCount { get; set; }//有効なオブジェクトの数
        protected int                           DiffRowNoAtBase { get; set; }//基準位置から見た、次の検索インデックス
        protected float                         DiffPreFramePosition { get; set; }//前フレームから動いた距離
        /// <summary>
        /// Items currently shown, kept top row first by SortItem, so the first and last Width
        /// entries are the rows at each edge.
        /// </summary>
        protected List<RectTransform>           DisplayList = new List<RectTransform>();
        protected bool                          IsInitialized { get; set; }
        protected int                           ObjectNum { get; set; }
        protected Vector2                       ScrollAreaSize { get; set; }
        protected Vector2                       CellSize { get; set; }
        protected Vector2                       CellSpacing { get; set; }

        /// <summary>
        /// Target position of each item for the sort animation; CreateItem grows it together with
        /// m_itemList, so Resize can index both lists by the same i.
        /// </summary>
        protected List<Vector2> SortPositions = new List<Vector2>();

        protected RectTransform _RectTransform
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = GetComponent<RectTransform>();
                }
                return m_rectTransform;
            }
        }

        // スクロールしている量を取得する。
        private float AnchoredPosition
        {
            get
            {
                // In the vertical layout the content moves up as the user scrolls down, so the
                // value is negated and becomes more negative the further down the view is.
                return (direction == Direction.Vertical) ? -_RectTransform.anchoredPosition.y : _RectTransform.anchoredPosition.x;
            }
        }

        // 同一方向のアイテムの間隔を取得する。
        public float ItemScale
        {
            get
            {
                // Row pitch along y; the recycling code treats it as the scroll distance that one
                // row move accounts for.
                return (CellSize.y + CellSpacing.y);
            }
        }
        /// <summary>
        /// Marks the component ready for Update; recycling still does nothing until Resize fills
        /// DisplayList, because both checks need it to be non-empty.
        /// </summary>
        protected override void Start()
        {
            CellSize = Vector2.zero;
            CellSpacing = Vector2.zero;
            IsInitialized = true;
        }

        public void Initialize()
        {
        }

        void Update()
        {
            if (!IsInitialized)
                return;

            // One counter is shared by both loops; more than 1000 row moves in one frame logs an
            // error and destroys this component.
            var cnt = 0;

            //下側に足りない
            while (IsNeedNextItemsLower())
            {
                DiffPreFramePosition -= ItemScale;
                AddNextItemLower();
                DiffRowNoAtBase += 1;

                if (cnt++ > 1000)
                {
                    Debug.LogError("cnt over");
                    Destroy(this);
                    break;
                }
            }

            //上側が足りない
            while (IsNeedNextItemsUpper())
            {
                DiffPreFramePosition += ItemScale;
                DiffRowNoAtBase -= 1;
                AddNextItemUpper();

                if (cnt++ > 1000)
                {
                    Debug.LogError("cnt over");
                    Destroy(this);
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the pool with the count computed for the minimum cell size passed in, then lays
        /// the items out at the default size. Finally it lets the IInfiniteScrollSetup component on
        /// the same object finish the setup with the column count.
        /// </summary>
        public void Setup(int objNum, Vector2 scrollAreaSize, Vector2 minCellSize, Vector2 defaultCellSize, Vector2 defaultSpacingSize)
        {
            SetupParam(objNum, scrollAreaSize, minCellSize);
            CreateItem(ValidItemCount);

            Resize(defaultCellSize, defaultSpacingSize, true);
            var setUp = GetComponent<IInfiniteScrollSetup>();
            setUp.OnPostSetupItems(NumInPage.Width);
        }

        public void UpdateFilterProcess()
        {
            Resize(CellSize, CellSpacing);
        }

        /// <summary>
        /// Scrolls back to the top and clears the recycling state so that item i maps to data index
        /// i again. It then recomputes the grid and creates more items if the new grid needs them.
        /// </summary>
        public void Resize(Vector2 cellSize, Vector2 spacingSize, bool isFirst = false)
        {
            DiffRowNoAtBase = 0;
            DiffPreFramePosition = 0f;

            var rectTransform = GetComponent<RectTransform>();
            rectTransform.anchoredPosition = Vector2.zero;
            // Orders the pool by current position, top row first, before items are handed out by
            // index.
            m_itemList.Sort(CompareSimpleAsc);

            UpdateParam(cellSize, spacingSize);
            if (m_itemList.Count < ValidItemCount)
            {
                CreateItem(ValidItemCount - m_itemList.Count);
            }

            DisplayList.Clear();
            for (var i = 0; i < m_itemList.Count; i++)
            {
                var rectTransformOfItem = m_itemList[i];
                // Surplus items are reported with index -1, moved under m_PoolObjectRoot and
                // hidden; they are left out of DisplayList.
                if (i >= ValidItemCount)
                {
                    m_OnUpdateItem.Invoke(-1, rectTransformOfItem.gameObject, true);
                    rectTransformOfItem.transform.SetParent(m_PoolObjectRoot, false);
                    if (rectTransformOfItem.gameObject.activeSelf)
                    {
                        rectTransformOfItem.gameObject.SetActive(false);
                    }
                    continue;
                }
                else
                {
                    m_OnUpdateItem.Invoke(i, rectTransformOfItem.gameObject, true);
                    rectTransformOfItem.transform.SetParent(transform, false);
                    if (!rectTransformOfItem.gameObject.activeSelf)
                    {
                        rectTransformOfItem.gameObject.SetActive(true);
                    }
                }
                rectTransformOfItem.transform.localScale = Vector3.one;
                rectTransformOfItem.sizeDelta = cellSize;
                // The first layout places items directly. Later calls start each item in its own
                // column at the row below the buffer, and record the real slot for CoPlaySort.
                if (isFirst)
                {
                    rectTransformOfItem.anchoredPosition = GetAnchoredPosition(i);
                }
                else
                {
                    rectTransformOfItem.anchoredPosition = GetStartAnchoredPositionSort(i);
                    SortPositions[i] = GetAnchoredPosition(i);
                }
                DisplayList.Add(rectTransformOfItem);
            }

            // Without animation the end-of-sort event fires at once; otherwise the start event
            // fires here and CoPlaySort raises the end event.
            if (isFirst)
            {
                if (EventEndtSort != null)
                    EventEndtSort();
            }
            else
            {
                if (EventStartSort != null)
                    EventStartSort();

                StartCoroutine(CoPlaySort());
            }
        }

        /// <summary>
        /// Starts one 0.2-second tween per valid item, one frame apart. The sort sound plays for
        /// the first PLAY_SE_COUNT_MAX_TO_SORT tweens to finish, through a counter shared by all
        /// callbacks.
        /// </summary>
        IEnumerator CoPlaySort()
        {
            int counter = 0;
            for (var i = 0; i < ValidItemCount; i++)
            {
                var item = m_itemList[i];
                item.DOAnchorPos(SortPositions[i], 0.2f).OnComplete(() =>
                {
                    if (counter++ < DeckEditDefine.PLAY_SE_COUNT_MAX_TO_SORT)
                    {
                        SEManager<DeckEditSEManager.CueId>.Instance.Play(DeckEditSEManager.CueId.kSortCard);
                    }
                });

                yield return null;
            }

            // Raised once the last tween has been started, while that tween can still be running.
            if (EventEndtSort != null)
                EventEndtSort();
        }

        /// <summary>
        /// Lowers ValidItemCount at once when the data shrinks; a larger count only takes effect at
        /// the next UpdateParam call from Resize.
        /// </summary>
        public void UpdateDisplayObjectNum(int objNum)
        {
            ObjectNum = objNum;

            if (ValidItemCount > ObjectNum)
            {
                ValidItemCount = ObjectNum;
            }
        }

        /// <summary>
        /// Start point below the grid in the item's own column. For example, Width 4 and Height 3
        /// give index 36 + column, which GetAnchoredPosition puts at row 9.
        /// </summary>
        protected Vector2 GetStartAnchoredPositionSort(int itemNo)
        {
            var rowIndex = itemNo % NumInPage.Width;
            var row = NumInPage.Width * NumInPage.Height * BUFFER_LINE_SIZE + rowIndex;

            return GetAnchoredPosition(row);
        }

        /// <summary>
        /// The column is the index mod Width and the row is the index divided by Width, each
        /// multiplied by cell plus spacing, with y growing downward and CardPoolController's offset
        /// added. For example, Width 4, index 6, cell 100x150 and spacing 10x20 give (220, -170)
        /// before the offset.
        /// </summary>
        protected Vector2 GetAnchoredPosition(int itemNo)
        {
            var rowIndex = itemNo % NumInPage.Width;
            var row = itemNo / NumInPage.Width;

            var x = rowIndex * CellSize.x + rowIndex * CellSpacing.x;

            var y = row * CellSize.y + row * CellSpacing.y;

            return new Vector2(x + CardPoolController.Instance.m_Offset.x, -y - CardPoolController.Instance.m_Offset.y);
        }

        /// <summary>
        /// Stores the count and area, computes the grid with the minimum cell size and no spacing,
        /// and makes this object the content of the parent ScrollRect, scrolling only along
        /// direction.
        /// </summary>
        protected void SetupParam(int objNum, Vector2 scrollAreaSize, Vector2 minCellSize)
        {
            ObjectNum = objNum;
            ScrollAreaSize = scrollAreaSize;
            UpdateParam(minCellSize, Vector2.zero);

            var scrollRect = GetComponentInParent<ScrollRect>();
            scrollRect.horizontal = (direction == Direction.Horizontal);
            scrollRect.vertical = (direction == Direction.Vertical);
            scrollRect.content = _RectTransform;
        }

        /// <summary>
        /// Each new item is parented here, activated and given a SortPositions entry, so the two
        /// lists stay the same length.
        /// </summary>
        protected void CreateItem(int num)
        {
            for (var i = 0; i < num; i++)
            {
                var item = Instantiate(m_ItemBasePrefab);
                item.SetParent(transform, false);
                m_itemList.Add(item);
                item.gameObject.SetActive(true);
                SortPositions.Add(Vector2.zero);
            }
        }

        public List<RectTransform> GetItemList()
        {
            return m_itemList;
        }

        /// <summary>
        /// Example: area 500x700 with cell 120x160 gives Width floor(4.17) = 4, Height ceil(4.38) =
        /// 5 and ItemBufferSize 4 * (5 + 3) = 32; with 20 objects, ValidItemCount is 20. Spacing is
        /// not used in the column or row count.
        /// </summary>
        protected void UpdateParam(Vector2 cellSize, Vector2 spacingSize)
        {
            CellSize = cellSize;
            CellSpacing = spacingSize;
            NumInPage.Width = Mathf.FloorToInt(ScrollAreaSize.x / cellSize.x);
            NumInPage.Height = Mathf.CeilToInt(ScrollAreaSize.y / cellSize.y);
            Debug.Log("Num.Width : " + NumInPage.Width + " NumHeight : " + NumInPage.Height);

            ItemBufferSize = NumInPage.Width * (NumInPage.Height + BUFFER_LINE_SIZE);

            ValidItemCount = (ItemBufferSize > ObjectNum ? ObjectNum : ItemBufferSize);

            Debug.Log("CreateNum : " + ValidItemCount);
        }

        protected int GetRowNo(int no)
        {
            return no / NumInPage.Width;
        }

        //下側に足りない
        protected bool IsNeedNextItemsLower()
        {
            // True once the view has moved more than two rows below the last recycled position.
            return ((AnchoredPosition - DiffPreFramePosition) < -ItemScale * 2) && DisplayList.Count > 0;
        }

        /// <summary>
        /// Orders by y descending so the top row comes first, then by x descending within a row.
        /// </summary>
        void SortItem()
        {
            //並び順を修正
            DisplayList.Sort((l, r) =>
            {
                if (l.anchoredPosition.y != r.anchoredPosition.y)
                {
                    return (int)(r.anchoredPosition.y - l.anchoredPosition.y);
                }
                else
                {
                    return (int)(r.anchoredPosition.x - l.anchoredPosition.x);
                }
            });
        }


        /// <summary>
        /// Moves the first Width entries, the top row, to the row just past the buffer,
        /// ItemBufferSize items after the current base row. It then re-sorts so these items become
        /// the last entries.
        /// </summary>
        void AddNextItemLower()
        {
            for (var j = 0; j < NumInPage.Width; j++)
            {
                var firstData = DisplayList[j];
                firstData.anchoredPosition = GetAnchoredPosition(DiffRowNoAtBase * NumInPage.Width + j + ItemBufferSize);
                m_OnUpdateItem.Invoke(DiffRowNoAtBase * NumInPage.Width + j + ItemBufferSize, firstData.gameObject, false);
            }

            SortItem();
        }

        //上側が足りない
        protected bool IsNeedNextItemsUpper()
        {
            // Needs the view to be less than one row below the recycled position; the
            // DiffPreFramePosition != 0 test stops it once the base row is back at the top.
            return ((AnchoredPosition - DiffPreFramePosition) > -ItemScale) && DiffPreFramePosition != 0 && DisplayList.Count > 0;

        }

        /// <summary>
        /// Moves the last Width entries, the bottom row, to DiffRowNoAtBase, which Update has
        /// already lowered, then re-sorts so these items lead the list.
        /// </summary>
        void AddNextItemUpper()
        {
            for (var j = 0; j < NumInPage.Width; j++)
            {
                var lastData = DisplayList[DisplayList.Count - NumInPage.Width + j];
                lastData.anchoredPosition = GetAnchoredPosition(DiffRowNoAtBase * NumInPage.Width + j);
                m_OnUpdateItem.Invoke(DiffRowNoAtBase * NumInPage.Width + j, lastData.gameObject, false);
            }

            SortItem();
        }

        /// <summary>
        /// Same order as SortItem: higher y first, then larger x first; equal positions compare as
        /// 0.
        /// </summary>
        int CompareSimpleAsc(RectTransform a, RectTransform b)
        {
            var diff = a.anchoredPosition.y - b.anchoredPosition.y;
            if (diff == 0)
            {
                if (a.anchoredPosition.x == b.anchoredPosition.x)
                {
                    return 0;
                }
                // The result depends only on position, not on any stable ordering.
                return a.anchoredPosition.x < b.anchoredPosition.x ? 1 : -1;
            }
            return diff < 0 ? 1 : -1;
        }
    }

    /// <summary>
    /// Inspector-serializable event types. OnItemPositionChange carries the data index (-1 for a
    /// surplus item), the item object, and whether the call came from Resize rather than from
    /// scrolling.
    /// </summary>
    [System.Serializable]
    public class OnItemInitialize : UnityEvent<GameObject, int, bool> { }

    [System.Serializable]
    public class OnItemPositionChange : UnityEvent<int, GameObject, bool> { }

    /// <summary>
    /// Grid dimensions set by UpdateParam: columns in Width, visible rows in Height.
    /// </summary>
    public class NumObject
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
