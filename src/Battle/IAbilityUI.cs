using UnityEngine;

namespace Battle
{
    /// <summary>
    /// アビリティUIのインターフェース
    /// </summary>
    public interface IAbilityUI
    {
        /// <summary>
        /// [ AbilityUI用コールバック ]
        /// 更新処理
        /// </summary>
        void Update();

        /// <summary>
        /// [ AbilityUI用コールバック ]
        /// アビリティが終了したか
        /// </summary>
        bool IsEnd();
    }
}
