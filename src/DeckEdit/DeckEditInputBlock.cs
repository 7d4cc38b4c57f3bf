/*
 * Shares one static flag that the pinch input controller raises while a pinch gesture is active.
 */
using UnityEngine;

namespace DeckEdit
{
    public class DeckEditInputBlock
	{
        /// <summary>
        /// 入力のフラグ
        /// </summary>
        public static bool IsBlocking { get; set; }
	}
}
