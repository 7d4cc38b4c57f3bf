/*
 * Fills one row of the win ranking list from an IWinLossRanking entry: rank, avatar icon, name,
 * win count and rank badge. Unlike the agent row, the replay button is wired on every call whether
 * or not the ranking is current, and the fluctuation mark is always hidden. A replay click fetches
 * that user's replay. If the replay has history, it is stored in GameDataManager and the replay
 * screen opens.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.Networking;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using General;
using DeckEdit;

namespace Terminal
{
	public class RankingListItem_Win : MonoBehaviour
	{
		[SerializeField]
		[Tooltip( "アバター画像" )]
		private Image m_Image;
		[SerializeField]
		[Tooltip( "順位" )]
		private Text m_Order;
		[SerializeField]
		[Tooltip( "順位変動表示" )]
		private Image m_Fluctuation;
		[SerializeField]
		[Tooltip( "ユーザー名" )]
		private Text m_UserName;
		[SerializeField]
		[Tooltip( "勝利数" )]
		private Text m_Point;
		[SerializeField]
		[Tooltip( "ランク" )]
		private GameObject m_Rank;
		[SerializeField]
		[Tooltip( "リプレイボタン" )]
		private Button m_ReplayButton;

		/// <summary>
		/// 初期化
		/// </summary>
		void Start()
        {
        }

		/// <summary>
		/// 情報を設定する
		/// </summary>
		/// <param name="i_data">マスタデータ</param>
		public void SetParam( IWinLossRanking i_data )
		{
			// The avatar id is shifted by one, so AvatarId 2 gives icon 3; both the material and
			// the sprite use the replay face icon path.
			int avatarId = i_data.AvatarId + 1;
			//画像
			DeckEditHelper.LoadMaterialAsObservable( TerminalUtility.GetFaceIconFilePath_Replay( avatarId ) )
				.Subscribe( material =>
				{
					m_Image.material = material;

					DeckEditHelper.LoadSpriteAsObservable( TerminalUtility.GetFaceIconFilePath_Replay( avatarId ), TerminalUtility.GetFaceIconFileName_Replay( avatarId ) )
						.Subscribe( sprite =>
						{
							m_Image.sprite = sprite;
						} ).AddTo( this );
				} ).AddTo( this );
			//変動
			DeckEditHelper.LoadSpriteAsObservable( TerminalDefine.TEXTURE_PATH_RANKING, TerminalDefine.SPRITE_NAME_FLUCTUATION[( int ) i_data.Status] )
				.Subscribe( ( sprite ) =>
				{
					m_Fluctuation.sprite = sprite;
				} ).AddTo( this );
			if ( m_Order != null )
			{
				m_Order.text = i_data.RankPos.ToString();
			}
			// Hidden whatever the Status, even though its sprite is loaded above.
			m_Fluctuation.gameObject.SetActive( false );
			m_UserName.text = i_data.Name;
			// This point field shows the win count.
			m_Point.text = TerminalUtility.ValueToCommaString(i_data.Win);
			General.RankPrefabManger.SetRank( m_Rank, i_data.RankId );
			//リプレイ
			m_ReplayButton.OnClickAsObservable()
				.Subscribe( _ =>
				{
					LoadingWindowManager.Instance.Open( LoadingWindowManager.OpenType.CONNECTING );
					ReplayManager.Instance.GetReplay( i_data.UserId, ( replay, ex ) =>
					{
						// On failure, the error goes to the network error handler and the callback
						// returns early.
						if ( ex != null )
						{
							ErrorLogging.Instance.OnNetworkErrorFromErrorList( ex.Message );
							return;
						}
						LoadingWindowManager.Instance.Close();
						if ( replay != null && ( replay.History.Count != 0 ) )
						{
							//選択リプレイデータを取得する
							GameDataManager.Instance.SelectReplay = TerminalUtility.SetupPlayerReplayInfo( replay, i_data.UserId );
							// The replay screen opens with the same sub mode the agent ranking
							// uses.
							TerminalController.Instance.SetNextMode( eTerminalMenu.REPLAY, eSubMode.REPLAY_RANKING_AGENT );
						}
						else
						{
							//OKダイアログを出力する
							var dialog = CommonDialogManager.Instance.DialogOK;
							dialog.SetAction( null, null );
							dialog.SetInfo( "リプレイ", "リプレイデータがありません。" );
							dialog.Open( CommonDialogOK.ButtonType.CLOSE );
						}
					} );
				} ).AddTo( this );
		}
	}
}
