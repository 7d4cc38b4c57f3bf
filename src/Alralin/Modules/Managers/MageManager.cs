using System;
using System.Collections.Generic;
using Alralin.Modules.Deck;
using Alralin.Modules.Friend;
using Alralin.Modules.Inventory;
using Alralin.Modules.Item;
using Alralin.Modules.Joker;
using Alralin.Modules.MatchMaking;
using Alralin.Modules.Missions;
using Alralin.Modules.Pack;
using Alralin.Modules.Ranking;
using Alralin.Modules.Room;
using Alralin.Modules.StaticData;
using Alralin.Modules.Tutorial;
using Alralin.Modules.User;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Managers
{
	/// <summary>
	/// Sets up the Mage client for the chosen server environment and runs each module's Setup
	/// once; the outcome is reported by the Setup* events on a later frame. A server in maintenance
	/// (at setup or at any command) is reported by SetupMaintenanceError, a command refused for want
	/// of a session by SetupAuthError.
	/// </summary>
	public class MageManager
	{
		public event EventHandler SetupError;
		public event EventHandler SetupAuthError;
		public event EventHandler SetupMaintenanceError;
		public event EventHandler SetupNetworkError;
		public event EventHandler SetupCompleted;
		public event EventHandler SetupNetworkOK;
		public event EventHandler SetupDebugServerSelect;

		bool modulesReady;

		public MageManager()
		{
			Mage.Instance.Maintenance += () => Raise(SetupMaintenanceError);
			Mage.Instance.SessionRefused += () => Raise(SetupAuthError);
		}

		public void Init()
		{
			SetupMage();
		}

		/// <summary>
		/// The environment picked on the debug server select. Every environment name is served by
		/// the in-process server stand-in. The debug scene signs in here: with the test account kept
		/// for that environment, or a new one (testRegister) when there is none.
		/// </summary>
		public void SetEnvironment(string environment)
		{
			GameSettings.Environment = environment;
			Setup(true);
		}

		/// <summary>
		/// Without an environment name, a listener of SetupDebugServerSelect picks one and calls
		/// SetEnvironment; otherwise setup goes on at once.
		/// </summary>
		public void SetupMage()
		{
			if (string.IsNullOrEmpty(GameSettings.Environment) && SetupDebugServerSelect != null)
			{
				SetupDebugServerSelect(this, EventArgs.Empty);
				return;
			}
			Setup(false);
		}

		void Setup(bool debugLogin)
		{
			Log.Info("[MageManager] Setup for environment: " + GameSettings.Environment);
			Exception error = null;
			if (!modulesReady)
			{
				foreach (Action<Action<Exception>> setup in ModuleSetups())
				{
					setup(e => { if (e != null && error == null) error = e; });
				}
				modulesReady = error == null;
			}

			Mage.Instance.Setup(() =>
			{
				if (error != null)
				{
					Log.Error("[MageManager] Module setup failed", error);
					Raise(SetupError);
					return;
				}
				Raise(SetupNetworkOK);
				if (!debugLogin)
				{
					Raise(SetupCompleted);
					return;
				}
				DebugLogin(loginError =>
				{
					if (loginError != null)
					{
						Log.Error("[MageManager] Debug login failed", loginError);
						Raise(SetupError);
						return;
					}
					Raise(SetupCompleted);
				});
			});
		}

		static void DebugLogin(Action<Exception> callback)
		{
			if (!string.IsNullOrEmpty(GameSettings.UserId))
			{
				UserModule.Instance.TestLogin(GameSettings.UserId, callback);
				return;
			}
			UserModule.Instance.TestRegister(error =>
			{
				if (error != null)
				{
					callback(error);
					return;
				}
				UserModule.Instance.TestLogin(GameSettings.UserId, callback);
			});
		}

		static IEnumerable<Action<Action<Exception>>> ModuleSetups()
		{
			yield return UserModule.Instance.Setup;
			yield return StaticDataModule.Instance.Setup;
			yield return DeckModule.Instance.Setup;
			yield return InventoryModule.Instance.Setup;
			yield return JokerModule.Instance.Setup;
			yield return ItemModule.Instance.Setup;
			yield return PackModule.Instance.Setup;
			yield return MissionsModule.Instance.Setup;
			yield return TutorialModule.Instance.Setup;
			yield return RankingModule.Instance.Setup;
			yield return MatchMakingModule.Instance.Setup;
			yield return FriendModule.Instance.Setup;
			yield return RoomModule.Instance.Setup;
		}

		void Raise(EventHandler handler)
		{
			if (handler != null) handler(this, EventArgs.Empty);
		}

		public override string ToString()
		{
			return "[MageManager]";
		}
	}
}
