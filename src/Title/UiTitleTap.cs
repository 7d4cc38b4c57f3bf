/*
 * Enables or disables the tap button by toggling its whole GameObject rather than only its
 * interactivity; btnTap must be assigned, since there is no null check.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Title
{
    public class UiTitleTap : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("タップ")]
        Button btnTap;

        /// <summary>
        /// ボタンのタップを有効にするかどうか
        /// </summary>
        /// <param name="i_bVisible">trueで有効、falseで無効</param>
        public void SetVisible(bool i_bVisible)
        {
            btnTap.gameObject.SetActive(i_bVisible);
        }
    }
} // end namespace Title
