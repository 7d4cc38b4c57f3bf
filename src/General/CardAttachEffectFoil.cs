/*
 * Switches the material on two foil effect images between a normal and a monochrome look. One
 * entry point looks up the user's copy of a card by its art ID and passes whether none are owned;
 * the other applies the choice directly to both images.
 */
using UnityEngine;
using UnityEngine.UI;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;

namespace General
{
    public class CardAttachEffectFoil : MonoBehaviour
    {
        #region SerializeField
        [SerializeField]
        Image m_EffectObj_00;
        [SerializeField]
        Image m_EffectObj_01;

        [SerializeField]
        Material m_MatNormal;
        [SerializeField]
        Material m_MatMonochrome;
        #endregion

        public void Initialize(int cardIdArt)
        {
            // カード所持枚数のチェック.
            IUserCard card = UserDataManager.Instance.Inventory.LoadCard(cardIdArt);

            if (card == null)
            {
                return;
            }

            // The monochrome material is chosen when the user owns no copies; nothing
            // changes when the card record is missing.
            Initialize((card.Count <= 0));
        }

        /// <summary>
        /// Both images always receive the same material, so the pair never shows a mixed look.
        /// </summary>
        public void Initialize(bool isMonochrome)
        {
            // エフェクトのマテリアル変更.
            m_EffectObj_00.material = isMonochrome ? m_MatMonochrome : m_MatNormal;
            m_EffectObj_01.material = isMonochrome ? m_MatMonochrome : m_MatNormal;
        }
    }
}
