/*
 * Runs two tutorial checks in a row through callbacks: step completion on the current user, then
 * skipping on a newly registered user. Each check reports through Action<Exception>, with null
 * meaning pass, and the first error is logged and ends the chain. TestSkip reads
 * UserDataManager.Instance.Tutorial again after AuthManager.Register, so it checks the new
 * account's tutorial.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
	public class TestTurorial
	{
		public TestTurorial()
		{
			TestChangeStep(errorCreate =>
			{
				if(errorCreate != null)
				{
					Log.Error(errorCreate);
					return;
				}
				TestSkip(errorSkip =>
				{
					if(errorSkip != null)
					{
						Log.Error(errorSkip);
						return;
					}
					Log.Info("[Tutorial] Test Complete !!!");
				});
			});
		}

		/// <summary>
		/// Completes step 2 and checks LastCompletedStep, then completes step 5 and expects a
		/// reward. It then completes step 5 again, which must not grant a reward a second time.
		/// </summary>
		private void TestChangeStep(Action<Exception> callback)
		{
			Log.Info("trying test change step with new user: " + GameSettings.UserId);

			ITutorial tutorial = UserDataManager.Instance.Tutorial;
			if(tutorial == null)
			{
				callback(new Exception("Tutorial not initialized"));
				return;
			}

			int stepCompleted = 2;
			tutorial.CompleteStep(stepCompleted,(complete, exception) =>
			{
				if(exception != null)
				{
					callback(exception);
					return;
				}
				Log.Debug("Tutorial completed step set to: " + stepCompleted);
				if(tutorial.LastCompletedStep != stepCompleted)
				{
					callback(new Exception("completed set not set correctly"));
					return;
				}
				tutorial.CompleteStep(5, (tutorialComplete, completeStepException) =>
				{
					if(completeStepException != null)
					{
						callback(completeStepException);
						return;
					}
					Log.Debug("Tutorial completed step set to last step");
					// Passes when either a result object came back or the tutorial reports
					// ReceivedReward.
					if(tutorialComplete == null && !tutorial.ReceivedReward)
					{
						callback(new Exception("tutorial reward not given"));
						return;
					}

					tutorial.CompleteStep(5, (tutorialCompletedAgain, completeStepExceptionTwo) =>
					{
						// A repeated completion fails the test only when it succeeds and reports
						// HasReward; an error here counts as a pass.
						if(completeStepExceptionTwo == null && tutorialCompletedAgain.HasReward)
						{
							callback(new Exception("Received the reward twice"));
							return;
						}
						callback(null);
					});
				});

			});
		}

		private void TestSkip(Action<Exception> callback)
		{
			// TestSkip requires HasSkipped to be false after registering and true once Skip
			// completes.
			AuthManager.Instance.Register(GameSettings.UserPass, error =>
			{
				if(error != null)
				{
					Log.Error("register", error);
					callback(error);
					return;
				}

				Log.Info("trying test skip with new user: " + GameSettings.UserId);

				ITutorial tutorial = UserDataManager.Instance.Tutorial;
				if(tutorial == null)
				{
					callback(new Exception("Tutorial not initialized"));
					return;
				}

				if(tutorial.HasSkipped)
				{
					callback(new Exception("Tutorial skipped already!"));
					return;
				}

				tutorial.Skip((exception) =>
				{
					if(exception != null)
					{
						callback(exception);
						return;
					}
					if(!tutorial.HasSkipped)
					{
						callback(new Exception("Tutorial was not skipped!"));
						return;
					}
					callback(null);
				});
			});
		}
	}
}
