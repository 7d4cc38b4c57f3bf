/*
 * Adds foil and gold overlay effects to a card image. Initialize finds the effect root from the
 * serialized field or the ImageEffect child, and gives up if neither exists. It then works out
 * which overlays the card needs; SetEffect creates each overlay prefab under the root on first use
 * and later only toggles it. Foil applies to foil cards other than Jokers. The gold overlay is
 * chosen by category, so at most one gold overlay is shown.
 */
using Alralin.Modules.StaticData.Types;
using General;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
	public class CardImageChange : MonoBehaviour
	{
		static readonly string ObjPath_Root = "ImageEffect";
		[SerializeField] Transform m_EffectRoot;

		Transform m_Foil;
		Transform m_GoldUnit;
		Transform m_GoldTrigger;
		Transform m_GoldIntercept;

		public void Initialize(CardInfo card)
		{
			if (m_EffectRoot == null)
			{
				m_EffectRoot = transform.FindChild(ObjPath_Root);
				if (m_EffectRoot == null)
				{
					return;
				}
			}

			bool isJocker = card.BaseCardInfo.Category == CardCategory.Joker;
			bool isFoil = card.CardId.IsFoil && !isJocker;		// カードが箔押しのとき かつ ジョーカーでないとき
			bool isGold = card.IsGold;


			m_Foil = SetEffect(m_Foil, BattleResource.ERes.UI_Card_Foil, isFoil, 0);
			m_GoldUnit = SetEffect(m_GoldUnit, BattleResource.ERes.UI_Card_GoldUnit, isGold && (card.BaseCardInfo.Category == CardCategory.Monster || card.BaseCardInfo.Category == CardCategory.EvoMonster), 0);
			m_GoldTrigger = SetEffect(m_GoldTrigger, BattleResource.ERes.UI_Card_GoldTrigger, isGold && (card.BaseCardInfo.Category == CardCategory.Trigger), 0);
			m_GoldIntercept = SetEffect(m_GoldIntercept, BattleResource.ERes.UI_Card_GoldIntercept, isGold && (card.BaseCardInfo.Category == CardCategory.Intercept), 0);
		}

		public void SetActive(bool isActive)
		{
			if (m_EffectRoot != null)
			{
				m_EffectRoot.gameObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// エフェクトセット
		/// </summary>
		Transform SetEffect(Transform o, BattleResource.ERes effectType, bool isActive, int siblingIndex)
		{
			var t = o;

			// 表示切替
			if (isActive)
			{
				// 有効にする場合

				// ロードしていない場合のみエフェクトオブジェクトを生成
				if (t == null)
				{
					var load = EffectLoad(effectType);
					// Created overlays are kept in the fields and reused, so calling Initialize
					// again with another card does not stack copies.
					t = m_EffectRoot.gameObject.CreateAddChild(load, true).transform;
					var image = t.GetComponentsInChildren<Image>();
					foreach (var i in image)
					{
						// GraphicRaycasterに反応しない
						i.raycastTarget = false;
					}
				}

				t.gameObject.SetActive(true);
				// Sibling index 0 places the overlay first under the root, so UI siblings after it
				// draw on top.
				t.SetSiblingIndex(siblingIndex);
			}
			else
			{
				// 無効にする場合
				if (t != null)
				{
					t.gameObject.SetActive(false);
				}
			}

			return t;
		}

		/// <summary>
		/// エフェクト読み込み
		/// </summary>
		GameObject EffectLoad(BattleResource.ERes effectType)
		{
			return ResourceManager<BattleResource.ERes, GameObject>.Get(effectType);
		}
	}
}
