namespace Mission
{
    /// <summary>
    /// ミッションシーン
    /// </summary>
    public enum eMissionScene
    {
        BATTLE = 0,         //バトル
        DECK_EDIT,          //デッキ編集
        PACK_OPEN,          //パック開封
        SHOP,               //ショップ
        TERMINAL,           //端末
        RANKING,            //ランキング
        REPLAY,             //リプレイ
        FRIEND,             //フレンド
        OTHER,              //その他

        /// <summary>
        /// MAX is 9, the scene count. Inserting a scene before OTHER renumbers OTHER and MAX.
        /// </summary>
        MAX,
    }
}
