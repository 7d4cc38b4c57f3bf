/*
 * Unity component that prepares both sides' battle user data for single play. The self side gets
 * the locally saved deck chosen by currentDeckId and the opponent gets the starter deck, each with
 * its own shuffle seed. Both Initialize methods pass through InitializeUserInfo, which builds a
 * Deck and an InitParam and hands them to the matching BattleUserData from
 * BattleUserDataController.
 */
using System.Linq;
using UnityEngine;
using General;

namespace Battle.Network
{
    public class SinglePlayDummyDataController : MonoBehaviour
    {
        private int currentDeckId = 0;

        /// <summary>このコンポーネントのシード値を用いるならtrue, 用いないならfalse</summary>
        [SerializeField, Tooltip("このコンポーネントのシード値を用いるならtrue, 用いないならfalse")]
        private bool useRandomSeedFromThisComponent;
        
        [SerializeField]
        private int selfShuffleSeed;

        [SerializeField]
        private int opponentShuffleSeed;


        public void InitializeSelf()
        {
            // With the flag false, the seed is new Random().Next(current second), which falls in 0
            // to second−1; at second 7 it is 0–6, and at second 0 Next(0) returns 0.
            selfShuffleSeed = useRandomSeedFromThisComponent ? selfShuffleSeed : (new System.Random()).Next(System.DateTime.Now.Second);

            InitializeUserInfo(
                SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf,
                General.DeckLoader.LoadDeckFromLocal(currentDeckId),
                selfShuffleSeed);
        }

        public void InitializeOpponent()
        {
            // Same rule, bounded by the current millisecond (0–999), so the seed is at most 998.
            opponentShuffleSeed = useRandomSeedFromThisComponent ? opponentShuffleSeed : (new System.Random()).Next(System.DateTime.Now.Millisecond); 

            InitializeUserInfo(
                SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent,
                General.DeckLoader.LoadStarterDeck(),
                opponentShuffleSeed);
        }


        private void InitializeUserInfo(BattleUserData userData, System.Collections.Generic.IEnumerable<CardID> cards, int seed)
        {
            var param = new BattleUserData.InitParam();
            param.deck = new Deck();
            // Each CardID is unwrapped through Val before Deck.Initialize receives the array.
            param.deck.Initialize(cards.Select(id => id.Val).ToArray());
            param.seed = seed;
            userData.Initialize(param);
        }
    }
}
