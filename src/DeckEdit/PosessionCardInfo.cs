/*
 * Wraps a user's card for the deck editing screen, pairing the user card record with a CardID
 * built from its art id, together with view state such as visibility and sibling order. The master
 * card data is looked up lazily the first time Card is read and is then cached. A dummy user card
 * can be replaced by the regular one, after which the OnChanged callback receives the new art id.
 */
using UnityEngine;
using System.Linq;
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集画面でのカード情報をまとめたクラス。
    /// 今はデッキ用だけど 汎用的に作ることも検討
    /// </summary>
    [Serializable]
    public class PosessionCardInfo
    {
        public enum GET_STATE
        {
            NEW,
            GET,
            NORMAL
        };
        // ItemInfo固有メンバ
        private ICard _Card; // NOTE : カードデータマスタ   

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardIdArt"></param>
        public PosessionCardInfo(int cardIdArt)
        {
            // Both constructors set the same defaults, visible with sibling 0, which
            // DefaultUserSetting restores later.
            this.UserCard = UserPossessionCardDataManager.Instance.LoadCard(cardIdArt);
            this.CardID = new CardID((uint)cardIdArt, false);
            ActiveInHierarchy = true;
            Sibiling = 0;
        }
        public PosessionCardInfo(IUserCard userCard)
        {
            this.UserCard = userCard;
            this.CardID = new CardID((uint)userCard.CardIdArt, false);
            ActiveInHierarchy = true;
            Sibiling = 0;
        }

        public IUserCard UserCard { get; protected set; } // NOTE : アーティファクトIDがCardIdの上位4桁
        public CardID CardID { get; private set; } // NOTE : cardIdの情報
        public bool ActiveInHierarchy { get; set; }
        public void SetActiveInHierarchy(bool value)
        {
            ActiveInHierarchy = value;
        }
        public ICard Card // NOTE : カードデータマスタ      
        {
            get
            {
                // The master record is fetched once, keyed by the user card's CardId rather than
                // its art id; if the lookup returns null, it is tried again on the next read.
                if (this._Card == null)
                {
                    this._Card = StaticDataManager.Instance.GetCard(this.UserCard.CardId);
                }
                return this._Card;
            }
        }
        public int Sibiling { get; set; } //  NOTE : sibiling表示順
        public System.Action<int> OnChanged { get; set; }
        public virtual void DefaultUserSetting()
        {
            ActiveInHierarchy = true;
            Sibiling = 0;
        }
        public bool IsDummyUserCard()
        {
            // Compares exact types, so a subclass of UserCardDummy would not count as a dummy.
            return UserCard.GetType() == typeof(UserCardDummy);
        }

        /// <summary>
        /// ダミーユーザーカードから本ユーザーカードへの変更を行う
        /// デッキを分離する前に実行すること（FSの制約）
        /// </summary>
        /// <param name="isNeedInvoke">コールバックを実行するかどうか</param>
        public void UpdateDummyCardToRegularUserCard(bool isNeedInvoke = true)
        {
            // The art id is saved first so that the error log can still name it after UserCard has
            // been replaced.
            var cardId = this.UserCard.CardIdArt;
            UserCard = UserPossessionCardDataManager.Instance.GetRegularUserCardFromDummy(this.UserCard.CardIdArt);
            // If the lookup fails, UserCard is left null and no callback runs.
            if (this.UserCard == null)
            {
                Debug.LogError("[Error] To Regular UserCard is not found : " + cardId);
                return;
            }
            if (OnChanged != null && isNeedInvoke)
            {
                OnChanged(this.UserCard.CardIdArt);
            }
        }
        public override string ToString()
        {
			// Reads CardData, Name and Count from the current UserCard, so it relies on UserCard
			// being non-null.
			return string.Format("id {0} / name {1} count{2}", UserCard.CardIdArt, UserCard.CardData.Name, UserCard.Count);
		}
	}
}
