/*
 * Extends CardInfo for joker cards, whose master data is built in code rather than read from the
 * card database. Convert sets the shared card fields, stores the joker ID and custom ID, fetches
 * the joker's custom parameters from General.JokerCardInfoDB, and assembles a Card from them that
 * becomes the base card. HandInfo creates and updates these objects when a hand card's server
 * category is Joker.
 */
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;

namespace Battle
{
    class CardJokerInfo : CardInfo
    {
        #region 変数宣言
        int m_JokerID = 0;
        int m_JokerCustomID = 0;
        General.JokerCustomInfo m_JokerCustomInfo;
        #endregion

        #region プロパティ
        /// <summary>
        /// ジョーカーID
        /// </summary>
        public int JokerID { get { return m_JokerID; } }
        /// <summary>
        /// カスタムID
        /// </summary>
        public int JokerCustomID { get { return m_JokerCustomID; } }
        /// <summary>
        /// ジョーカーパラメーター
        /// </summary>
        public General.JokerCustomInfo JokerCustomInfo { get { return m_JokerCustomInfo; } }
        #endregion

        #region コンストラクタ
        public CardJokerInfo()
        {
        }

        public CardJokerInfo(Server.ServerJokerCardInfo info)
        {
            Convert(info);
        }
        #endregion

        #region 外部API
        /// <summary>
        /// サーバーカード情報からカード情報へ変換します。
        /// </summary>
        public void Convert(Server.ServerJokerCardInfo param)
        {
            // Repeats CardInfo.Convert's field copy but does not look up the base card by ID. The
            // base card is the synthesized one built below.
            SetIndex(param.Index);
            SetTurn(param.Turn);
            SetCardId(new CardID((uint)param.CardId, false));
            SetCost(param.Cost);
            SetLv(param.Lv);
            SetIsSummons(param.IsSummons);
            SetIsTriggerZoneSet(param.IsTriggerZoneSet);
            SetIsUse(param.IsUse);
            SetEvolutionList(param.EvolutionList);
            SetOverrideList(param.OverrideList);
            SetIsGold(param.IsGold);
            SetIsToken(param.IsToken);
            SetIsExclusion(param.IsExclusion);
            SetConditionOver(param.IsConditionOver);
            SetIsSeal(param.IsSeal);
            SetIsActivate(param.IsActivate);
            SetActivationCount(param.ActivationCount);

            m_JokerID = param.JokerID;
            m_JokerCustomID = param.JokerCustomID;

            // Both IDs must be stored first because the custom info is looked up by this pair. It
            // then supplies the name, caption, element, cost and texture.
            m_JokerCustomInfo = General.JokerCardInfoDB.GetCustomInfo(m_JokerID, m_JokerCustomID);

            CardTextLocalized _tex = new CardTextLocalized();
            _tex.name = m_JokerCustomInfo.JokerName;
            _tex.description = m_JokerCustomInfo.BattleCaption;
            _tex.flavorText = string.Empty;

            CardData _carddata = new CardData();
            _carddata.category = General.BaseCardInfoDB.CategoryToString(CardCategory.Joker);
            _carddata.color = General.BaseCardInfoDB.ElementToString(m_JokerCustomInfo.Element);
            _carddata.rarity = General.BaseCardInfoDB.RarityToString(CardRarity.Dummy);
            _carddata.race = "ダミー";
            // The display cost comes from the custom info, while the card's Cost field above comes
            // from the server snapshot; the two are set independently.
            _carddata.cp = m_JokerCustomInfo.Cost;
            _carddata.cardTexture = m_JokerCustomInfo.TextureFileName;

            _carddata.releaseVer = "Ver1.0";
            _carddata.releasedAt = 0;
            _carddata.dischargeVer = "ベーシック";

            // Adds three zero battle points, so Bp returns 0 for Lv 1 to 3, and a level above 3
            // falls outside the list.
            _carddata.battlePoint = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                _carddata.battlePoint.Add(0);
            }

            // Three empty ability IDs fill the ability slots, matching the three battle-point
            // entries.
            _carddata.abilityIds = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                _carddata.abilityIds.Add(string.Empty);
            }

            // The Card's numeric ID comes from the snapshot's BaseCardInfo rather than from
            // param.CardId.
            Card _newcard = new Card((int)param.BaseCardInfo.CardId.Val, _carddata);
            _newcard.SetTranslation(_tex);
            SetBaseCardInfo(_newcard);
        }
        #endregion
    }

}
