/*
 * Numbers the steps of opening a pack. Each pack runs through its list, the open confirmation
 * dialog, the open request and the wipe effect. Then come the card results and touch wait, RP
 * conversion, ability-card stones, the random step-up bonus dialogs and any bundled limited pack.
 * It ends with the touch wait, the skip fades, the next-step check and the reward list.
 */
namespace PackOpen
{
    /// <summary>
    /// The values are explicit and run from 0 to 18 with no gaps, so MAX equals 19, one past the
    /// last step.
    /// </summary>
    public enum ePackOpenSequence : int
    {
        NONE                        = 0,

        //パック出現から消えるまで
        PACK_LIST                   = 1,    //出現から出揃うまで
        PACK_CONFIRM_DIALOG         = 2,    //開封確認ダイアログ
        PACK_OPEN_CONNECT           = 3,    //開封通信
        PACK_WIPE_OUT               = 4,    //開封演出

        //演出開始から次の演出を選ぶまで
        CARD_LIST_IN                = 5,    //カードの結果表示
        CARD_WAIT                   = 6,    //カードのタッチ待機

        CARD_RP_CONVERT             = 7,    //RP変換時のカード表示
        CARD_RP_WINDOW              = 8,    //RP変換時に出てくるRP獲得ウィンドウ

        CARD_STONE                  = 9,    //能力者カードの石表示

        /// <summary>
        /// These bonus steps follow the same pattern as steps 7 and 8, with the conversion view at
        /// 11 followed by the RP window at 12.
        /// </summary>
        CARD_BONUS_DIALOG           = 10,   //ランダムステップアップボーナスで出る確認ダイアログ
        CARD_BONUS_RP_CONVERT       = 11,   //ランダムステップアップボーナスのRP変換時のカード表示
        CARD_BONUS_RP_WINDOW        = 12,   //ランダムステップアップボーナスのRP変換時に出てくるRP獲得ウィンドウ

        OTHER_PACK_DIALOG           = 13,   //限定パックが他の限定パックを内包ならダイアログの外に出す

        WAIT_TOUCH                  = 14,   //次のパック(or選択画面)へ進むためのタッチ待ち
        SKIP_FADE_OUT               = 15,   //演出スキップ時のフェードアウト
        SKIP_FADE_IN                = 16,   //演出スキップ時のフェードイン

        NEXT_CHECK                  = 17,   //次の処理の確認

        OBTAIN_LIST                 = 18,   //獲得報酬一覧

        MAX
    }
}
