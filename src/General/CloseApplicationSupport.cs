/*
 * Records in PlayerPrefs, per scene status, whether a support display should be shown, and reports
 * the first status whose flag is set. SaveStatus writes 1 or 0 under the status's key and ignores
 * NONE, which has no key. CheckVisibleSupport walks the map and returns the first status stored as
 * 1, or NONE if there is none.
 */
using UnityEngine;
using System.Collections.Generic;

namespace General
{
    /// <summary>
    /// アプリケーションクローズ表示サポートクラス
    /// 
    /// 動作の流れ
    /// 状態を定義
    /// 状態を保存する
    /// SetupOnapplicationPause.csで状態確認
    /// 例外状態(ミニゲーム中) || アプリ確認ダイアログ表示 || カード融合ボタンのストップモーション表示中
    /// 例外処理に当てはまった場合は、喋らない
    /// アプリ確認ダイアログ表示中
    /// 例外状態の場合はアプリ確認ダイアログを開かない
    /// 
    /// 追加という名目で起動を擬態
    /// ライフサイクは以下
    /// awake -> OnApplicationPause() -> start
    /// unityの終了の挙動はよくわからないので、OnApplicationPause()の場合は起動済みか否かを判断してから呼び出すしかない
    /// </summary>
    public class CloseApplicationSupport
    {
        /// <summary>
        /// 状態キー列挙
        /// </summary>
        public enum Status
        {
            NONE = 0,       // 状態なし
            BATTLE,         // バトル中
            BATTLE_RESULT,  // バトル結果表示
            PACK_OPEN       // パック開封画面
        }

        /// <summary>
        /// 状態マッピング
        /// </summary>
        static readonly Dictionary<Status, string> StatusMap = new Dictionary<Status, string>()
        {
            { Status.BATTLE, "KeySceneStatusBattle" },
            { Status.BATTLE_RESULT, "KeySceneStatusBattleResult" },
            { Status.PACK_OPEN, "KeySceneStatusPackOpen" }
        };

        public static void SaveStatus(Status i_status, bool i_visibleSupport)
        {
            if (i_status == Status.NONE)
            {
                return;
            }

            PlayerPrefs.SetInt(StatusMap[i_status], i_visibleSupport ? 1 : 0);
        }

        public static Status CheckVisibleSupport()
        {
            int exists = 0;

            // Dictionary enumeration order is not guaranteed by the type, so when several flags
            // are 1 the status returned is whichever is enumerated first.
            foreach (var item in StatusMap)
            {
                // Flags persist in PlayerPrefs until overwritten, so a status saved as 1 keeps
                // being reported until SaveStatus stores 0 for it.
                exists = PlayerPrefs.GetInt(StatusMap[item.Key], 0);

                if (exists == 1)
                {
                    return item.Key;
                }
            }

            return Status.NONE;
        }
    }
}
