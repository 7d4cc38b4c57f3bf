/*
 * Builds the deck-style face of a dragged card. It reads the card's static data, loads background,
 * cost and element sprites, and gives CardImageStatus delegates that read foil and non-foil
 * entries from Infos. Cost and element parts that do not apply are hidden.
 */
#region BaseSetting

using System;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using UnityEngine;
#endregion

namespace DeckEdit
{
    public class DraggingDeckCardItem : DeckCardController
    {
        public override void InitializeImage(EditDeckCardInfo editDeckCardInfo, Action callback = null)
        {
            // Static data comes from GetCardIdAny, while the art loaded below comes from
            // editDeckCardInfo.
            ICard card = StaticDataManager.Instance.GetCard((int)GetCardIdAny().Val);
            if (IsTriggerOrIntercept(card) == true)
            {
                // Only trigger or intercept cards get this background sprite; other cards keep
                // their current one.
                LoadSprite(DeckEditDefine.PATH_TEX_DECK_EDIT_UI_00, "button_inDeck_00",
                    (sprite) => { ImgBG.sprite = sprite; }
                    );
            }

            PosessionCardInfo possessionInfo = UserPossessionCardDataManager.Instance.GetInfo(editDeckCardInfo.UserCard.CardIdArt);

            // Each art-id delegate takes the first matching entry with First, so it relies on its
            // paired Any delegate reporting a match.
            CardImageStatus.SetParameter(possessionInfo.UserCard, true,
                () => Infos.Where(info => info.UserCard.IsFoil == false).First().UserCard.CardIdArt,
                () => Infos.Where(info => info.UserCard.IsFoil == true).First().UserCard.CardIdArt,
                () => Infos.Where(info => info.UserCard.IsFoil == false).Any(),
                () => Infos.Where(info => info.UserCard.IsFoil == true).Any(),
                () => CheckIsMonochrome(false),
                () => CheckIsMonochrome(true)
                );

            // callback runs only after the art has loaded and CardImageStatus is initialized.
            m_CardImageLoader.Initialize(editDeckCardInfo.UserCard.CardIdArt, () =>
             {
                 CardImageStatus.Initialize(true, false);
                 callback?.Invoke();
             });

            // Sprite names are built from the colour's integer value; for example, a colour of 3
            // gives "cp_03" and "deco_inDeck_03".
            LoadSprite(DeckEditDefine.PATH_TEX_DECK_EDIT_COMMON_UI_02, "cp_0" + (int)card.Color,
                (sprite) => { m_ImgCost.sprite = sprite; });

            LoadSprite(DeckEditDefine.PATH_TEX_DECK_EDIT_UI_00, "deco_inDeck_0" + (int)card.Color,
                (sprite) => { m_ImgElement.sprite = sprite; });

            m_CategoryParamObj.Initialize(card, cardBpTextUI);

            m_CardNumObj = new SelectedCardNumObject(IsTriggerOrIntercept(card), cardObj_Num2, cardObj_Num3,
                DeckEditCachedObjectManager.Instance.GetImgItem(DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_TRIGGER),
                DeckEditCachedObjectManager.Instance.GetImgItem(DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE),
                DeckEditCachedObjectManager.Instance.GetImgItem(DeckEditCachedObjectManager.ITEM.DECK_CARD_EDGE_GOLD)
                );

            // Trigger cards hide the cost image and text; the Dummy colour hides the element
            // decoration.
            CheckDisplay(m_ImgCost.gameObject, card.Category != CardCategory.Trigger);
            CheckDisplay(m_TxtCost.gameObject, card.Category != CardCategory.Trigger);
            CheckDisplay(m_ImgElement.gameObject, card.Color != CardColor.Dummy);
        }

        protected override bool CheckIsMonochrome(bool isFoil)
        {
            // Checks each entry of the requested foil kind against the deck count plus one; for
            // example, 2 copies counted gives a check for 3.
            return Infos.Where(tmp => isFoil == tmp.UserCard.IsFoil &&
            UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck(tmp.UserCard, UserDeckDataManager.Instance.GetCountInCurrentDeck(tmp.UserCard, true) + 1)).Any();
        }
    }
}
