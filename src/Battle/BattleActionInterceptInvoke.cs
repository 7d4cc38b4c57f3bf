/*
 * Battle action whose constructor ignores its server info argument and whose Entry, Exec and Leave
 * steps each return true with no other effect.
 */
using UnityEngine;

namespace Battle
{
    public class BattleActionInterceptInvoke : BaseBattleAction
    {
        public BattleActionInterceptInvoke(Battle.Server.ActionInfoInterceptInvoke info)
        {
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
