using System.Collections;
using General;
using Alralin;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


namespace DeckEdit
{
	/// <summary> デッキ閲覧の汎用的な項目クラス. </summary>
	public class DeckViewItemController : MonoBehaviour
	{
		/// <summary> 背景を兼ねる </summary>
		public Image m_WrapPanel;
		/// <summary> エージェント画像 </summary>
		public Image m_ImgAgent;
		/// <summary> カードリストObj </summary>
		public GameObject m_CardListRootObject;
		/// <summary> デッキ編集に戻る </summary>
		public Button m_BtnToDeckEdit;
		/// <summary> デッキ交換 </summary>
		public Button m_BtnCopy;
		/// <summary> デッキ貼りつけ </summary>
		public Button m_BtnPaste;
		/// <summary> デッキから全て外す </summary>
		public Button m_BtnClear;
		/// <summary> デッキ情報保存 </summary>
		public Button m_BtnSaveDeck;
		/// <summary> プレイヤー名称および等級 </summary>
		public DeckPlayerNameObject m_PlayerName;

		/// <summary>
		/// Set in the inspector, unlike the public fields above.
		/// </summary>
		[SerializeField]
		private DeckViewAgentIllustrationObject m_AgentIllustration;

		/// <summary> 汎用部分の表示情報を設定します. </summary>
		/// <param name="deckInfo">デッキ情報. NullCheck</param>
		public IEnumerator Initialize(IPlayerDeckInfo deckInfo)
		{
			// プレイヤー名および等級.
			yield return m_PlayerName.Initialize(deckInfo.PlayerName, deckInfo.PlayerRank);

			// エージェント.
			yield return Observable.FromCoroutine(() => m_AgentIllustration.Initialize()).Subscribe().AddTo(this);
		}
	}
}
