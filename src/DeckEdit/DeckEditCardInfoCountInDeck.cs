/*
 * Shows how many copies of a possessed card are in the current deck. ObserveEveryValueChanged
 * polls the count and pushes only changes. The object hides at zero and tints its images red once
 * the count reaches the card's limit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace DeckEdit
{
	public class DeckEditCardInfoCountInDeck : MonoBehaviour
	{
		/// <summary>テキスト部分のイメージ</summary>
		[SerializeField]
		Image m_ImgText;
		/// <summary>「X」部分のイメージ</summary>
		[SerializeField]
		Image m_ImgX;
		/// <summary>デッキに入っている枚数のイメージ</summary>
		[SerializeField]
		Image m_ImgCountInDeck;

		IDisposable Disposable { get; set; }

		public void RegisterRelation(PosessionCardInfo info)
		{
			// Disposing the previous subscription means re-binding to another card leaves only one
			// live observer.
			if (Disposable != null)
			{
				Disposable.Dispose();
			}

			Disposable = this.ObserveEveryValueChanged(_ => UserDeckDataManager.Instance.GetCountInCurrentDeck(info.UserCard, false))
				.Subscribe(count =>
				{
					// A count of 0 hides the badge; any positive count shows it.
					gameObject.SetActive((count > 0) ? true : false);

					m_ImgCountInDeck.sprite = DeckEditCachedObjectManager.Instance.GetImgCountInDeckNumber(count);

					// For example, with LimitNum 3, a count of 3 or more turns all three images
					// red; 2 keeps them white.
					m_ImgText.color = count >= info.Card.LimitNum ? Color.red : Color.white;
					m_ImgX.color = count >= info.Card.LimitNum ? Color.red : Color.white;
					m_ImgCountInDeck.color = count >= info.Card.LimitNum ? Color.red : Color.white;
				})
				.AddTo(this);
		}
	}
}
