// Stand-in for UnityEngine.UI.BaseMeshEffect and VertexHelper (Unity engine): a vertex effect gets a
// list of vertices to change. Nothing is drawn, so no graphic builds a mesh for it by itself.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}

	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public void Clear() { m_Vertices.Clear(); m_Indices.Clear(); }

		/// <summary>The vertices as a triangle list (three a triangle), as Unity hands them to effects.</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices) stream.Add(m_Vertices[i]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			foreach (UIVertex v in verts)
			{
				m_Indices.Add(m_Vertices.Count);
				m_Vertices.Add(v);
			}
		}
	}
}
