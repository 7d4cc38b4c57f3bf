/*
 * Each public method is an entry point that invokes its assigned callback and does nothing while
 * that callback is unset. The callbacks are public delegate fields that other code fills in.
 */
using UnityEngine;

namespace SystemTutorial
{
    /// <summary>
    /// ActisWindow上でのアニメーションが変更された際に、アニメーションイベントで切り替えるコールバックを管理するためだけのクラス
    /// </summary>
    public class CharactorAnimationHandlerManager : MonoBehaviour
    {
        /// <summary>
        /// Assigning replaces any earlier callback, while += chains several.
        /// </summary>
        public System.Action ActisOutAction;
        public System.Action ActisWaveHandsOutAction;
        public System.Action ActisAttentionOutAction;

        public void ActisOut()
        {
            if (ActisOutAction != null)
            {
                ActisOutAction();
            }
        }

        public void ActisWaveHandsOut()
        {
            if (ActisWaveHandsOutAction != null)
            {
                ActisWaveHandsOutAction();
            }
        }

        public void ActisAttentionOut()
        {
            if (ActisAttentionOutAction != null)
            {
                ActisAttentionOutAction();
            }
        }
    }
}
