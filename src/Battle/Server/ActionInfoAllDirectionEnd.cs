/*
 * Serializable action info with no data. Call hands the object itself to the battle server's
 * sender.
 */
using System;

namespace Battle.Server
{
    [Serializable]
    public class ActionInfoAllDirectionEnd : BaseActionInfo
    {        
        public ActionInfoAllDirectionEnd()
        {
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionAllDirectionEnd(this);
        }
    }
}
