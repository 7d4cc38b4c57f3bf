using UnityEngine;

namespace Terminal
{
    /// <summary>
    /// ターミナルのサブコントローラ基礎クラス
    /// </summary>
    public abstract class TerminalSubBase : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// 状態を画面に反映し表示する
        /// </summary>
        public void Disp()
        {
            // Only toggles activation; any refresh is left to Initialize in subclasses.
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 画面非表示
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public abstract void Initialize();
    }
}
