/*
 * Obsolete server task whose constructor ignores both arguments. Its Entry, Exec and Leave steps
 * each return true, so running it changes no state.
 */
using System;
using Battle.Server.Ability;

namespace Battle.Server
{
    /// <summary>
    /// 防御発動チェック.
    /// このタスクは不要.
    /// </summary>
	[System.Obsolete("このタスクは不要.")]
    public class ServerTaskCheckAbilityIntercept : ServerTaskBase
    {
        public ServerTaskCheckAbilityIntercept(BattleServerAbilityManager.CheckInfo info, BattleServerAbilityManager.BtlInfo btlInfo)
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
