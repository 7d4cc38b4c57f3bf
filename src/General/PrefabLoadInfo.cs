using UnityEngine;


namespace General
{
	/// <summary>
	/// ダウンロード時に使用する格納情報コンテナ
	/// </summary>
	public class PrefabLoadInfo
	{
		/// <summary>
		/// 要素
		/// </summary>
		/// <value>The element.</value>
		public GameObject Element { get; set; }

		/// <summary>
		/// PATH
		/// </summary>
		/// <value>The path.</value>
		public string Path { get; set; }


		/// <summary>
		/// 名称
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }


		/// <summary>
		/// Shows path, name and only whether Element is set, e.g. "[a/b]\n[x]\n[null]".
		/// </summary>
		public override string ToString()
		{
			return string.Format ("[{0}]\n[{1}]\n[{2}]", Path, Name,(Element==null)? "null" : "not null");
		}

		/// <summary>
		/// name defaults to an empty string, not null.
		/// </summary>
		public PrefabLoadInfo(GameObject element, string path, string name = "")
		{
			this.Path = path;
			this.Name = name;
			Element = element;
		}
	}
}
