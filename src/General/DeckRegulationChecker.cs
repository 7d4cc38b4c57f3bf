/*
 * Provides two shared deck checks through static properties created once. One compares the number
 * of card IDs with 40. The other reports CardNotHave when some card is used in the current deck
 * more times than the user owns. It looks up each ID through UserDeckDataManager and stops at the
 * first over-count card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DeckEdit;


namespace General
{
    /// <summary>
    /// デッキ制限チェック工場
    /// </summary>
    public static class DeckRegulationCheckerFactry
    {
        /// <summary>
        /// カードIDを直接見て数をチェック
        /// </summary>
        static DeckRegulationCheckerFactry()
        {
            CheckCardNum = new DeckRegulationCheckCardNum();
            CheckCardIsHave = new DeckRegulationCheckIsHave();
        }

        /// <summary>
        /// カード数チェック
        /// </summary>
        public static IDeckRegulationChecker CheckCardNum { get; private set; }

        /// <summary>
        /// 所持数チェック
        /// </summary>
        public static IDeckRegulationChecker CheckCardIsHave { get; private set; }
    }

    class DeckRegulationCheckIsHave : IDeckRegulationChecker
    {
        public DeckRegulationState Check(IEnumerable<int> targetDeck)
        {
            DeckRegulationState state = DeckRegulationState.Ok;

            // 所持数とデッキ数チェック
            bool isOver = targetDeck.Where(id =>
                {
                    EditDeckCardInfo info = UserDeckDataManager.Instance.GetInfo(id);
                    // The compared count comes from the manager's current deck, not from
                    // targetDeck; for example 2 owned against 3 in the current deck flags the
                    // card.
                    return info.UserCard.Count < UserDeckDataManager.Instance.GetCountInCurrentDeck(info.UserCard);
                }).Any();
            state = (isOver) ? DeckRegulationState.CardNotHave : DeckRegulationState.Ok;

            return state;
        }
    }

    class DeckRegulationCheckCardNum : IDeckRegulationChecker
    {
        public DeckRegulationState Check(IEnumerable<int> targetDeck)
        {
            DeckRegulationState state = DeckRegulationState.Ok;

            // カード数チェック
            int count = targetDeck.Count();
            // Exactly 40 is Ok, 39 or fewer is CardSumCountLess and 41 or more is
            // CardSumCountOver; no int count reaches the final else.
            if (count < 40)
            {
                state = DeckRegulationState.CardSumCountLess;
            }
            else if (count == 40)
            {
                state = DeckRegulationState.Ok;
            }
            else if (count > 40)
            {
                state = DeckRegulationState.CardSumCountOver;
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            Debug.Log("DeckRegulationCheckCardNum : " + state + "/ count : " + count);

            return state;
        }
    }
}
