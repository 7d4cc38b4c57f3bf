/*
 * Unity scene script that sets up logging, a popup manager and ten data managers on the Mage data
 * source. It then authenticates, loads static data, and waits for AuthManager to report its data
 * ready before constructing TestStaticData. Afterwards each button handler runs one test by
 * constructing its test object. An error from authentication or from static data loading is logged
 * and stops the chain, so GameReady never starts.
 */
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Tests.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dortario.MageSDK.Utils;

namespace Alralin.Modules.Tests
{
    public class TestModulesScript : MonoBehaviour
    {
        public GameObject DebugPanel;
        public GameObject PopupManagerPrefab;

        PopupManager PopupManager;

        /// <summary>
        /// Handed to each manager in Start, so all ten get the same value.
        /// </summary>
        DataSource source = DataSource.Mage;

        void Start()
        {
            // Replaces any existing log outputs with a single console output at verbose level.
            Dortario.Utils.Logger.Log.ClearServices();
            Dortario.Utils.Logger.Log.AddService(new Dortario.Utils.Logger.Service.ConsoleService(Dortario.Utils.Logger.LogLevel.Verbose));
            PopupManager.Instantiate(PopupManagerPrefab);
            MonoSingleton<PopupManager>.Instance.transform.SetParent(transform, false);
            // Cached before the server-select handler is attached, since that handler opens its
            // popup through this field.
            PopupManager = MonoSingleton<PopupManager>.Instance;

            AuthManager.Instance.Mage.SetupDebugServerSelect += delegate(object sender, System.EventArgs e)
            {
                Dortario.Utils.Logger.Log.Warning("Mage.SetupDebugServerSelect");
                PopupManager.Open("DebugServerSelect", (result) =>
                {
                    // The popup's result is cast to string and used as the server environment; a
                    // result that is not a string throws here.
                    AuthManager.Instance.Mage.SetEnvironment((string)result);
                });
            };

            // Every manager gets its source before AuthManager.Init starts the authentication
            // chain.
            AuthManager.Instance.SetSource(source);
            UserDataManager.Instance.SetSource(source);
            StaticDataManager.Instance.SetSource(source);
            MatchManager.Instance.SetSource(source);
            FriendManager.Instance.SetSource(source);
            RankingManager.Instance.SetSource(source);
            ReplayManager.Instance.SetSource(source);
            RoomManager.Instance.SetSource(source);
            DobManager.Instance.SetSource(source);
            ShopManager.Instance.SetSource(source);

            AuthManager.Instance.Init((error) =>
            {
                if (error != null)
                {
                    Dortario.Utils.Logger.Log.Error("Error during Instantiation", error);
                    return;
                }

                // Load Static Data
                StaticDataManager.Instance.Load((dataError) =>
                {
                    // Static data loads only after authentication succeeds; a failure here is
                    // logged and GameReady is not started.
                    if (dataError != null)
                    {
                        Dortario.Utils.Logger.Log.Error("Network Error", dataError);
                        return;
                    }

                    // Debug panel ready to load
                    StartCoroutine(GameReady());
                });
            });
        }

        /// <summary>
        /// Polls once per frame until AuthManager reports its data ready, then constructs
        /// TestStaticData; there is no timeout.
        /// </summary>
        IEnumerator GameReady()
        {
            while (!AuthManager.Instance.IsDataReady())
            {
                yield return null;
            }

            new TestStaticData();
            Dortario.Utils.Logger.Log.Info("Module Ready !");
        }

        public void ClickBackToMenuBtn()
        {
            // Leaves this scene for the "DebugRoot" scene.
            SceneManager.LoadScene("DebugRoot");
        }

        public void ClickUserBtn()
        {
            // Only this test takes a completion callback; the callback logs completion and ignores
            // the error it receives.
            new TestAuth((Error) =>
            {
                Dortario.Utils.Logger.Log.Info("Test Auth Completed!");
            });
        }

        public void ClickCheatNotifyBtn()
        {
            // Like the handlers below, this builds a new test object on every click and keeps no
            // reference to it.
            new TestCheatNotify();
        }
        public void ClickDeckBtn()
        {
            new TestDeck();
        }
        public void ClickInventoryBtn()
        {
            new TestInventory();
        }
        public void ClickPackBtn()
        {
            new TestPack();
        }
        public void ClickMissionBtn()
        {
            new TestMissions();
        }
        public void ClickTutorialBtn()
        {
            new TestTurorial();
        }
        public void ClickGameCPUBtn()
        {
            new TestGameCpu();
        }

        public void ClickMatchBtn()
        {
            new TestMatchManager();
        }

        public void ClickFriendBtn()
        {
            new TestFriend();
        }

        public void ClickGameMessageBtn()
        {
            // TestGame is the only test whose construction is followed by a separate call,
            // SendMessage.
            var test = new TestGame();
            test.SendMessage();
        }

        public void ClickClientVersionBtn()
        {
            new TestClientVersion();
        }

        public void ClickTestRankings()
        {
            new TestRanking();
        }

        public void ClickTestDob()
        {
            new TestDob();
        }

        public void ClickShop()
        {
            new TestShop();
        }

        public void ClickRoom()
        {
            new TestRoomManager();
        }
    }
}
