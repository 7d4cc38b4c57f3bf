/*
 * Builds a static table of IAgent objects, keyed by id, from the Texts/AgentInfo resource, and
 * answers lookups from it. GetIds and GetById both call Load while the table is null, so the first
 * caller pays for the parse and later calls read the cached dictionary. An entry that throws while
 * it is built or added is logged and skipped, so the table can hold fewer agents than the JSON
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using UnityEngine;
using Dortario.Utils.Logger;
using System.Linq;

namespace Alralin.Modules.Data.Mock
{
    /// <summary>
    /// For the tutorial, we need the cards to be the same on all devices, and always the same: using mock data is perfect
    /// for this.
    /// </summary>
    public class MockAgents
    {
        /// <summary>
        /// Null until the first GetIds or GetById call. Nothing clears it after Load, so the
        /// resource is read once per run.
        /// </summary>
        private static Dictionary<int, IAgent> agents;

        private static void Load()
        {
            Debug.Log("Load Agents From Mock Data");
            agents = new Dictionary<int, IAgent>();

            TextAsset textData = Resources.Load("Texts/AgentInfo") as TextAsset;
            string data = textData.text;
            var jsonInstance = SimpleJSON.JSONNode.Parse(data);
            var agentList = jsonInstance["agentList"];
            for (var i = 0; i < agentList.Count; i++)
            {
                try
                {
                    var datum = agentList[i];
                    IAgent agent = new MockAgent(datum);
                    // Dictionary.Add throws on a duplicate id, and the catch below logs it, so the
                    // first agent with a given id is the one kept.
                    agents.Add(agent.Id, agent);
                }
                catch (Exception error)
                {
                    Log.Warning(
                        string.Format(
                            "[Card] Mock Data Parsing - Agent '{0}' is not valid : {1} {2}", agentList[i]["id"],
                            error,
                            error.StackTrace));
                }
            }
            Debug.Log("Finished " + agents);
        }

        public static ReadOnlyCollection<int> GetIds()
        {
            if (agents == null)
            {
                Load();
            }
            // ToList copies the keys, and AsReadOnly stops callers from changing that copy.
            return agents.Keys.ToList().AsReadOnly();
        }

        public static IAgent GetById(int agentId)
        {
            if (agents == null)
            {
                Load();
            }

            // An unknown id logs a warning and returns null instead of throwing, so callers must
            // check for null.
            if (!agents.ContainsKey(agentId))
            {
                Debug.LogWarning(String.Format("Agent '{0}' doesn't exist",agentId));
                return null;
            }
            return agents[agentId];
        }
    }
}
