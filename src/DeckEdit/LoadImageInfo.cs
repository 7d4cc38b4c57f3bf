/*
 * Bundles what one card image load needs: the card, the texture type, a callback that receives the
 * loaded sprite with its card ID, and a lookup key built from the card and type.
 */
using System;
using UnityEngine;
using Alralin.Modules.Data.interfaces;

using DeckEdit;

namespace DeckEdit
{
    /// <summary>
    /// 画像読み込みの為の情報を格納するクラス
    /// </summary>
    public class LoadImageInfo
    {
        public LoadImageInfo(ICard cardInfo, Action<Sprite, CardID> onComplete, General.CardTextureLoader.TEXTURE_TYPE texType =General.CardTextureLoader.TEXTURE_TYPE.NORMAL)
        {
            CardInfo = cardInfo;
            OnComplete = onComplete;
            TexType = texType;
            // The key joins the card ID's string with the enum name, so the same card at two
            // texture types gets two distinct keys; cardInfo must not be null.
            KeyName = CardInfo.CardId.ToString() + texType;
        }

        /// <summary>
        /// Not set by the constructor; stays null until assigned.
        /// </summary>
        public Sprite Sprite
        {
            get;
            set;
        }

        public General.CardTextureLoader.TEXTURE_TYPE TexType
        {
            get;
            set;
        }

        public ICard CardInfo
        {
            get;
            set;
        }

        public Action<Sprite, CardID> OnComplete
        {
            get;
            set;
        }

        public string KeyName
        {
            get;
            set;
        }
    }
}
