namespace SystemTutorial
{
    /// <summary>
    /// Implementations must match the member names as declared, including CompleteTurtorial.
    /// </summary>
    public interface ITutorialManager
    {
        /// <summary>
        /// もう一度読み込んで初期化しなおしたい場合はこちらを直接呼ぶ
        /// </summary>
        void Initialize();

        /// <summary>
        /// チュートリアルが完了したので完了したよという情報をサーバーに通知
        /// </summary>
        void CompleteTurtorial();

        /// <summary>
        /// チュートリアルウィンドウを開く
        /// </summary>
        void OpenTutorialWindow();
    }
}
