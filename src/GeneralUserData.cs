/*
 * Serializable profile of the local player, filled from JSON by JsonUtility in
 * GeneralUserDataManager. Every field is private and marked SerializeField, so JSON can set it,
 * while outside code reads it only through getters. The only ways to change it are SetUserName and
 * the three Update methods, which add a signed amount. The copy constructor copies field by field,
 * but the battle records, battle log and pack list are references shared with the source.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// ユーザーデータ
/// </summary>
[System.Serializable]
public class GeneralUserData
{
    #region 共通情報
    /// <summary>
    /// ユーザーID
    /// </summary>
    [SerializeField] int id;
    public int Id { get { return id; } }

    /// <summary>
    /// ユーザー名
    /// </summary>
    [SerializeField] string userName = string.Empty;
    public string UserName { get { return userName; } }


    /// <summary>
    /// エージェントポイント
    /// </summary>
    [SerializeField] long ap;
    public long AP { get { return ap; } }

    /// <summary>
    /// 階級
    /// </summary>
    [SerializeField] int rank;
    public int Rank { get { return rank; } }

    #region エージェントポイントランキング

    /// <summary>
    /// APランキング順位
    /// </summary>
    [SerializeField, Tooltip("順位")] int order;
    public int Order { get { return order; } }

    /// <summary>
    /// TOP何%か
    /// </summary>
    [SerializeField, Tooltip("TOP何%か")] int orderRate;
    /// <summary>
    /// Stored as an int, so only whole percentages are held.
    /// </summary>
    public int OrderRate { get { return orderRate; } }

    #endregion
    #endregion

    #region 戦歴情報

    /// <summary>
    /// 対戦成績情報
    /// </summary>
    [System.Serializable]
    public class BattleRecord
    {
        public int totalCount;
        /// <summary>
        /// Each record holds three plain counters. Nothing here makes totalCount equal winCount
        /// plus loseCount.
        /// </summary>
        public int winCount;
        public int loseCount;
    }

    /// <summary>
    /// 累計の成績
    /// </summary>
    [SerializeField, Tooltip("累計の成績")] BattleRecord totalBattleRecord;
    public BattleRecord TotalBattleRecord { get { return totalBattleRecord; } }

    /// <summary>
    /// 最新10件の成績
    /// </summary>
    [SerializeField, Tooltip("最新10件の成績")] BattleRecord latestBattleRecord;
    public BattleRecord LatestBattleRecord { get { return latestBattleRecord; } }

    /// <summary>
    /// 連勝数
    /// </summary>
    [SerializeField, Tooltip("連勝数")] int consecutiveWins;
    public int ConsecutiveWins { get { return consecutiveWins; } }


    /// <summary>
    /// 対戦ログ
    /// </summary>
    [System.Serializable]
    public class BattleLog
    {
        public string date;
        public int format;
        public string opponentName;
        public int result;
    }

    /// <summary>
    /// 対戦ログ
    /// </summary>
    [SerializeField, Tooltip("対戦ログ")] List<BattleLog> battleLog;
    public List<BattleLog> LatestBattleLog { get { return battleLog; } }
    #endregion

    #region プレー情報
    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField, Tooltip("スコア")] int score;
    public int Score { get { return score; } }

    /// <summary>
    /// RP
    /// </summary>
    [SerializeField, Tooltip("RP")] int rp;
    public int RP { get { return rp; } }

    /// <summary>
    /// 前回ログイン日時
    /// </summary>
    [SerializeField, Tooltip("前回ログイン日時")] string lastLogin = string.Empty;
    /// <summary>
    /// Parsed on every read. If lastLogin is still the default empty string, DateTime.Parse throws
    /// a FormatException.
    /// </summary>
    public DateTime LastLogin { get { return DateTime.Parse(lastLogin); } }


    /// <summary>
    /// 所持しているパック情報
    /// </summary>
    [System.Serializable]
    public class PackData
    {
        public int id;
        public int type;
        public int internalCount;
        public int possessionCount;
        public int spriteId;
    }

    /// <summary>
    /// 所持しているパック情報
    /// </summary>
    [SerializeField, Tooltip("所持しているパック情報")] List<PackData> packList;
    public List<PackData> PackList { get { return packList; } }

    /// <summary>
    /// アバターのエージェントID
    /// </summary>
    [SerializeField, Tooltip("アバターのエージェントID")] int avatarAgentId;
    public int AvatarAgentId { get { return avatarAgentId; } }

    /// <summary>
    /// フレンドID
    /// </summary>
    [SerializeField, Tooltip("フレンドID")] string friendID = string.Empty;
    public string FriendID { get { return friendID; } }

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public GeneralUserData(string userName, long ap, int rank, int rp)
    {
        this.userName = userName;
        this.ap = ap;
        this.rank = rank;
        this.rp = rp;
    }

    /// <summary>
    /// Copy Constructor
    /// </summary>
    public GeneralUserData(GeneralUserData data)
    {
        this.id = data.id;
        this.userName = data.userName;
        this.ap = data.ap;
        this.rank = data.rank;
        this.order = data.order;
        this.orderRate = data.orderRate;
        // These references are shared, so changing TotalBattleRecord on a copy also changes the
        // source's record. The same holds for the other records and for battleLog and packList.
        this.totalBattleRecord = data.totalBattleRecord;
        this.latestBattleRecord = data.latestBattleRecord;
        this.consecutiveWins = data.consecutiveWins;
        this.battleLog = data.battleLog;
        this.score = data.score;
        this.rp = data.rp;
        this.packList = data.packList;
        this.lastLogin = data.lastLogin;
        this.avatarAgentId = data.avatarAgentId;
        this.friendID = data.friendID;
    }

    /// <summary>
    /// ユーザー名の設定
    /// </summary>
    /// <param name="newUserName"></param>
    public void SetUserName(string newUserName)
    {
        this.userName = newUserName;
    }

    /// <summary>
    /// APを更新
    /// </summary>
    public void UpdateAP(long amount)
    {
        // Adds a signed amount with no clamp. For example, AP 100 with amount -30 gives 70, and a
        // large enough negative amount makes AP negative.
        this.ap += amount;
    }

    /// <summary>
    /// 階級を更新
    /// </summary>
    public void UpdateRank(int amount)
    {
        // Rank is moved by the given delta, positive or negative.
        this.rank += amount;
    }

    /// <summary>
    /// RPを更新
    /// </summary>
    public void UpdateRP(int amount)
    {
        // RP changes the same way; nothing limits the result.
        this.rp += amount;
    }

}
