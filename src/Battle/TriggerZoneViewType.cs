using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using General;
using Battle.Server;
using Battle.Server.Ability;

namespace Battle
{
    /// <summary>
    /// トリガーゾーンの表示タイプ
    /// </summary>
    public enum TriggerZoneViewType {
        /// <summary>
        /// 小さいサイズ
        /// </summary>
        Small = 0,
        /// <summary>
        /// 通常サイズ
        /// </summary>
        Medium,
        /// <summary>
        /// 大きいサイズ
        /// </summary>
        Large,
        /// <summary>
        /// 通常サイズ
        /// </summary>
        Normal = Medium,
    };
}
