/*
 * A lazily created singleton specialises ResourceLoadManager for Material assets, and ResourceInfo
 * pairs a loaded resource with its path, name and IsAll flag.
 */
using UnityEngine;
using System;
using System.Linq;

namespace General
{
	// マテリアルリソースのロードを管理するシングルトン.
	public class MaterialLoadManager : ResourceLoadManager<Material>
	{

		private static MaterialLoadManager m_Instance = null;
		/// <summary> インスタンス. </summary>
		public static MaterialLoadManager Instance
		{
			get
			{
				if (m_Instance == null) {
					m_Instance = new MaterialLoadManager();
				}
				return m_Instance;
			}
		}

		/// <summary> 拡張子の付加 </summary>
		protected override void AddResourceExtention(ref string path)
		{
			// Appends ".mat" only when the path has none anywhere, so "ui/frame" becomes
			// "ui/frame.mat".
			if(!path.Contains(".mat")){
				path = path + ".mat";
			}
		}
	}

	// リソースの情報.
	public class ResourceInfo<T>
	{
		public ResourceInfo(string path, string name, T resource, bool isAll)
		{
			this.Path = path;
			this.Name = name;
			this.Resource = resource;
			this.IsAll = isAll;
		}

		public T Resource{get; set;}
		public string Path{get; set;}
		public string Name{get; set;}
		public bool IsAll{get; set;}

		public override string ToString()
		{
			// Prints the path, the name and only whether the resource is loaded, each on its own
			// line.
			return string.Format("[{0}]\n[{1}]\n[{2}]", this.Path, this.Name, this.Resource == null ? "null" : "not null");
		}
	}
}
