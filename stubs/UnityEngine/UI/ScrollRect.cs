// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): the scroll settings and positions as set.
// There is no drag physics: velocity is kept as set and StopMovement clears it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted = 0,
			Elastic = 1
		}

		[SerializeField]
		private RectTransform m_Content;

		[SerializeField]
		private bool m_Horizontal = true;

		[SerializeField]
		private bool m_Vertical = true;

		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		public MovementType movementType { get; set; } = MovementType.Elastic;

		public Vector2 velocity { get; set; }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			// The value is only stored here; Unity's setter moves the content to that position,
			// and its getter reads the position back from the content and viewport bounds.
			set
			{
				if (m_NormalizedPosition == value) return;
				m_NormalizedPosition = value;
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}

		public void StopMovement() { velocity = Vector2.zero; }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData) { }

		public virtual void OnEndDrag(PointerEventData eventData) { }

		public virtual void OnScroll(PointerEventData data) { }
	}
}
