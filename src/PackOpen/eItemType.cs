namespace PackOpen
{
    /// <summary>
    /// 獲得アイテム種別
    /// </summary>
    public enum eItemType
    {
        CARD,           //カード
        GOLD_FRAME,     //金枠
        RP,             //RP

        /// <summary>
        /// MAX is 3, the number of item types above it.
        /// </summary>
        MAX
    }
}
