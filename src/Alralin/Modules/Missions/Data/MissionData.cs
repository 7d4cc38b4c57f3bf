/*
 * Data shapes for missions as exchanged with the server. Newtonsoft.Json fills MissionData from
 * one mission entry (value, numeric status and pickup flag), after which it is read-only;
 * UserMissions turns each one into a UserMission. MissionUpdate is built in code instead. Its
 * constructor starts with an empty params array and a JSON null for data, and the AddParam and
 * SetData overloads fill it before a list of updates is serialised for the update command.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Utils;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Missions.Data
{
    [Serializable]
    public class MissionData
    {
        /// <summary>
        /// Kept as object; Newtonsoft stores a JSON integer here as a boxed long, so read it
        /// through Convert.ToInt32, as UserMission.GetValue() does, not with a direct int cast.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public object Value { get; private set; }

        /// <summary>
        /// UserMissions casts this number straight to MissionState, so it must match that enum's
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public int Status { get; private set; }

        [JsonProperty(PropertyName = "isPickup")]
        public bool IsPickup { get; private set; }
    }

    [Serializable]
    public class MissionUpdate
    {
        public MissionUpdate(string type)
        {
            Type = type;
            Parameters = new JArray();
            // Data starts as a JSON null rather than a C# null, so it serialises as data: null
            // until SetData replaces it.
            Data = JValue.CreateNull();
        }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; private set; }

        [JsonProperty(PropertyName = "params")]
        public JArray Parameters { get; private set; }

        [JsonProperty(PropertyName = "data")]
        public JToken Data { get; private set; }

        public void AddParam(string param)
        {
            Parameters.Add(new JValue(param));
        }

        public void AddParam(int param)
        {
            Parameters.Add(new JValue(param));
        }

        public void SetData(string data)
        {
            Data = new JValue(data);
        }

        public void SetData(int data)
        {
            Data = new JValue(data);
        }
    }
}
