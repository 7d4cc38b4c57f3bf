/*
 * Final result phase: it always reports Keep, so nothing in this class ever asks to leave it once
 * it has been entered.
 */
using UnityEngine;

namespace Battle
{
    public sealed class BattleResultTask : BattleTaskBase
    {
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToResultPhase;
            }
        }
        

        public override TaskChangeRequest GetTaskChangeRequest()
        {
            return TaskChangeRequest.Keep;
        }

        void Awake()
        {
        }

        public override void Entry()
        {

        }
        public override void Leave()
        {
        }
    }
}
