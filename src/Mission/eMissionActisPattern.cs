namespace Mission
{
    /// <summary>
    /// アクティスパターン
    /// </summary>
    public enum eMissionActisPattern
    {
        DAILY_MISSION = 0,      //デイリーミッション時
        NORMAL_MISSION,         //ノーマルミッション時
        COMPLETE,               //クリア時
        NEW_MISSION,            //新着ミッション開放時
        OHTER_01,               //その他01
        OHTER_02,               //その他02
        OHTER_03,               //その他03
        OHTER_04,               //その他04

        /// <summary>
        /// MAX is 8, the number of patterns. Add new patterns above it so it stays a count.
        /// </summary>
        MAX,
    }
}
