// Stand-in for the UnityEngine.UI layout components (Unity engine): layout groups and LayoutElement
// hold their settings; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
		public int constraintCount { get; set; } = 2;
	}

	public class LayoutElement : UIBehaviour
	{
		public virtual float minWidth { get; set; } = -1f;
		public virtual float minHeight { get; set; } = -1f;
		public virtual float preferredWidth { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
	}
}
