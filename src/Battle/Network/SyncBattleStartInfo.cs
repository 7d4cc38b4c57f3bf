/*
 * Carries a shuffle seed and a deck as plain int card values so the pair can be written with
 * Unity's JsonUtility and later rebuilt into a BattleUserData.InitParam.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Battle.Network
{
    public class SyncBattleStartInfo
    {
        public int RandomSeed;
        public int[] Cards;

        public SyncBattleStartInfo(int seed, IEnumerable<CardID> cards)
        {
            RandomSeed = seed;

            // Values are stored as int; ToInitParam casts each one back to uint for
            // Deck.Initialize.
            Cards = cards.Select(id => (int)id.Val).ToArray();
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public BattleUserData.InitParam ToInitParam()
        {
            var param = new BattleUserData.InitParam();
            param.deck = new Deck();
            param.deck.Initialize(Cards.Select(id => (uint)id).ToArray());
            param.seed = RandomSeed;
            return param;
        }
    }
}
