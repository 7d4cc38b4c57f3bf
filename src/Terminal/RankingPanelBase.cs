using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Terminal
{
	/// <summary>
	/// ランキングのパネルベースクラス
	/// </summary>    
	public abstract class RankingPanelBase : MonoBehaviour
	{
		[Tooltip( "リストアイテム" )]
		[SerializeField]
		public GameObject m_ListItem;
		[Tooltip( "レイアウト" )]
		[SerializeField]
		public GameObject m_Layout;

		/// <summary>
		/// 初期化
		/// </summary>
		void Start()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// 表示する
		/// </summary>
		public void Disp()
		{
			// Disp and Hide only toggle the active state. Subclasses must build their content in
			// Initialize.
			gameObject.SetActive( true );
		}

		/// <summary>
		/// 隠す
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive( false );
		}
	}
}
