using UnityEngine;
using UnityEngine.UI;

namespace Option
{
	/// <summary>
	/// ボタンのリソースをまとめて設定可能にするためのクラス
	/// </summary>
	[System.Serializable]
	public class ButtonResourceSet
	{

		/// <summary>
		/// ガワがノーマルか.
		/// true: スプライト/マテリアルでボタンイメージを設定し、表示する
		/// false: 設定を行わず、表示されているグラフィックをそのまま表示する
		/// </summary>
		/// <value><c>true</c> if this instance is normal; otherwise, <c>false</c>.</value>
		public bool IsNormal{ get; set;}

		/// <summary>ボタンのスプライト</summary>
		public Sprite Sprite;
		/// <summary>ボタンのマテリアル</summary>
		public Material Material;
	}
}
