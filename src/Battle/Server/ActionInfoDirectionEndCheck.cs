/*
 * Serializable action info with no data. Call hands the object itself to the battle server's
 * sender.
 */
using System;

namespace Battle.Server
{
    [Serializable]
    public class ActionInfoDirectionEndCheck : BaseActionInfo
    {        
        public ActionInfoDirectionEndCheck()
        {
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionDirectionEndCheck(this);
        }
    }
}
