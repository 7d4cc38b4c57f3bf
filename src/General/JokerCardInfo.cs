/*
 * Wraps a joker as a Card so it can go where Card objects are expected. The base class gets the
 * joker id and a CardData whose text fields are placeholders, with three zero battle points and
 * five ability ids. JokerID and JokerCustomID return the unsigned ids given to the constructor.
 */
using UnityEngine;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

namespace General
{
    public class JokerCardInfo : Card
    {
        /// <summary>
        /// The (int) cast runs in the default unchecked context, so a jokerId above int.MaxValue
        /// wraps: 4294967295 becomes -1 in the base Card.
        /// </summary>
        public JokerCardInfo(uint jokerId, uint customId)
            : base((int)jokerId, new CardData()
            { 
                releaseVer = "ダミー",
                dischargeVer = "ダミー",
                category = "ジョーカー",
                color = "ダミー",
                race = "ダミー",
                rarity = "ダミー",
                battlePoint = new System.Collections.Generic.List<int>{0,0,0},
                abilityIds = new System.Collections.Generic.List<string>{"ダミー","ダミー","ダミー","ダミー","ダミー"},
            })
        {
            m_JokerID = jokerId;
            m_JokerCustomID = customId;
        }
        /// <summary>
        /// ジョーカーID
        /// </summary>
        private uint m_JokerID = 0;
        public uint JokerID
        {
            get { return this.m_JokerID; }
        }

        /// <summary>
        /// カスタムID
        /// </summary>
        private uint m_JokerCustomID = 0;
        public uint JokerCustomID
        {
            get { return this.m_JokerCustomID; }
        }

    }
}
