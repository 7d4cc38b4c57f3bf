/*
 * Checks matchmaking by joining a ranked queue, cancelling it and then joining a casual queue,
 * each step started only from the previous step's callback. The constructor starts the chain, and
 * the first exception from any step ends it and is logged; otherwise a completion message is
 * logged.
 */
using System;
using Dortario.Utils.Logger;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Tests
{
	public class TestMatchManager
	{
		public TestMatchManager()
		{
			TestMatchMaking((errorCreate) =>
			{
				if (errorCreate != null)
				{
					Log.Error(errorCreate);
					return;
				}
				Log.Debug("[Deck] Test Complete !!!");
			});
		}

		private void TestMatchMaking(Action<Exception> callback)
		{
			MatchManager.Instance.Join(BattleType.Ranked, 0, false, joinException =>
			{
				if (joinException != null)
				{
					callback(joinException);
					return;
				}

				MatchManager.Instance.Cancel(cancelException =>
				{
					if (cancelException != null)
					{
						callback(cancelException);
						return;
					}

					MatchManager.Instance.Join(BattleType.Casual, 0, false, joinCasualException =>
					{
						if (joinCasualException != null)
						{
							callback(joinCasualException);
							return;
						}

						// Reached only after all three calls report no exception.
						callback(null);
					});
				});
			});
		}
	}
}
