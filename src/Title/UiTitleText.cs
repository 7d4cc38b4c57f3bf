/*
 * Shows the app version and the player's friend ID on the title screen. The friend ID is stored
 * and read through GameDataManager, and DisptFriendId formats the stored value into three
 * space-separated groups. SetVisible toggles the panel object cached in Awake and skips the call
 * before that.
 */
using UnityEngine;
using UnityEngine.UI;
using General;

namespace Title
{
    public class UiTitleText : MonoBehaviour
    {
        private GameObject parent;


		[SerializeField][Tooltip("バージョン")]
        private Text versionText;

		[SerializeField][Tooltip("ユーザーID")]
        private Text userIdText;

        void Awake()
        {
            parent = this.gameObject;
        }

        public void SetVisible(bool i_visible)
        {
            if (parent != null)
            {
                parent.SetActive(i_visible);
            }
        }

        /// <summary>
        /// 保存されたFriendIdを保存
        /// </summary>
        /// <param name="i_string"></param>
        public void SaveFriendId(string i_string = "")
        {
            GameDataManager.SaveFriendId(i_string);
        }

        /// <summary>
        /// 保存されたFriendIdを表示
        /// </summary>
        public void DisptFriendId()
        {
            // Cleared first so that, when nothing is stored, the label ends up blank instead of
            // keeping an older ID.
            SetFriendId(string.Empty);

            string l_frined_id = GameDataManager.GetFriendId();

            //保存してなければ処理終了
            if (string.IsNullOrEmpty(l_frined_id))
            {
                return;
            }

            // The stored ID must be at least six characters, since Substring(3, 3) throws
            // otherwise; for example "123456789" becomes "123 456 789" and is shown as "ID: 123
            // 456 789".
            string id = l_frined_id.Substring(0, 3) + " ";
            id += l_frined_id.Substring(3, 3) + " ";
            id += l_frined_id.Substring(6);

            SetFriendId(string.Format("ID: {0}", id));
        }

        /// <summary>
        /// フレンドID
        /// </summary>
        /// <param name="i_string"></param>
        public void SetFriendId(string i_string)
        {
            userIdText.text = i_string;
        }

        /// <summary>
        /// バージョン
        /// </summary>
        /// <param name="i_string"></param>
        public void SetTextAppVersion(string i_string = "")
        {
            // With the default argument, the label reads just "Ver.".
            versionText.text = string.Format("Ver.{0}", i_string);
        }

    }
} // end namespace Title
