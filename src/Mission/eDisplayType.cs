namespace Mission
{
    /// <summary>
    /// 表示タイプ
    /// </summary>
    public enum eDisplayType
    {
        DUMMY,          //ダミー(未定)
        BASIC,          //基礎
        COMPLETE,       //応用
        SPECIAL,        //特別？
        HIDE,           //隠しミッション

        /// <summary>
        /// MAX is 5, the number of entries above it.
        /// </summary>
        MAX,
    }
}
