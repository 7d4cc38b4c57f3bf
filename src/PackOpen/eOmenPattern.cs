namespace PackOpen
{
    /// <summary>
    /// 予兆パターン
    /// </summary>
    public enum eOmenPattern
    {
        NONE,           //予兆なし
        NONE_RARE,      //予兆なし(レア確定)
        ACTIS,          //アクティス
        ACTIS_RARE,     //アクティス(レア確定)
        MANEKI,         //マネキ
        MANEKI_RARE,    //マネキ(レア確定)
        MANEKI_ALL,     //マネキ(コレクション)
        MAYA,           //マヤ
        ARIAN,          //アリソン、アヤメ、ミキ

        /// <summary>
        /// MAX is 9. Each _RARE entry directly follows its plain variant, one value higher.
        /// </summary>
        MAX,
    }
}
