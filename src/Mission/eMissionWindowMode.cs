namespace Mission
{
    /// <summary>
    /// ミッション報酬ウィンドウのモード
    /// </summary>
    public enum eMissionWindowMode
    {
        NORMAL,             // 通常(タッチでウィンドウ閉じる)
        COMPLETE,           // 報酬クリア時(ボタン操作不可で自動でウィンドウ閉じる)
        TOUCH_WAIT,         // ウィンドウタッチ待機時(画面タッチで閉じれるがウィンドウを自動で閉じない)
        AUTO_SCROLL,        // 自動スクロール

        /// <summary>
        /// MAX is 4, the number of window modes declared above it.
        /// </summary>
        MAX,
    }
}
