/*
 * Passes draw-pile count changes on to a number viewer found among this object's children.
 */
using UnityEngine;

namespace Battle
{
    public class LibraryCountViewController : MonoBehaviour
    {
        private General.SimpleNumberViewer numberViewer;

        void Awake()
        {
            // Only the first SimpleNumberViewer found in the children is used.
            numberViewer = GetComponentInChildren<General.SimpleNumberViewer>();
        }

        /// <summary>
        /// 山札の枚数が変更したときに実行
        /// </summary>
        public void OnLibraryNumChange(int value)
        {
            numberViewer.OnValueChange(value);
        }
    }
}
