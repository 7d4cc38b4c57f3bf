/*
 * Serializable profile of another player, filled from JSON by JsonUtility in OtherUserDataManager.
 * Values are read through getters only. The state is stored as a raw string. The GetState
 * extension in UserDataExtention parses it into UserState, and GetUserStateText maps that to a
 * Japanese display label. The only constructor shown is a field-by-field copy, in which the battle
 * record objects stay shared with the source.
 */
using System;

using UnityEngine;

/// <summary>
/// ユーザーデータ
/// </summary>
[System.Serializable]
public class OtherUserData
{
    /// <summary>
    /// The state string is parsed into these names by Enum.Parse, which matches case by default. So
    /// "BATTLE" is accepted, but "battle" fails. A numeric string is read as the member's position,
    /// so "5" means STORY.
    /// </summary>
    public enum UserState
    {
        START,
        EDITDECK,
        FRIENDBATTLE,
        BATTLE,
        WATCH,
        STORY,
        REPLAY,
        SHOP,
        PACKOPEN,
        MOVIE,
        OTHER,
    }

    #region 共通情報
    /// <summary>
    /// ユーザーID
    /// </summary>
    [SerializeField, Tooltip("ユーザーID")] int id;
    public int ID { get { return id; } }

    /// <summary>
    /// ユーザー名
    /// </summary>
    [SerializeField, Tooltip("ユーザー名")] string userName;
    public string UserName { get { return userName; } }

    /// <summary>
    /// ランク
    /// </summary>
    [SerializeField, Tooltip("ランク")] int rank;
    public int Rank { get { return rank; } }
    #endregion

    #region ランキング情報

    /// <summary>
    /// エージェントポイント
    /// </summary>
    [SerializeField, Tooltip("エージェントポイント")] long ap;
    public long AP { get { return ap; } }

    /// <summary>
    /// 全国APランキング順位
    /// </summary>
    [SerializeField, Tooltip("全国APランキング順位")] int apOrder;
    public int ApOrder { get { return apOrder; } }

    /// <summary>
    /// フレンドAPランキング順位
    /// </summary>
    [SerializeField, Tooltip("フレンドAPランキング順位")] int friendApOrder;
    public int FriendApOrder { get { return friendApOrder; } }

    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField, Tooltip("スコア")] int score;
    public int Score { get { return score; } }

    /// <summary>
    /// 全国スコアランキング順位
    /// </summary>
    [SerializeField, Tooltip("全国スコアランキング順位")] int scoreOrder;
    public int ScoreOrder { get { return scoreOrder; } }

    /// <summary>
    /// フレンドスコアランキング順位
    /// </summary>
    [SerializeField, Tooltip("フレンドスコアランキング順位")] int friendScoreOrder;
    public int FriendScoreOrder { get { return friendScoreOrder; } }

    #endregion

    #region 戦歴情報

    /// <summary>
    /// プレイヤーとの対戦成績
    /// </summary>
    [SerializeField, Tooltip("プレイヤーとの対戦成績")] GeneralUserData.BattleRecord battleRecordToPalyer;
    public GeneralUserData.BattleRecord BattleRecordToPalyer { get { return battleRecordToPalyer; } }

    /// <summary>
    /// 累計の成績
    /// </summary>
    [SerializeField, Tooltip("累計の成績")] GeneralUserData.BattleRecord totalBattleRecord;
    public GeneralUserData.BattleRecord TotalBattleRecord { get { return totalBattleRecord; } }

    /// <summary>
    /// 連勝数
    /// </summary>
    [SerializeField, Tooltip("連勝数")] int consecutiveWins;
    public int ConsecutiveWins { get { return consecutiveWins; } }

    /// <summary>
    /// 最新10件の成績
    /// </summary>
    [SerializeField, Tooltip("最新10件の成績")] GeneralUserData.BattleRecord latestBattleRecord;
    public GeneralUserData.BattleRecord LatestBattleRecord { get { return latestBattleRecord; } }

    /// <summary>
    /// DOB
    /// </summary>
    [SerializeField, Tooltip("DOB")] int dob;
    public int Dob { get { return dob; } }

    /// <summary>
    /// アバターに設定しているエージェントID
    /// </summary>
    [SerializeField, Tooltip("アバターに設定しているエージェントID")] int avatarAgentId;
    public int AvatarAgentId { get { return avatarAgentId; } }

    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField, Tooltip("メッセージ")] string message;
    public string Message { get { return message; } }

    /// <summary>
    /// 状態
    /// </summary>
    [SerializeField] string state;
    /// <summary>
    /// Kept as text. Code needing the enum goes through the GetState extension, which throws if the
    /// text does not parse.
    /// </summary>
    public string State { get { return state; } }


    /// <summary>
    /// An unknown name fails earlier, inside GetState, as a UnityException. The default branch is
    /// reached only when the state is a number with no named member. For example, "42" parses to
    /// the value 42 and then throws here.
    /// </summary>
    public string GetUserStateText() {
        switch (this.GetState()) {
            case UserState.START:
                return "起動中";
            case UserState.EDITDECK:
                return "デッキ編集";
            case UserState.FRIENDBATTLE:
                return "フレンド戦";
            case UserState.BATTLE:
                return "対戦";
            case UserState.WATCH:
                return "観戦";
            case UserState.STORY:
                return "ストーリー";
            case UserState.REPLAY:
                return "リプレイ";
            case UserState.SHOP:
                return "ショップ";
            case UserState.PACKOPEN:
                return "パック開封";
            case UserState.MOVIE:
                return "ムービー";
            case UserState.OTHER:
                return "その他";
            default:
                throw new Exception("Not Found User State");
        }
    }

    /// <summary>
    /// オンライン状態かどうか
    /// </summary>
    [SerializeField] bool isOnline;
    public bool IsOnline { get { return isOnline; } }

    /// <summary>
    /// 最終ログイン日
    /// </summary>
    [SerializeField] string lastLoginDate;
    /// <summary>
    /// Kept as text; GetLastLoginDate parses it into a DateTime.
    /// </summary>
    public string LastLoginDate { get { return lastLoginDate; } }

    #endregion
    /// <summary>
    /// Copy Constructor
    /// </summary>
    public OtherUserData(OtherUserData origin) {
        // All fields are copied, but battleRecordToPalyer, totalBattleRecord and
        // latestBattleRecord still point to the source's objects.
        this.avatarAgentId = origin.avatarAgentId;
        this.ap = origin.ap;
        this.apOrder = origin.apOrder;
        this.battleRecordToPalyer = origin.battleRecordToPalyer;
        this.consecutiveWins = origin.consecutiveWins;
        this.dob = origin.dob;
        this.friendApOrder = origin.friendApOrder;
        this.friendScoreOrder = origin.friendScoreOrder;
        this.id = origin.id;
        this.isOnline = origin.isOnline;
        this.lastLoginDate = origin.lastLoginDate;
        this.latestBattleRecord = origin.latestBattleRecord;
        this.message = origin.message;
        this.rank = origin.rank;
        this.score = origin.score;
        this.scoreOrder = origin.scoreOrder;
        this.state = origin.state;
        this.totalBattleRecord = origin.totalBattleRecord;
        this.userName = origin.userName;

    }
}
