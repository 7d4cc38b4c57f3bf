/*
 * Sets up the friend scene when it loads. It points the touch pointer's canvas at this scene's
 * camera and adjusts that camera when the scene is opened over battle. It then waits for the
 * friend list to initialize before setting up the search button, and wires the back button to
 * unload the scene and restore the previous camera and scene value. It also exposes helpers that
 * other friend components call to hide the detail panel or redraw the list.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using Mission;
using System;
using System.Collections;
using System.Collections.Generic;
using TopMenu;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dortario.MageSDK.Utils;
using UnityEngine.Events;

namespace Friend
{
    /// <summary>
    /// フレンド画面の コントローラー
    /// </summary>
    public class FriendController : SingletonMonoBehaviour<FriendController>
    {
        //#########################################
        // インスペクタ
        //#########################################

        /// <summary>
        /// フレンド検索ボタン
        /// </summary>
        [SerializeField] FriendSearchButton searchButton;

        /// <summary>
        /// フレンドの詳細を表示するオブジェクト
        /// </summary>
        [SerializeField] GameObject friendDetail;

        /// <summary>
        /// フレンド画面の戻るボタン
        /// </summary>
        [SerializeField] Button backButton;

        [SerializeField] Camera sceneCamera;

        public Camera FriendCamera { get { return sceneCamera; } }

        private IEnumerator Start()
        {
            // The touch pointer canvas must render with this camera while the scene is open; the
            // back button handler switches it back to Camera.main.
            FindObjectOfType<TouchPointer>().GetComponent<Canvas>().worldCamera = sceneCamera;

            if (CurrentSceneManager.Instance.ActiveScene == "battle")
            {
                // Over the battle scene the camera is moved to x 30, z -110 and the detail canvas
                // plane distance is set to 20; other scenes keep the scene's own camera placement.
                sceneCamera.transform.SetPositionZ(-110f);
                sceneCamera.transform.SetPositionX(30f);
                friendDetail.GetComponentInParent<Canvas>().planeDistance = 20f;
            }

            // The search button is initialized only after the list coroutine has completed.
            yield return StartCoroutine(FriendListController.Instance.Initialize());
            searchButton.Initialize();

            //ダイアログを閉じて MainMenuに戻る
            backButton.OnClickAsObservable().Subscribe(_ =>
            {
                FriendListDefine.isButtonOpen = false;
                //チュートリアル中に開いてた場合
                if (CurrentSceneManager.Instance.ActiveScene == "topmenu")
                {
                    TopMenuTutorialManager.Instance.Mask.blocksRaycasts = true;
                }

                // Unloading removes this scene, then CurrentScene is set back to the scene that
                // was active underneath it.
                SceneManager.UnloadScene("Friend");
                CurrentSceneManager.Instance.CurrentScene.Value = CurrentSceneManager.Instance.ActiveScene;
                FindObjectOfType<TouchPointer>().GetComponent<Canvas>().worldCamera = Camera.main;
            }).AddTo(this);

            // A completed-mission window is shown on entry, except when the scene is opened over
            // battle.
            if (MissionManager.Instance.IsCompletedMission() && CurrentSceneManager.Instance.ActiveScene != "battle")
            {
                var missionDialog = CommonDialogManager.Instance.DialogMission;
                missionDialog.SetAction(null, () =>
                {
                    //報酬付与メソッドを叩いても、データを消してるだけで報酬は付与されないので、ここでは何もしない
                });
                missionDialog.OpenMissionWindow();
            }
        }

        /// <summary>
        /// 詳細画面の表示をオンオフ
        /// </summary>
        /// <param name="isActive"></param>
        public void SetFriendDetailActive(bool isActive)
        {
            friendDetail.GetComponent<FriendDetailController>().SetActive(isActive);
        }

        /// <summary>
        /// フレンドリストの再描画
        /// </summary>
        public void FriendItemsListReset()
        {
            FriendListController.Instance.ListItemsReset();
        }
    }
}
