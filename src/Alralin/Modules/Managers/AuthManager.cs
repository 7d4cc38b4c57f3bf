/*
 * Routes sign-in, registration and setup of the Mage connection to either a mock path or the
 * Mage-backed UserModule, based on a source chosen through SetSource. Init with the Mage source
 * hands its callback to ConnectMage. ConnectMage attaches five setup handlers to MageManager and
 * starts either Init or SetupMage. The first outcome detaches all five handlers and reports to the
 * stored callback, as null or as one of the four Setup*Exception types declared at the end.
 * IsDataReady then checks whether the data modules have loaded. Under Mock, most calls finish with
 * no error, either at once or after a short TimerTask.
 */
using Dortario.MageSDK.Utils;
using System;
using Alralin.Modules.User;
using Alralin.Modules.Deck;
using Alralin.Modules.Inventory;
using Alralin.Modules.Joker;
using Alralin.Modules.Missions;
using Alralin.Modules.Pack;
using Alralin.Modules.StaticData;
using Alralin.Modules.Tutorial;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Data.Enums;
using Dortario.Utils;
using UnityEngine;
using Alralin.Modules.Item;
using Alralin.Modules.Ranking;

namespace Alralin.Modules.Managers {
    public class AuthManager : IAuthManager {
        /// <summary>
        /// Chooses the branch in every switch below. Until SetSource is called, it holds the enum's
        /// default value. Changing it affects only calls made afterwards.
        /// </summary>
        private DataSource dataSource;
        
        //Mage
        private Action<Exception> InitCallback;
        /// <summary>
        /// Set on the first connection, so later ConnectMage calls use SetupMage instead of running
        /// Mage.Init again.
        /// </summary>
        private bool mageInitialized;
        
        // singleton
        private static AuthManager instance = null;

        /// <summary>
        /// The private constructor means Instance is the only way to get the object, and the
        /// MageManager is created once per instance.
        /// </summary>
        private AuthManager() {
            Mage = new MageManager ();
		}

        /// <summary>
        /// Passes handlers straight to MageManager without checking dataSource, so subscribing
        /// works under any source.
        /// </summary>
        public event EventHandler MaintenanceError {
            add { Mage.SetupMaintenanceError += value;}
            remove { Mage.SetupMaintenanceError -= value;}
        }

        /// <summary>
        /// One handler is attached to both the auth-error and network-error setup events, so
        /// subscribers receive either failure through this single event.
        /// </summary>
        public event EventHandler NetworkError {
            add { Mage.SetupAuthError += value; Mage.SetupNetworkError += value; }
            remove { Mage.SetupAuthError -= value; Mage.SetupNetworkError -= value; }
        }

        /// <summary>
        /// Passes subscription through to MageManager's SetupNetworkOK event.
        /// </summary>
        public event EventHandler NetworkOk {
            add { Mage.SetupNetworkOK += value; }
            remove { Mage.SetupNetworkOK -= value; }
        }

        // singleton
        public static AuthManager Instance {
            // Created on first read and returned unchanged on every later read.
            get {
                if (instance == null) {
                    instance = new AuthManager();
                }
                return instance;
            }
        }

        public DataSource DataSource {
            get {
                return dataSource;
            }
        }
        /// <summary>
        /// Must be called before Init and the sign-in methods. A value outside Mock and Mage makes
        /// them report "DataSource unknown".
        /// </summary>
        public void SetSource(DataSource source) {
            dataSource = source;
        }

        /// <summary>
        /// Mock succeeds synchronously with a null error. Mage finishes later through ConnectMage's
        /// handlers. An unknown source is reported through the callback rather than thrown.
        /// </summary>
        public void Init(Action<Exception> callback) {
            switch (dataSource) {
                case DataSource.Mock:
                    {
                        callback(null);
                    }
                    break;
                case DataSource.Mage:
                    {
                        ConnectMage(callback);
                    }
                    break;

                default:
                    callback(new Exception(this + " DataSource unknown"));
                    break;
            }
        }

        /// <summary>
        /// Under Mage, readiness needs all ten modules to be in the Ready state. For example, if
        /// only RankingModule is not Ready, the result is false. An unknown source throws here,
        /// whereas Init reports it through the callback.
        /// </summary>
        public bool IsDataReady()
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    return true;

                case DataSource.Mage:
                    bool dataReady = true;
                    // The &= operator does not short-circuit, so every module's Instance and State
                    // are read even after one is found not ready.
                    dataReady &= DeckModule.Instance.State == ModuleState.Ready;
                    dataReady &= InventoryModule.Instance.State == ModuleState.Ready;
                    dataReady &= JokerModule.Instance.State == ModuleState.Ready;
                    dataReady &= MissionsModule.Instance.State == ModuleState.Ready;
                    dataReady &= PackModule.Instance.State == ModuleState.Ready;
                    dataReady &= StaticDataModule.Instance.State == ModuleState.Ready;
                    dataReady &= TutorialModule.Instance.State == ModuleState.Ready;
                    dataReady &= UserModule.Instance.State == ModuleState.Ready;
                    dataReady &= ItemModule.Instance.State == ModuleState.Ready;
                    dataReady &= RankingModule.Instance.State == ModuleState.Ready;
                    return dataReady;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }
        #region IAuthManager implementation
        /// <summary>
        /// Under Mock, the callback runs only when the timer's Finished event fires, not during
        /// this call. Under Mage, the credentials go unchanged to UserModule.
        /// </summary>
        public void Login(string username, string password, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        Task task = new TimerTask(0.2f); //mimic loading time to get actual data
                        // The argument of the Finished event is ignored, and the callback always
                        // receives null.
                        task.Finished += (manual) => callback(null);
                        task.Start();
                    }
                    break;
                case DataSource.Mage:
                    {
                        UserModule.Instance.Login(username, password, callback);
                    }
                    break;
                default:
                    callback(new Exception(this + " DataSource unknown"));
                    break;
            }
        }
        /// <summary>
        /// Only the Mage source takes the test path, which passes the username but not the
        /// password. Every other source falls back to Login, so Mock gets the delayed success and
        /// an unknown source gets the error callback.
        /// </summary>
        public void TestLogin(string username, string password, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mage:
                    {
                        UserModule.Instance.TestLogin(username, callback);
                    }
                    break;
                default:
                    Login(username, password, callback);
                    break;
            }
        }

        /// <summary>
        /// The check flag is used only by the Mage path. Under Mock, the callback receives null at
        /// once, whatever the arguments.
        /// </summary>
        public void DorbetorLogin(string username, string password, bool check, string os, Action<Exception> callback)
        {
            // A null or empty os is replaced with Unity's SystemInfo.operatingSystem, so
            // UserModule always receives a value.
            os = string.IsNullOrEmpty(os) ? SystemInfo.operatingSystem : os;
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        callback(null);
                    }
                    break;
                case DataSource.Mage:
                    {
                        UserModule.Instance.DorbetorLogin(username, password, check, os, callback);
                    }
                    break;
                default:
                    callback(new Exception(this + " DataSource unknown"));
                    break;
            }

        }

        /// <summary>
        /// The callback receives a string result plus an error. On failure the string is null and
        /// the exception is set.
        /// </summary>
        public void DorbetorTakeover(string username, string password, string newPassword, string os, Action<string, Exception> callback)
        {
            os = string.IsNullOrEmpty(os) ? SystemInfo.operatingSystem : os;
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        // Mock returns a new random GUID string as the result, so each call yields
                        // a different value.
                        callback(Guid.NewGuid().ToString(), null);
                    }
                    break;
                case DataSource.Mage:
                    {
                        UserModule.Instance.DorbetorTakeover(username, password, newPassword, os, callback);
                    }
                    break;
                default:
                    callback(null, new Exception(this + " DataSource unknown"));
                    break;
            }
        }

        /// <summary>
        /// Chains to the three-argument overload with an empty name, which then adds an empty
        /// description.
        /// </summary>
        public void Register(string password, Action<Exception> callback)
        {
            Register(password, string.Empty, callback);
        }

        /// <summary>
        /// Chains to the full overload with an empty description.
        /// </summary>
        public void Register(string password, string name, Action<Exception> callback)
        {
            Register(password, name, string.Empty, callback);
        }

        /// <summary>
        /// The full form that both shorter overloads end in. Mock delays success with a TimerTask,
        /// just as Login does.
        /// </summary>
        public void Register(string password, string name, string description, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        Task task = new TimerTask(0.2f); //mimic loading time to get actual data
                        task.Finished += (manual) => callback(null);
                        task.Start();
                    }
                    break;
                case DataSource.Mage:
                    {
                        UserModule.Instance.Register(password, name, description, callback);
                    }
                    break;
                default:
                    callback(new Exception(this + " DataSource unknown"));
                    break;
            }
        }
        /// <summary>
        /// Under Mage, UserModule.TestRegister receives only the callback, and the password is
        /// unused. Other sources fall back to Register with an empty name and description.
        /// </summary>
        public void TestRegister(string password, Action<Exception> callback)
        {
            switch (dataSource)
            {
                
                case DataSource.Mage:
                    {
                        UserModule.Instance.TestRegister(callback);
                    }
                    break;
                default:
                    Register(password, callback);
                    break;
            }
        }

        /// <summary>
        /// Only the Mage source is handled. Under Mock, the callback receives a "DataSource
        /// unknown" exception.
        /// </summary>
        public void TestDorbetorCleanup(string username, string password, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mage:
                    {
                        UserModule.Instance.TestDorbetorCleanup(username, password, callback);
                    }
                    break;
                default:
                    callback(new Exception(this + " DataSource unknown"));
                    break;
            }
        }

        /// <summary>
        /// Throws for every source, and the callback is never invoked.
        /// </summary>
        public void Logout(Action<Exception> callback)
        {
            throw new NotSupportedException(this + " Logout not supported");
        }
        #endregion

        #region Mage
        /// <summary>
        /// Assigned once in the constructor. The public events and ConnectMage all act on this same
        /// MageManager.
        /// </summary>
        public MageManager Mage { get; private set; }

        #region MageInit
        /// <summary>
        /// Stores the callback in a field because the result arrives later through one of the setup
        /// handlers.
        /// </summary>
        private void ConnectMage(Action<Exception> callback) {
            InitCallback = callback;

            // Handlers are attached before Init or SetupMage starts, so an outcome raised during
            // that call still reaches InitCallback.
            RegisterMageInitEvents();

            if (!mageInitialized) {
                mageInitialized = true;
                Mage.Init();
            } else {
                Mage.SetupMage();
            }
        }

        /// <summary>
        /// Attaches the five outcome handlers. Each one reports a single result.
        /// </summary>
        private void RegisterMageInitEvents()
        {
            Mage.SetupError += MageSetupError;
            Mage.SetupAuthError += MageSetupAuthError;
            Mage.SetupMaintenanceError += MageSetupMaintenanceError;
            Mage.SetupNetworkError += MageSetupNetworkError;
            Mage.SetupCompleted += MageSetupCompleted;
        }

        /// <summary>
        /// Removes all five handlers, so a later ConnectMage starts with exactly one set attached.
        /// </summary>
        private void DeregisterMageInitEvents()
        {
            Mage.SetupError -= MageSetupError;
            Mage.SetupAuthError -= MageSetupAuthError;
            Mage.SetupMaintenanceError -= MageSetupMaintenanceError;
            Mage.SetupNetworkError -= MageSetupNetworkError;
            Mage.SetupCompleted -= MageSetupCompleted;
        }

        /// <summary>
        /// Every handler detaches first and then reports, so only the first outcome reaches
        /// InitCallback. Here a general setup failure becomes SetupErrorException.
        /// </summary>
        private void MageSetupError(object sender, EventArgs e)
        {
            DeregisterMageInitEvents();
            InitCallback(new SetupErrorException("DebugInitFailed"));
        }

        /// <summary>
        /// An auth failure becomes SetupAuthException. Subscribers of the public NetworkError event
        /// are notified by the same MageManager event.
        /// </summary>
        private void MageSetupAuthError(object sender, EventArgs e)
        {
            DeregisterMageInitEvents();
            InitCallback(new SetupAuthException("Mage.SetupAuthError"));
        }

        /// <summary>
        /// A maintenance failure becomes SetupMaintenanceException, alongside any MaintenanceError
        /// subscribers.
        /// </summary>
        private void MageSetupMaintenanceError(object sender, EventArgs e)
        {
            DeregisterMageInitEvents();
            InitCallback(new SetupMaintenanceException("Mage.SetupMaintenanceError"));
        }

        /// <summary>
        /// A network failure becomes SetupNetworkException.
        /// </summary>
        private void MageSetupNetworkError(object sender, EventArgs e)
        {
            DeregisterMageInitEvents();
            InitCallback(new SetupNetworkException("Mage.SetupNetworkError"));
        }

        /// <summary>
        /// A null argument tells the Init caller that setup succeeded.
        /// </summary>
        private void MageSetupCompleted(object sender, EventArgs e)
        {
            DeregisterMageInitEvents();
            InitCallback(null);
        }
        #endregion
        #endregion

        /// <summary>
        /// This text begins every "DataSource unknown" and "Logout not supported" message raised by
        /// this class.
        /// </summary>
        public override string ToString() {
            return "[ActionManager]";
        }
    }

    /// <summary>
    /// Each of these four exception types matches one setup handler above, so Init callers can tell
    /// the failure kind by type. Each type has only the two basic constructors.
    /// </summary>
    [Serializable]
    public class SetupErrorException : Exception
    {
        public SetupErrorException(){}
        public SetupErrorException(string message) : base(message){}
    }

    [Serializable]
    public class SetupMaintenanceException : Exception
    {
        public SetupMaintenanceException() {}
        public SetupMaintenanceException(string message) : base(message){}
    }

    [Serializable]
    public class SetupAuthException : Exception
    {
        public SetupAuthException() {}
        public SetupAuthException(string message) : base(message){}
    }

    [Serializable]
    public class SetupNetworkException : Exception
    {
        public SetupNetworkException() { }
        public SetupNetworkException(string message) : base(message) { }
    }


}
