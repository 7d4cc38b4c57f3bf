namespace PackOpen
{
    /// <summary>
    /// 開封ボードの左上に表示する特定のコメント（キャラ指定）
    /// </summary>
    public enum eCharacterNotice
    {
        NONE,       //表示なし
        ACTIS,      //アクティス
        MANEKINYA,  //マネキンヤ
        MANEKINYA_ALL, //まねコレ
        MAYA,       //マヤナク
        ARIAN,      //アリアンガールズ
        /// <summary>
        /// MAX is 6. NONE is 0, so an unset notice means no display.
        /// </summary>
        MAX,
    }
}
