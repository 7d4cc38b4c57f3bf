/*
 * Win and loss counts of one joker ability, nested under battle and copied into
 * UserJoker.BattleWin and BattleLose.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Joker.Data
{
    [System.Serializable]
    public class JokerAbilityStats
    {
        public JokerAbilityStats()
        {

        }

        public int win { get; set; }
        public int lose { get; set; }
    }
}
