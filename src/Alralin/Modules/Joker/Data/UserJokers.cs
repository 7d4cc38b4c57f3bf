/*
 * Flattens the user's joker tome into a list holding one UserJoker per joker and ability pair.
 * After each tome change it rebuilds the list and raises OnChanged. LoadJoker searches that list
 * by both ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Joker.Data
{
    public class UserJokers : IUserJokers
    {
        List<IUserJoker> jokers = new List<IUserJoker>();

        public event EventHandler OnChanged;

        public ReadOnlyCollection<IUserJoker> Jokers
        {
            get
            {
                // A read-only view over the live list, so it reflects later rebuilds rather than
                // giving a snapshot.
                return jokers.AsReadOnly();
            }
        }

        public UserJokers(TomeObject data)
        {
            data.OnChanged += token =>
            {
                // The list is re-parsed before listeners are notified, so they read the new
                // contents.
                ParseTome(data);

                if (OnChanged != null)
                {
                    OnChanged.Invoke(this, EventArgs.Empty);
                }
            };

            ParseTome(data);
        }

        void ParseTome(TomeObject data)
        {
            // Cleared first so that each parse replaces the list rather than appending to it.
            jokers.Clear();
            Log.Debug("Joker Parse Tome", data);

            // Deserializes the whole tome into joker ids mapped to their abilities. For example,
            // an entry "3" holding abilities "1" and "2" yields two UserJokers, (3, 1) and (3, 2).
            Dictionary<int, JokerAbilitiesData> jdatas = data.ToObject<Dictionary<int, JokerAbilitiesData>>();

            foreach (var jdata in jdatas)
            {
                var jokerId = jdata.Key;

                foreach (var jability in jdata.Value.abilities)
                {
                    var jabilityId = jability.Key;

                    jokers.Add(new UserJoker(jokerId, jabilityId, jability.Value.exp, jability.Value.level, jability.Value.battle.win, jability.Value.battle.lose));
                }
            }
        }

        public IUserJoker LoadJoker(int jokerId, int abilityId)
        {
            try
            {
                // First throws when nothing matches; the catch turns that, or any other exception,
                // into null.
                return jokers.First(x => x.Id == jokerId && x.CustomId == abilityId);
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            return string.Format("[Jokers {0}]", jokers.Count);
        }
    }
}
