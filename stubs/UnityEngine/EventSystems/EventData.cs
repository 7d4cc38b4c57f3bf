// Stand-in for the UnityEngine.EventSystems event data (Unity engine): what a pointer event carries,
// as plain values the caller sets and reads back, and the result of a raycast.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual void Reset() { m_Used = false; }

		public virtual void Use() { m_Used = true; }

		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
