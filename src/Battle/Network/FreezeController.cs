/*
 * Keeps the battle frozen until it is released. In single play, the first Update calls
 * BattleInitializeTask.OnUnFreeze. In multiplayer, Start asks the server for the release, and the
 * component stays enabled until OnUnFreezeTime turns it off.
 */
using Battle.Network;
using UnityEngine;

namespace Battle.Network
{
    /// <summary>
    /// 全プレイヤーの準備完了と同期
    /// </summary>
    public class FreezeController : MonoBehaviour
    {
        /// <summary>
        /// 最初のシャッフル、ソートよりに呼ばれる。
        /// </summary>
        private void Start()
        {
            if (!BattleUserDataController.Instance.IsSinglePlayMode)
            {
                SendUnFreeze();
            }
        }

        /// <summary>
        /// シングルプレイは直ちに解除する。
        /// </summary>
        void Update()
        {
            if (BattleUserDataController.Instance.IsSinglePlayMode)
            {
                GameObject.FindObjectOfType<BattleInitializeTask>().OnUnFreeze();
                // Disabling stops further Update calls, so OnUnFreeze runs only once.
                enabled = false;
            }
        }

        /// <summary>
        /// マルチの場合、サーバーに全プレイヤーが解除メッセッジを送ったかを確認してもらう
        /// </summary>
        private void SendUnFreeze()
        {
            Server.BattleServer.Instance.Sender.UnFreezeTime();
        }

        /// <summary>
        /// 解除は全プレイヤーに送る
        /// </summary>
        public void OnUnFreezeTime()
        {
            enabled = false;
        }
    }
}
