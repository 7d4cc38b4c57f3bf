// Stand-in for UnityEngine.UI.InputField and Dropdown (Unity engine): the text and the chosen option
// as set from code, with their change events; there is no keyboard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum ContentType
		{
			Standard = 0,
			IntegerNumber = 2
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField]
		protected string m_Text = string.Empty;

		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public int characterLimit { get; set; }

		public ContentType contentType { get; set; }

		public Text textComponent { get; set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }

			public string text { get; set; }

			public Sprite image { get; set; }
		}

		[SerializeField]
		private List<OptionData> m_Options = new List<OptionData>();

		[SerializeField]
		private int m_Value;

		public Text captionText { get; set; }

		public Image captionImage { get; set; }

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
				if (m_Value == v) return;
				// No change event is raised, whereas Unity's Dropdown invokes onValueChanged; this
				// Dropdown has no such event.
				m_Value = v;
				RefreshShownValue();
			}
		}

		public void RefreshShownValue()
		{
			OptionData data = m_Value < m_Options.Count ? m_Options[m_Value] : null;
			if (captionText != null) captionText.text = data != null ? data.text ?? string.Empty : string.Empty;
			if (captionImage != null) captionImage.sprite = data != null ? data.image : null;
		}
	}
}
