/*
 * Runs three ranking checks in sequence from the constructor: fetching the ranking list through
 * RankingManager, fetching season rewards, and fetching the replay ranking list followed by its
 * first listed replay. Each check starts only after the previous one succeeds, and the first error
 * is logged and stops the chain.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dortario.Utils.Logger;

using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Tests
{
	public class TestRanking
	{
		public TestRanking()
		{
            TestGetApRankings((ranking, errorGetApRankings) =>
			{
				if (errorGetApRankings != null)
				{
					Log.Error(errorGetApRankings);
					return;
				}

				Log.Info("TestGetApRankings OK");

				TestGetSeasonRewards((errorGetSeasonRewards) =>
				{
					if (errorGetSeasonRewards != null)
					{
						Log.Error(errorGetSeasonRewards);
						return;
					}

					Log.Info("TestGetSeasonRewards OK");

                    TestRankingReplay((errorReplay) =>
					{
						if (errorReplay != null)
						{
                            Log.Error(errorReplay);
							return;
						}

						Log.Info("[Ranking] Test Complete !!!");
					});
				});
			});
		}

        private void TestGetApRankings(Action<List<IPlayerRanking>, Exception> callback)
		{
            // Passes the caller's callback straight through, so the constructor receives the
            // ranking list and error unchanged.
            RankingManager.Instance.GetApRanking(0, 25, callback);
		}

        private void TestGetSeasonRewards(Action<Exception> callback)
		{
            RankingManager.Instance.GetSeasonRewards((reward, exception) =>
			{
				if (exception != null)
				{
					callback(exception);
					return;
				}

				// A null reward is not a failure; it is only skipped when logging.
				if(reward != null)
				{
					Log.Debug(reward);
				}

				callback(null);
			});
		}

        private void TestRankingReplay(Action<Exception> callback)
		{
			ReplayManager.Instance.GetRankingList((ranking, error) =>
			{
				if (error != null)
				{
					callback(error);
					return;
				}
				
				Log.Info("GetRankingList", ranking);

				// First throws if the list is empty, so an empty ranking ends here with an
				// exception instead of reaching the callback.
				IReplayMeta first = ranking.First();
				ReplayManager.Instance.GetRankingReplay(first.ReplayId, (replay, error2) =>
				{
                    if(error2 != null)
					{
						callback(error2);
						return;
					}
					
					Log.Info("GetRankingReplay", replay);

					callback(null);
				});
			});
		}
	}
}
