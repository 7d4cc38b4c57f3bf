/*
 * Holds the title screen's fixed dialog texts and PlayerPrefs key names, plus static helpers that
 * store the terms-of-service agreement and the asset bundle version string in PlayerPrefs.
 * Agreement is written as the int 1 and flushed at once with PlayerPrefs.Save.
 * IsAgreeTermsOfService reads a missing key as 0, so it reports agreement only after
 * SavePlayerPrefsTitleTermsOfService has run. The asset bundle version is saved, read and deleted
 * under its own key, and SaveAssetBundleVersion does not call PlayerPrefs.Save itself.
 */
using System;
using UnityEngine;

namespace Title
{
    public class TitleDefine
    {
        /// <summary>
        /// Public static and mutable, so any code that changes an entry changes it for every
        /// reader; it holds fourteen entries and the text gives no meaning for them.
        /// </summary>
        public static float[] waitTimeArray = { 2f, 0f, 20f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
        
        //タイトル
        public static readonly string TEXT_MAINTENANCE_DIALOG_TITLE = "メンテナンス";
        
        //テキスト
        public static readonly string TEXT_MAINTENANCE_DIALOG_TEXT = "現在、メンテナンス中です。\n"
            + "恐れ入りますが終了までお待ちください。\n"
            + "詳しくはお知らせをご確認ください。";

        public static readonly string TEXT_DOWNLOAD_CONFIRM_TITLE = "追加データ";
        public static readonly string TEXT_DOWNLOAD_CONFIRM_TEXT = "追加データのダウンロードを行います。\n"
                                                 + "Wi-Fi環境でのダウンロードを\n"
                                                 + "推奨いたします。";

        public static readonly string TEXT_DOWNLOAD_COMPLETE_TITLE = "ダウンロード完了";
        public static readonly string TEXT_DOWNLOAD_COMPLETE_TEXT = "ファイルのダウンロードが完了しました。";

        public static readonly string TEXT_ERROR_DOWNLOAD_TITLE = "ダウンロードエラー";

        public static readonly string TEXT_ERROR_DOWNLOAD_TEXT = "ファイルをダウンロードする\n"
                                                 + "ことができませんでした。";

        public static readonly string TEXT_CHECK_GAME_VERSION_TITLE = "バージョンアップ";
        public static readonly string TEXT_CHECK_GAME_VERSION_TEXT = "新しいバージョンがリリースされています。\nアップデートをお願いいたします。";

        public static readonly string TEXT_ERROR_NETWORK_TITLE = "通信エラー";

        public static readonly string TEXT_ERROR_NETWORK_TEXT = "通信に失敗しました。\n"
                                                + "電波状況の良い環境で通信をお試し下さい。";

        public static readonly string TEXT_REGISTER_DEFAULT_MESSAGE = "よろしくお願いします。";

        public static readonly string TEXT_CACHE_CLEAR_CONFIRM_TITLE = string.Empty;
        public static readonly string TEXT_CACHE_CLEAR_CONFIRM_TEXT = "キャッシュデータを削除します。\nよろしいですか？";

        public static readonly string TEXT_CACHE_CLEAR_RESULT_TITLE = string.Empty;
        public static readonly string TEXT_CACHE_CLEAR_RESULT_TEXT = "キャッシュデータを削除しました。";

        //利用規約
        public static readonly string TEXT_TERMS_OF_SERVICE_CONFIRM_TITLE = "はじめる前に";

        /// <summary>
        /// 利用規約を表示するテキスト設定
        /// </summary>
        public static readonly string TEXT_TERMS_OF_SERVICE_CONFIRM_TEXT = "CODE OF JOKER Pocketをプレイするには\n利用規約に同意していただく必要がございます。\n\n下記より利用規約をご確認ください。";
        public static readonly string TEXT_TERMS_OF_SERVICE_TITLE = "利用規約";
        public static readonly string TEXT_TERMS_OF_SERVICE_TEXT = "内容";

        public static readonly string TEXT_TERMS_OF_SERVICE_DEAGREE_TITLE = string.Empty;
        public static readonly string TEXT_TERMS_OF_SERVICE_DEAGREE_TEXT = "CODE OF JOKER Pocketを\nプレイするには利用規約に\n同意していただく必要がございます。";

        public static readonly string TEXT_CLOSE_APPRICATION_SUPPORT_TITLE = "お知らせ";
        /// <summary>
        /// Notice shown when the app closed during a battle; the text tells the player that a
        /// disconnect or app exit mid-battle counts as a loss.
        /// </summary>
        public static readonly string TEXT_CLOSE_APPRICATION_SUPPORT_BATTLE = "対戦中にアプリが終了しました。\n対戦中の通信切断、アプリ終了は\n敗北として処理されます。";
        /// <summary>
        /// Shown when the app closed before the battle result screen was read; it lists where the
        /// already-applied result, missions and card packs can be checked.
        /// </summary>
        public static readonly string TEXT_CLOSE_APPRICATION_SUPPORT_BATTLE_RESULT = "Resultを確認し終わる前にアプリが終了しました。\n結果は反映されていますので、以下の画面でご確認下さい。\n\nバトル結果：ターミナル\nミッション：ミッション画面\nカードパック：パック開封画面";
        /// <summary>
        /// Pack-opening counterpart of the message above; it points to where RP, cards and the
        /// opened pack can be checked afterwards.
        /// </summary>
        public static readonly string TEXT_CLOSE_APPRICATION_SUPPORT_PACK_OPEN = "カードを確認し終わる前にアプリが終了しました。\n結果は反映されていますので、以下の画面でご確認下さい。\n\nRP：トップ画面\nカード：デッキ編集\nカードパック：パック開封画面";
        public static readonly string TEXT_ASSET_BUNDLE_DOWNLOAD = "ファイルのダウンロード中です";
        
        public static readonly int PLAY_MOVIE_SEEK_POSITION = 0;

        /// <summary>
        /// KeyTitleTermsOfService
        /// </summary>
        public static readonly string KEY_TITLE_TERMS_OF_SERVICE_AGREE = "KeyTitleTermsOfServiceAgree";
        
        public static readonly string KEY_ASSET_BUNDLE_VERSION = "KeyAssetBundleVersion";

        /// <summary>
        /// KEY_TITLE_TERMS_OF_SERVICE_AGREE
        /// </summary>
        public static void SavePlayerPrefsTitleTermsOfService()
        {
            // The value 1 marks agreement; the Save call right after writes it to storage
            // immediately instead of waiting for Unity to save PlayerPrefs later.
            PlayerPrefs.SetInt(KEY_TITLE_TERMS_OF_SERVICE_AGREE, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// KEY_TITLE_TERMS_OF_SERVICE_AGREE
        /// </summary>
        public static Boolean IsAgreeTermsOfService()
        {
            // Default 0 covers a first launch or cleared prefs, where the key does not exist yet.
            int intkey = PlayerPrefs.GetInt(KEY_TITLE_TERMS_OF_SERVICE_AGREE, 0);
            // Only the exact value 1 counts as agreed; any other stored int, for example 2, gives
            // false.
            return (intkey == 1) ? true : false;
        }

        /// <summary>
        /// KEY_ASSET_BUNDLE_VERSION
        /// </summary>
        /// <param name="i_version"></param>
        public static void SaveAssetBundleVersion(String i_version)
        {
            // No PlayerPrefs.Save follows here, unlike the agreement flag, so when the value
            // reaches storage depends on Unity's own saving of PlayerPrefs.
            PlayerPrefs.SetString(KEY_ASSET_BUNDLE_VERSION, i_version);
        }

        /// <summary>
        /// KEY_ASSET_BUNDLE_VERSION
        /// </summary>
        public static String GetAssetBundleVersion()
        {
            // With no default argument, an absent key (for example right after
            // DeleteAssetBundleVersion) yields PlayerPrefs.GetString's built-in default.
            return PlayerPrefs.GetString(KEY_ASSET_BUNDLE_VERSION);    
        }
        
        /// <summary>
        /// KEY_ASSET_BUNDLE_VERSIONをDelete
        /// </summary>
        public static void DeleteAssetBundleVersion()
        {
            // Removes the key entirely, so the next GetAssetBundleVersion call falls back to the
            // default value.
            PlayerPrefs.DeleteKey(KEY_ASSET_BUNDLE_VERSION);
        }
    }
}
