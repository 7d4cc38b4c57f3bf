/*
 * Shows a card's artwork: Initialize activates the object, subscribes to the card sprite from
 * CardResourcesManager, and hands the card to CardImageChange for overlays. A null card hides the
 * object instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;
using UnityEngine.Events;
using UniRx;

namespace Battle
{
	public class BattleCardImage : MonoBehaviour
	{
		// UI
		UnityEngine.UI.Image m_Image;
		CardImageChange m_ImageChange;

		private void Awake()
		{
			m_Image = GetComponent<Image>();
			m_ImageChange = GetComponent<CardImageChange>();
			gameObject.SetActive(false);
		}

		public void Initialize(CardInfo card)
		{
			if(card != null)
			{
				gameObject.SetActive(true);
				SingletonMonoBehaviour<CardResourcesManager>.Instance.GetCardImage(card.BaseCardInfo).Subscribe(sprite =>
				{
					m_Image.sprite = sprite;
				}).AddTo(this);
				m_ImageChange.Initialize(card);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
