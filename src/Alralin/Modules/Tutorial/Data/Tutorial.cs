/*
 * Holds the player's tutorial progress. It starts from a JSON object and updates its state only
 * after TutorialModule confirms a step completion or a skip. Listeners subscribed to OnChanged are
 * told after each confirmed change, before the caller's own callback runs.
 */
using System;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.Utils;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.Tutorial.Data
{
    public class Tutorial : ITutorial
    {
        public event EventHandler OnChanged;

        public bool ReceivedReward { get; private set; }

        public bool HasSkipped { get; private set; }

        public int LastCompletedStep { get; private set; }

        public Tutorial(JObject data)
        {
            // A missing or empty "lastCompletedStep" counts as step 0. The "receivedReward" and
            // "skipped" keys are read directly, so a missing key fails here.
            LastCompletedStep = !data["lastCompletedStep"].IsNullOrEmpty() ? data["lastCompletedStep"].ToObject<int>() : 0;
            ReceivedReward = data["receivedReward"].ToObject<bool>();
            HasSkipped = data["skipped"].ToObject<bool>();
        }
        
        /// <summary>
        /// On success, it records the step and reward flag before raising OnChanged, so handlers
        /// read the updated values. On failure, local state is left as it was, and the caller still
        /// gets the callback with the exception.
        /// </summary>
        public void CompleteStep(int stepId, Action<ITutorialComplete, Exception> callback)
        {
            Singleton<TutorialModule>.Instance.CompleteStep(stepId, (tutorialComplete, exception) =>
            {
                if (exception == null)
                {
                    LastCompletedStep = stepId;
                    ReceivedReward = tutorialComplete.HasReward;
                    if(OnChanged != null) OnChanged(this, EventArgs.Empty);
                }

                callback(tutorialComplete, exception);
            });
        }

        /// <summary>
        /// HasSkipped becomes true only after TutorialModule reports success. It is never reset
        /// here.
        /// </summary>
        public void Skip(Action<Exception> callback)
        {
            Singleton<TutorialModule>.Instance.Skip(exception =>
            {
                if (exception == null)
                {
                    HasSkipped = true;
                    if(OnChanged != null) OnChanged(this, EventArgs.Empty);
                }

                callback(exception);
            });
        }
    }
}
