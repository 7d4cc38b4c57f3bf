/*
 * Per-ability values read from the joker tome: level, experience and win/loss stats, which
 * UserJokers copies into a UserJoker.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Joker.Data
{
    [System.Serializable]
    public class JokerAbilityData
    {
        public JokerAbilityData()
        {

        }

        public int level { get; set; }
        public int exp { get; set; }

        public JokerAbilityStats battle { get; set; }
    }
}
