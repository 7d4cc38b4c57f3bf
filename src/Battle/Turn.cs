/*
 * Names the first and second player to act; First is zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// 先攻・後攻
    /// </summary>
    public enum Turn
    {
        First = 0,
        Second,
    }
}
