namespace Title
{
    /// <summary>
    /// タイトルからの移行先の状態
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// Values follow declaration order, with Logo at 0. Inserting a state renumbers every later
        /// state and Num, which is 14, the number of states.
        /// </summary>
        Logo,                              // ロゴ
        Warning,                           // 注意
        Title,                             // タイトル

        TitleMovie,                        // タイトルムービー
        Inheritance,                       // 引き継ぎ確認
        CacheClear,                        // アセットバージョン確認
        TermsOfService,                    // 利用規約

        CheckGameVersion,                  // ゲームバージョン確認
        CheckMaintenance,                  // メンテナンス情報確認
        CheckAssetBundle,                  // AssetBundle ManifestのCRCチェック
        CheckUserRegister,                 // ユーザー登録ステップチェック
        CheckUserLogin,                    // ログイン確認
        CheckCloseApplicationSupport,      // アプリ終了誘導通知確認 
        CheckUserLoginAfter,               // ログインチェック処理（登録・ログイン・データ引き継ぎによって流れを分岐】

        Num,
    }
}
