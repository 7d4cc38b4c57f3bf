using UnityEngine;

namespace Mission
{
    /// <summary>
    /// ミッションタイプ
    /// </summary>
    public enum eMissionType
    {
        Daily = 0,      // デイリー
        Normal,         // ノーマル

        /// <summary>
        /// Max is 2, the number of mission types above it.
        /// </summary>
        Max,
    }
}
