// Stand-in for the UnityEngine.UI graphics (Unity engine): Graphic, MaskableGraphic, Text, Image and
// RawImage keep the values set on them (text, sprite, colour, fill) for the scripts to read back;
// nothing is drawn, so the mesh calls build nothing.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Material m_Material;

		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public virtual Material material { get { return m_Material ?? defaultMaterial; } set { m_Material = value; } }

		private static Material s_DefaultUI;

		/// <summary>One shared material, as Unity's default UI material.</summary>
		public virtual Material defaultMaterial
		{
			get { if (s_DefaultUI == null) s_DefaultUI = new Material((Shader)null) { name = "Default UI Material" }; return s_DefaultUI; }
		}

		public virtual Texture mainTexture { get { return null; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public virtual void SetVerticesDirty() { }

		public virtual void SetMaterialDirty() { }

		/// <summary>
		/// The alpha is set on color at once, whereas Unity fades the canvas renderer's alpha over
		/// the duration and leaves color unchanged.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		[Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
		protected virtual void OnPopulateMesh(Mesh m) { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor alignment { get; set; }

		/// <summary>
		/// Lines come only from '\n', with no wrapping or font metrics: "a\nb" at size 14 and
		/// spacing 1 gives 2 × 14 × 1 = 28.
		/// </summary>
		public virtual float preferredHeight { get { return text.Split('\n').Length * fontSize * lineSpacing; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : null; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

		public override Texture mainTexture { get { return m_Texture; } }
	}
}
