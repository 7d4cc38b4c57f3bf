namespace Mission
{
    /// <summary>
    /// ミッションソート
    /// </summary>
    public enum eMissionSortInfo
    {
        /// <summary>
        /// Values follow declaration order, 0 to 3. Reordering the entries changes their numbers,
        /// and MAX is 4.
        /// </summary>
        COMPLETED = 0,      // 達成済
        NEW,                // 新着
        PROGRESS,           // 達成中
        COLLECTED,          // 報酬受取済

        MAX,
    }
}
