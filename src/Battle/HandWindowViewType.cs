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
    /// 手札ウィンドウの表示タイプ
    /// </summary>
    public enum HandWindowViewType {
        /// <summary>
        /// 通常サイズ
        /// </summary>
        Medium = 0,
        /// <summary>
        /// 大きいサイズ
        /// </summary>
        Large,
        /// <summary>
        /// トリガー
        /// </summary>
        Trigger,
        /// <summary>
        /// 通常サイズ
        /// </summary>
        Normal = Medium,
    };
}
