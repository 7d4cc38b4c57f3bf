// Stand-in for Unity's physics queries and layers (Unity engine): Ray, RaycastHit, colliders, Physics,
// Physics2D and LayerMask. There are no bodies in the world, so no query hits anything.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
	}

	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point) { return false; }
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point) { return null; }
	}

	public struct LayerMask
	{
		private static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		private int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// <summary>The built-in layers by their numbers; a project layer gets the next free number when first named.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = s_Names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_Names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}
	}
}
