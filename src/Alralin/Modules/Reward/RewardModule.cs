/*
 * Sends the single rewards command claimApRanking through the inherited Command call and turns its
 * JSON reply into a season reward object for the caller.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Reward.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Reward
{
    public class RewardModule : Module<RewardModule>
    {
        #region Protected members

        protected override string CommandPrefix
        {
            get
            {
                return "rewards";
            }
        }

        protected override List<string> Commands
        {
            get
            {
                return new List<string>
                {
                    "claimApRanking"
                };
            }
        }

        #endregion

        #region Public methods

        public void ClaimApRanking(Action<ISeasonReward, Exception> callback)
        {
            Log.Info(this + " Command: ClaimApRanking()");
            // No arguments are needed, so an empty JObject is sent; on error the callback gets
            // null and the error, and the reply is not parsed.
            Command("claimApRanking", new JObject(), delegate(Exception error, JToken result) {
                Log.Debug(this + " Command: ClaimApRanking() -> '" + result + "':'" + error + "'");

                if (error != null)
                {
                    callback(null, error);
                    return;
                }

                // The reply is deserialized as the concrete SeasonReward and handed back through
                // the ISeasonReward interface; an exception thrown while converting is not caught
                // here.
                ISeasonReward serializedResult = result.ToObject<SeasonReward>();
                callback(serializedResult, null);
            });
        }

        #endregion
    }
}
