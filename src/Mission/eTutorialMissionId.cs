namespace Mission
{
    /// <summary>
    /// チュートリアルミッション
    /// </summary>
    public enum eTutorialMissionId
    {
        /// <summary>
        /// Numbering starts at 1, so 0 names no member, even though 0 is what an unset field holds.
        /// </summary>
        GAME_START = 1,         // 初回ログイン
        OPEN_PACK = 2,          // パック開封
        SAVE_DECK = 3,          // デッキ編集
        BATTLE_OF_RANK = 4,     // ランク戦バトル実施


        /// <summary>
        /// MAX takes the next value after 4, so it is 5.
        /// </summary>
        MAX,
    }
}
