using UnityEngine;

namespace Mission
{
    /// <summary>
    /// ミッション分類
    /// </summary>
    public enum eMissionClassification
    {
        Normal = 0,     // 通常
        Special = 1,    // 特別イベント

        /// <summary>
        /// Max follows Special (1), so it is 2, the number of classifications.
        /// </summary>
        Max,
    }
}
