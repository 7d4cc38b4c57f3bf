/*
 * Fetches replays and replay rankings through one lazily created shared instance, switching on the
 * source set by SetSource. Mage requests go to ReplayModule, Mock requests are answered from
 * MockReplays, and any other source throws synchronously.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Mock;
using Alralin.Modules.Interfaces;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Replay;
using System.Collections.Generic;

namespace Alralin.Modules.Managers
{
	public class ReplayManager : IReplayManager
	{
		
		ReplayManager() { }
		
		private static ReplayManager instance = null;
		
		public static ReplayManager Instance
		{
			get
			{
				if(instance == null) {
					instance = new ReplayManager();
				}
				return instance; 
			}
		}

		/// <summary>
		/// Read on each call, so changing the source affects the next request.
		/// </summary>
		private DataSource dataSource;

		public void SetSource(DataSource source) {
			this.dataSource = source;
		}

		/// <summary>
		/// Goes through GetReplay with GameSettings.UserId, so it follows the same source dispatch
		/// and throws on the same unknown source.
		/// </summary>
		public void GetLastUserReplay(Action<IReplay, Exception> callback) {
			this.GetReplay(GameSettings.UserId, callback);
		}

		public void GetReplay(string userId, Action<IReplay, Exception> callback) {
			switch (dataSource) {
				case DataSource.Mage: { ReplayModule.Instance.GetPlayer(userId, callback); } break;
				// The callback runs synchronously with a null error and the same mock replay,
				// whatever the userId.
				case DataSource.Mock: { callback(MockReplays.GetMockReplay(), null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetRankingList(Action<List<IReplayMeta>, Exception> cb) {
			switch (dataSource) {
				case DataSource.Mage: { ReplayModule.Instance.GetRankingList(cb); } break;
				case DataSource.Mock: { MockReplays.GetReplayRanking(cb); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}

		public void GetRankingReplay(string replayId, Action<IReplay, Exception> cb) {
			switch (dataSource) {
				case DataSource.Mage: { ReplayModule.Instance.GetRankingReplay(replayId, cb); } break;
				// replayId is ignored; the mock replay comes back at once.
				case DataSource.Mock: { cb(MockReplays.GetMockReplay(), null); } break;
				default: { throw new Exception(this + " DataSource unknown"); }
			}
		}
	}
}
