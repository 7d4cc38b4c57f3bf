namespace Mission
{
    /// <summary>
    /// ミッションの表示タイプ(マスターデータの displayType)
    /// </summary>
    public enum eMissionDisplayType
    {
        /// <summary>
        /// Numbered from 0 in order, so HIDDEN is 4; reordering the members changes which
        /// displayType number maps to which type.
        /// </summary>
        COMMON = 0,     //通常(同じグループの前のミッション達成で表示)
        MAIN,           //メイン(達成後に表示)
        SUB,            //サブ(一覧に出さない)
        TUTORIAL,       //チュートリアル(一覧に出さない)
        HIDDEN,         //隠しミッション
    }
}
