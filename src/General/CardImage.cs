/*
 * Shows a card's sprite on a UI Image; the image stays hidden until initialization loads the card
 * texture for CardInfo and assigns it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace General
{
	/// <summary>
	/// 画面上のCardスプライト(カードそのもの)
	/// </summary>
	[RequireComponent( typeof( Image ) )]
	public sealed class CardImage : CardBase
	{
		private Image m_image;

		private void Awake()
		{
			m_image = GetComponent<Image>();
			m_image.enabled = false;
		}

		protected override void OnInitialize()
		{
			SetSprite( CardTextureLoader.LoadTexture( CardInfo ) );
		}

		private void SetSprite( Sprite sprite )
		{
			m_image.sprite = sprite;
			m_image.enabled = true;
		}
	}
}
