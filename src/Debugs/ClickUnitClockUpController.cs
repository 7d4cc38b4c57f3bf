using UnityEngine;

namespace Debugs
{
    /// <summary>
    /// ユニットのクロックアップ
    /// </summary>
    public class ClickUnitClockUpController : MonoBehaviour
    {
    } // class ClickUnitClockUpController
} // namespace Debugs
