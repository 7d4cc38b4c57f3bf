using UnityEngine;

#pragma warning disable 0649
namespace Title
{
	/// <summary>
	/// Container for the serializable tip data shown on the title screen.
	/// </summary>
	public class Tips
	{
		/// <summary>
		/// Serializable so Unity can edit and save the fields in the inspector.
		/// </summary>
		[System.Serializable]
		public class Data
		{
			/// <summary>
			/// Tipsのタイトル
			/// </summary>
			public string title;

			/// <summary>
			/// Tipsの説明文
			/// </summary>
			[Multiline]
			public string discription;

			/// <summary>
			/// Tipsの画像
			/// </summary>
			public Sprite sprite;
		}
	}
}
