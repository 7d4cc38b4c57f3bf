/*
 * Loads the logged-in user's tutorial record and sends tutorial commands to the server. Setup
 * subscribes to the "session.set" event. Each time that event fires, the module moves to Session,
 * asks the archivist for the "tutorial" entry filtered by the current user id, and on success
 * stores the raw JSON and marks itself Ready. The Tutorial property builds its wrapper lazily from
 * that JSON and caches it until the next fetch clears the cache. CompleteStep and Skip send the
 * "completedStep" and "skip" commands through the base module's Command call and pass the outcome
 * to their callbacks.
 */
using System;
using System.Collections.Generic;

using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Tutorial {
	public class TutorialModule : Module<TutorialModule> {
		// -- Variables --
		private ModuleState state;
		/// <summary>
		/// Raw JSON from the last successful fetch. It stays null until a fetch succeeds, and
		/// Tutorial returns null while it is.
		/// </summary>
		private Newtonsoft.Json.Linq.JObject tutorialInit;
		private ITutorial tutorial;

		// -- Constructors --
		public TutorialModule() {}

		// -- Getters / Setters --
		protected override string CommandPrefix {
			get { return "tutorial"; }
		}

		protected override List<string> Commands {
			get {
				return new List<string> {
					"skip",
					"completedStep"
				};
			}
		}

		public ModuleState State {
			get { return this.state; }
		}

		public ITutorial Tutorial {
			get {
				if (this.tutorialInit == null) {
					return null;
				}

				// Caches the wrapper so repeated reads share one instance; a new fetch sets it
				// back to null so the next read rebuilds it from fresh data.
				if (this.tutorial == null) {
					this.tutorial = new global::Alralin.Modules.Tutorial.Data.Tutorial(this.tutorialInit);
				}

				return this.tutorial;
			}
		}

		// -- Public Methods --
		public void Setup(Action<Exception> callback) {
			this.state = ModuleState.Waiting;

			// Set the initialization data for the logged in user
			Mage.EventManager.On("session.set", (sender, session) => {
				this.state = ModuleState.Session;

				// Clean up if we are re-logging in.
				if (this.tutorial != null) {
					this.tutorial = null;
				}

				// Fetch tutorial data
				JObject tutorialFilter = new JObject(new JProperty("userId", new JValue(GameSettings.UserId)));
				Mage.Archivist.Get(
					"tutorial",
					tutorialFilter,
					null,
					(error, results) => {
					    if (error != null) {
					        // On error the state stays at Session and tutorialInit keeps any
					        // earlier value, so Tutorial may rebuild from the previous fetch's
					        // data.
					        Log.Error(this + " Could not setup user data:", error);
					        return;
					    }

						// Parse tutorial data
					    this.tutorialInit = results as JObject;
					    this.tutorial = null;

					    this.state = ModuleState.Ready;
					}
				);
			});

			// The callback runs at once with no error, before any session event or fetch has
			// happened, so callers must watch State to know when the data is Ready.
			callback(null);
		}

		public void CompleteStep(int stepId, Action<ITutorialComplete, Exception> callback) {
			JObject query = new JObject(new JProperty("step", new JValue(stepId)));

			// Send request to server
			Log.Info(
				String.Format(this + " Command: CompleteStep({0})", query)
			);

			this.Command("completedStep", query, (error, result) => {
				Log.Debug(
					String.Format(this + " Command: CompletedStep() -> '{0}':'{1}'", result, error)
				);

				if (error != null) {
					callback(null, error);
				} else if (result != null) {
					// The default outcome is a completion without a reward. It is replaced only
					// when the response has a "reward" entry that converts to a non-null
					// MageReward.
					Alralin.Modules.Tutorial.Data.TutorialComplete complete = new Data.TutorialComplete(false, null);
					if (result["reward"] != null) {
						Alralin.Modules.Data.interfaces.IReward reward = result["reward"].ToObject<Alralin.Modules.Reward.Data.MageReward>();
						if (reward != null) {
							complete = new Data.TutorialComplete(true, reward);
						}
					}

					callback(complete, error);
				} else {
					// A reply with neither an error nor a result is reported as an "InvalidQuery"
					// exception.
					callback(null, new Exception("InvalidQuery"));
				}
			});
		}

		public void Skip(Action<Exception> callback) {
			// Send request to server
			Log.Info(this + " Command: Skip()");

			// Skip sends an empty query and ignores any result; only the error reaches the
			// callback.
			this.Command("skip", new JObject(), (error, result) => {
				callback(error);
			});
		}

		// -- Overrides --
		public override string ToString() {
			return "[TutorialModule]";
		}

	}
}
