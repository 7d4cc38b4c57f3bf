// Stand-in for the UnityEngine.UI controls (Unity engine): Selectable, Button, Toggle, ToggleGroup and
// Slider. They keep their values; a value set from code raises the control's event as Unity does,
// and a click (OnPointerClick, called by a script or a test) acts as a tap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition
		{
			None = 0,
			ColorTint = 1
		}

		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

		public Transition transition { get; set; } = Transition.ColorTint;

		public SpriteState spriteState { get; set; }

		/// <summary>
		/// Only the interactable flag counts here; Unity also returns false when an enclosing
		/// CanvasGroup disallows interaction.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }

		public virtual void OnPointerUp(PointerEventData eventData) { }

		public virtual void OnPointerEnter(PointerEventData eventData) { }

		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>
		/// Any pointer button clicks here; Unity's Button ignores clicks other than the left
		/// button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField]
		private bool m_IsOn;

		[SerializeField]
		private ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public Graphic graphic;

		public bool isOn { get { return m_IsOn; } set { SetValue(value, true); } }

		public void SetIsOnWithoutNotify(bool value) { SetValue(value, false); }

		private void SetValue(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// A toggle turned off stays off even when it was the group's last one on; Unity turns
			// it back on unless the group allows switching off.
			if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
			isOn = !isOn;
		}

		protected override void OnEnable()
		{
			if (m_Group != null) m_Group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		[SerializeField]
		private bool m_AllowSwitchOff;

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			// A toggle not registered with this group is accepted here; Unity throws an
			// ArgumentException for it.
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
		}

		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField]
		private float m_MinValue;

		[SerializeField]
		private float m_MaxValue = 1f;

		[SerializeField]
		private bool m_WholeNumbers;

		[SerializeField]
		protected float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value { get { return m_Value; } set { Set(value); } }

		protected virtual void Set(float input) { Set(input, true); }

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}
}
