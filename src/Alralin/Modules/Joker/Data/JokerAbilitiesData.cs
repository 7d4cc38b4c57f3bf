/*
 * Deserialization shape for one joker's tome entry: its abilities keyed by integer ability id, as
 * read by UserJokers.ParseTome.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Joker.Data
{
    [System.Serializable]
    public class JokerAbilitiesData
    {
        public JokerAbilitiesData()
        {

        }

        public Dictionary<int, JokerAbilityData> abilities { get; set; }
    }
}
