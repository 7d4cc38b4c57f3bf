/*
 * Shows one popup at a time from a fixed set of child objects and reports the user's choice back
 * through a callback. Awake hides everything and maps each popup's string id to its object. Open
 * activates the manager and the chosen popup and stores the callback. Most public case methods
 * then close the popup, which hands a result to that callback, and either reload the title scene
 * or resend commands. DebugResetServer only rewrites stored preferences and leaves the popup open.
 */
using System;
using System.Collections.Generic;

using Dortario.Utils.Logger;
using Dortario.Utils;
using Dortario.MageSDK.Utils;
using Dortario.MageSDK.MageClient;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alralin.Modules.Tests.Common
{
    public class PopupManager : MonoSingleton<PopupManager>
    {
        /// <summary>
        /// currentPopupId and currentPopupCb are set together in Open and cleared together in
        /// Close; a non-null id means a popup is showing.
        /// </summary>
        private Action<object> currentPopupCb;
        private string currentPopupId;
        private Dictionary<string, GameObject> popupList;

        private Mage Mage
        {
            get
            {
                return Singleton<Mage>.Instance;          
            }
        }

        public GameObject DebugServerSelect;
        public GameObject DebugInitFailed;
        public GameObject AuthError;
        public GameObject MaintenanceError;
        public GameObject NetworkError;

        public static void Instantiate(GameObject popupManagerPrefab)
        {
            // The copy is created with no parent and is then moved to the last sibling position
            // among the scene's root objects.
            GameObject parent = GameObject.Instantiate<GameObject>(popupManagerPrefab);
            parent.transform.SetAsLastSibling();
        }

        protected override void Awake()
        {
            base.Awake();

            this.DebugServerSelect.SetActive(false);
            this.DebugInitFailed.SetActive(false);
            this.AuthError.SetActive(false);
            this.MaintenanceError.SetActive(false);
            this.NetworkError.SetActive(false);

            base.gameObject.SetActive(false);

            // The keys are the ids callers pass to Open and must match them exactly.
            this.popupList = new Dictionary<string, GameObject>
            {
                {
                    "DebugServerSelect",
                    DebugServerSelect
                },
                {
                    "DebugInitFailed",
                    DebugInitFailed
                },
                {
                    "AuthError",
                    AuthError
                },
                {
                    "MaintenanceError",
                    MaintenanceError
                },
                {
                    "NetworkError",
                    NetworkError
                }
            };
        }

        public void Open(string popupId, Action<object> cb = null)
        {
            // Requests for unknown ids, and any request made while a popup is already open, are
            // dropped without being queued.
            if (!popupList.ContainsKey(popupId) || this.currentPopupId != null)
                return;

            this.currentPopupId = popupId;
            // A null callback is replaced by an empty delegate so Close can invoke it without a
            // null check.
            this.currentPopupCb = cb == null ? delegate (object result) {} : cb;
            base.gameObject.SetActive(true);
            this.popupList [popupId].SetActive(true);
        }

        private void Close(object result)
        {
            // The callback is copied and the state is cleared before the callback is invoked, so
            // the callback may call Open again. Close must only run while a popup is open, because
            // a null id cannot index popupList.
            Action<object> tempCb = this.currentPopupCb;

            base.gameObject.SetActive(false);
            this.popupList [this.currentPopupId].SetActive(false);
            this.currentPopupId = null;
            this.currentPopupCb = null;
            tempCb.Invoke(result);
        }

        //Cases
        public void DebugSelectServer(string env)
        {
            // The chosen env string is the result handed to the Open callback.
            Close(env);
        }

        public void DebugResetServer(string env)
        {
            // Keys are built per environment, e.g. env "dev" writes "userId_dev" and
            // "userPass_dev".
            PlayerPrefs.SetString("userId_" + env, null);
            PlayerPrefs. SetString("userPass_" + env, null);
        }

        public void DebugInitFailedRetry()
        {
            // Close runs before LoadScene, so the callback and the state reset happen in the
            // current scene.
            Close(null);
            SceneManager.LoadScene("TitleView");
        }

        public void DebugInitFailedResetUserId()
        {
            Close(null);
            // The stored user id is cleared before the reload.
            GameSettings.UserId = null;
            SceneManager.LoadScene("TitleView");
        }

        public void AuthErrorReload()
        {
            Close(null);
            SceneManager.LoadScene("TitleView");
        }

        public void MaintenanceErrorReload()
        {
            Close(null);
            SceneManager.LoadScene("TitleView");
        }

        public void NetworkErrorRetry()
        {
            Close(null);
            // The popup is dismissed first, and only then does the command center resend.
            Mage.CommandCenter.Resend();
        }
    }
}
