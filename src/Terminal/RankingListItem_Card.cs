/*
 * Fills one row of the card ranking list from an ICardRanking entry. The card's master data
 * supplies the image, name, pack, category and element, and the row's button opens the card
 * detail.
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
	public class RankingListItem_Card : MonoBehaviour
	{
		[SerializeField]
		[Tooltip( "カード画像" )]
		private Image m_Image;
		[SerializeField]
		[Tooltip( "カード" )]
		private Button m_Button;
		[SerializeField]
		[Tooltip( "順位" )]
		private Text m_Order;
		[SerializeField]
		[Tooltip( "順位変動表示" )]
		private Image m_Fluctuation;
		[SerializeField]
		[Tooltip( "カード名" )]
		private Text m_CardName;
		[SerializeField]
		[Tooltip( "使用ポイント" )]
		private Text m_Point;
		[SerializeField]
		[Tooltip( "封入パック" )]
		private Text m_Version;
		[SerializeField]
		[Tooltip( "カード分類" )]
		private Text m_Type;
		[SerializeField]
		[Tooltip( "属性" )]
		private Text m_Element;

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
		public void SetParam( ICardRanking i_data )
		{
			var card = StaticDataManager.Instance.GetCard( i_data.CardId );
			// An unknown CardId leaves the whole row untouched: no image, click handler or text is
			// set.
			if ( card == null )
			{
				return;
			}
			//画像
			CardTextureLoader.LoadSpriteAsObservable( card.TextureFileName, CardTextureLoader.TEXTURE_TYPE.NORMAL )
				.Subscribe( sprite =>
				{
					m_Image.sprite = sprite;
				} ).AddTo( this );
			//カード詳細
			m_Button.OnClickAsObservable()
				.Subscribe( _ =>
				{
					// Opens the terminal's card detail for the ranked card id.
					TerminalController.Instance.OpenCardDetail( i_data.CardId );
				} ).AddTo( this );
			//順位
			if ( m_Order != null )
			{
				m_Order.text = i_data.RankPos.ToString();
			}

			//変動
			DeckEditHelper.LoadSpriteAsObservable( TerminalDefine.TEXTURE_PATH_RANKING, TerminalDefine.SPRITE_NAME_FLUCTUATION[( int ) i_data.Status] )
				.Subscribe( ( sprite ) =>
				{
					// The fluctuation sprite is chosen by casting Status to an index into
					// SPRITE_NAME_FLUCTUATION.
					m_Fluctuation.sprite = sprite;
				} ).AddTo( this );

			// テキスト情報
			m_CardName.text = card.Name;
			// Points are formatted by ValueToCommaString, while version, category and element each
			// go through their own to-string helper.
			m_Point.text = TerminalUtility.ValueToCommaString(i_data.Point);
			m_Version.text = BaseCardInfoDB.VersionToLongString( card.DischargeVer );
			m_Type.text = BaseCardInfoDB.CategoryToString( card.Category );
			m_Element.text = TerminalDefine.ElementToString( card.Color );
		}
	}
}
