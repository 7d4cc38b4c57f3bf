/*
 * Static helpers for pack opening. Two coroutines wait on an animator or a delay and then invoke
 * an optional callback. The other helpers turn counts into display text capped at
 * POSSESSION_COUNT_DISP_MAX.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PackOpen
{
	/// <summary>
	/// PackOpenユーティリティ.
	/// </summary>
	public class PackOpenUtility
	{
        /// <summary>
        /// アニメーション終了まで待つ.
        /// </summary>
        public static IEnumerator WaitAnimation(Animator i_anim, UnityAction i_action)
        {
            // Skips one frame first so a state just started with Play is current before the end
            // check runs.
            yield return null;
            while (!i_anim.IsAnimationEnd())
            {
                yield return null;
            }
			if (i_action != null)
			{
				i_action();
			}
        }

        /// <summary>
        /// 指定時間待機する.
        /// </summary>
        public static IEnumerator WaitTime(float i_waitTime, UnityAction i_action)
        {
			// WaitForSeconds uses scaled time, so a timeScale of 0 holds back the callback.
			yield return new WaitForSeconds(i_waitTime);
			if (i_action != null)
			{
				i_action();
			}
        }

		/// <summary>
		/// ☆パック所持数表示テキスト取得.
		/// </summary>
		public static string GetPackOpenCount(int i_CurrentCount, int i_TotalCount)
		{
			string max = string.Format("{0}{1}", PackOpenDefine.POSSESSION_COUNT_DISP_MAX, "+");
			// For example, (1200, 50) gives "999+/50" and (3, 10) gives "3/10".
			string currentCount = i_CurrentCount > PackOpenDefine.POSSESSION_COUNT_DISP_MAX ? max : i_CurrentCount.ToString();
			string totalCount = i_TotalCount > PackOpenDefine.POSSESSION_COUNT_DISP_MAX ? max : i_TotalCount.ToString();

			return string.Format("{0}/{1}", currentCount, totalCount);
		}

        /// <summary>
        /// 獲得アイテムのテキストを取得(レア演出用)
        /// </summary>
        public static string GetObtainItemStringRare(ObtainItemInfo i_item)
        {
            var item_string = string.Empty;
            // For example, Num 1500 gives "Name × 999 ＋", Num 5 gives "Name × 5", and a Num of 1,
            // 0 or below shows the name alone.
            if (i_item.Num > PackOpenDefine.POSSESSION_COUNT_DISP_MAX)
            {
                item_string = string.Format("{0} × {1} ＋", i_item.Name, PackOpenDefine.POSSESSION_COUNT_DISP_MAX);
            }
            else if (i_item.Num >= 2)
            {
                item_string = string.Format("{0} × {1}", i_item.Name, i_item.Num);
            }
            else
            {
                item_string = string.Format("{0}", i_item.Name);
            }
            return item_string;
        }

        /// <summary>
        /// 獲得アイテムのテキストを取得(通常演出用)
        /// </summary>
        public static string GetObtainItemStringCommon(ObtainItemInfo i_item)
        {
            // Same thresholds as GetObtainItemStringRare, with each line prefixed by a bullet.
            var item_string = string.Empty;
            if (i_item.Num > PackOpenDefine.POSSESSION_COUNT_DISP_MAX)
            {
                item_string = string.Format("・{0} × {1} ＋", i_item.Name, PackOpenDefine.POSSESSION_COUNT_DISP_MAX);
            }
            else if (i_item.Num >= 2)
            {
                item_string = string.Format("・{0} × {1}", i_item.Name, i_item.Num);
            }
            else
            {
                item_string = string.Format("・{0}", i_item.Name);
            }
            return item_string;
        }
	}
}
