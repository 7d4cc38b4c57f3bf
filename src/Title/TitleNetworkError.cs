/*
 * Declares the error categories NetworkErrorOpen takes; NONE is 0, the rest count upward, and
 * NetworkErrorOpen shows the same text for each.
 */
using UnityEngine;
using General;

namespace Title
{
    public partial class TitleNetworkError : MonoBehaviour
    {
        public enum eNetworkErrorType
        {
            NONE = 0,
            MAGE_INITIALIZE,
            APP_VERSION,
            STATIC_DATA,
            USER_REGIST,
            USER_LOGIN
        }
    }
} // end namespace Title
