using UnityEngine;

namespace PackOpen
{
    /// <summary>
    /// パックの種類
    /// </summary>
    public enum ePackType
    {
        RANDOM,         //ランダムパック
        CARD_SET,       //カード指定パック
        OTHER,          //他のパック内包パック

        /// <summary>
        /// MAX is 3. RANDOM is 0, so it is the default of an unset pack type.
        /// </summary>
        MAX
    }
}
