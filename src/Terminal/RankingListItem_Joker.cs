/*
 * Fills one row of the joker ranking list from an IJokerRanking entry. It combines master data for
 * the joker, the player's possessed agent info and the joker's ability.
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
	public class RankingListItem_Joker : MonoBehaviour
	{
		[SerializeField]
		[Tooltip( "カード画像" )]
		private Image m_Image;
		[SerializeField]
		[Tooltip( "順位" )]
		private Text m_Order;
		[SerializeField]
		[Tooltip( "順位変動表示" )]
		private Image m_Fluctuation;
		[SerializeField]
		[Tooltip( "ジョーカー名" )]
		private Text m_JokerName;
		[SerializeField]
		[Tooltip( "キャラクター名" )]
		private Text m_CharaName;
		[SerializeField]
		[Tooltip( "JOP" )]
		private Text m_JOP;
		[SerializeField]
		[Tooltip( "使用ポイント" )]
		private Text m_Point;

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
		public void SetParam( IJokerRanking i_data )
		{
			// The joker is looked up by both JokerId and CustomId, while the agent info is looked
			// up by JokerId alone.
			var joker = StaticDataManager.Instance.GetJoker( i_data.JokerId, i_data.CustomId );
			var pAgentInfo = DeckEdit.UserDataManager.Instance.m_PossesionAgentManager.GetPosessionAgentInfo( i_data.JokerId );
			// The ability is fetched only when the joker exists; without a joker it stays null.
			var ability = joker != null ? StaticDataManager.Instance.GetAbility( joker.AbilityId ) : null;
			if ( m_Order != null )
			{
				m_Order.text = i_data.RankPos.ToString();
			}

			//画像
			DeckEditHelper.LoadMaterialAsObservable( TerminalUtility.GetFaceIconFilePath_Replay( i_data.JokerId ) )
				.Subscribe( material =>
				{
					// The material comes from the replay face icon path, but the sprite loaded
					// after it comes from the joker icon path and file name.
					m_Image.material = material;

					DeckEditHelper.LoadSpriteAsObservable( TerminalUtility.GetJokerIconFilePath( i_data.JokerId ), TerminalUtility.GetJokerIconFileName( i_data.JokerId ) )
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
			// A missing ability or missing agent info leaves the name field empty.
			m_JokerName.text = ability != null ? ability.Name : string.Empty;
			m_CharaName.text = pAgentInfo != null ? pAgentInfo.name : string.Empty;
			// JOP and points are both formatted through ValueToCommaString.
			m_JOP.text = TerminalUtility.ValueToCommaString(i_data.Jop);
			m_Point.text = TerminalUtility.ValueToCommaString(i_data.Point);
		}
	}
}
