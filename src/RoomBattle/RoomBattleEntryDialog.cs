/*
 * Runs the lobby dialog where a player either hosts a new room or joins one by typing its ID, then
 * fades into the room battle scene. Start resets the static room state in RoomBattleHelper and
 * wires the three buttons. Creating and joining both show a connecting overlay, call the helper
 * asynchronously, close the overlay in the callback and record whether this player is host or
 * guest in GameDataManager. They then either report the error or load the scene. A join rejected
 * with the "invalidRoomId" message spawns a re-input dialog that can restart the join flow.
 */
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using General;

namespace RoomBattle
{
    public class RoomBattleEntryDialog : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup m_CanvasGroup;
        [SerializeField]
        private Button m_BtnCreateRoom;
        [SerializeField]
        private Button m_BtnEnterRoom;
        [SerializeField]
        private Button m_BtnCancel;
        /// <summary>
        /// Prefab created as a child of this dialog when the server rejects a room ID; it must
        /// carry a DialogReInputRoomID component.
        /// </summary>
        [SerializeField]
        private GameObject m_PrefabDialogReInput;

        /// <summary>
        /// Holds the re-input dialog currently shown so its own callback can destroy it; each
        /// rejected ID replaces it with a new instance.
        /// </summary>
        private DialogReInputRoomID DialogReInputRoomID { get; set; }

        void Start()
        {
            // Clears MyPlayerInfo, OpponentPlayerInfo and the disconnect flag before any create or
            // join, so player data from an earlier room can't reach GetPlayerInfo.
            RoomBattleHelper.Initialize();

            // AddTo ties each subscription to this GameObject, so destroying the dialog through
            // Cancel also disposes the button handlers.
            m_BtnCreateRoom.OnClickAsObservable().Subscribe(_ => {
                CreateRoom();
            }).AddTo(this);

            m_BtnEnterRoom.OnClickAsObservable().Subscribe(_ => {
                EnterRoom();
            }).AddTo(this);

            m_BtnCancel.OnClickAsObservable().Subscribe(_ => {
                UnityEngine.Object.Destroy(gameObject);
            }).AddTo(this);
        }

        void CreateRoom()
        {
            UnityEngine.Debug.Log("Create Room");

            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            // The overlay is closed and the side recorded as Host on every outcome, before the
            // exception is checked; the returned room ID is not used here.
            RoomBattleHelper.Create(((Exception, roomId) =>
            {
                SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

                // 自分がHostでRoomをつくるので
                SingletonMonoBehaviour<GameDataManager>.Instance.RoomBattlePlayerSide = RoomPlayerSide.Host;

                if (Exception != null)
                {
                    // No callback is passed, so the helper only logs and forwards the message to
                    // ErrorLogging; this dialog stays open for another try.
                    RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty , "エラー" );
                    return;
                }

                GoToRoomBattle();
            }));
        }

        void EnterRoom()
        {
            UnityEngine.Debug.Log("Enter Room");

            var dialogInput = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogInputSelect;
            // Only the decide callback acts, and only when IsYes is set; the cancel callback is
            // empty, so cancelling just closes the input.
            dialogInput.Initialize(null, () =>
            {
                UnityEngine.Debug.Log("dialogInput.IsYes : " + dialogInput.IsYes);
                if (dialogInput.IsYes)
                {
                    SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

                    RoomBattleHelper.Join(dialogInput.GetInputField().text, ((Exception) =>
                    {
                        SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

                        AfterConnectJoin(Exception, dialogInput);
                    }));
                }
            }, () =>
            {
            }, true);

            dialogInput.SetInfo("ルームIDの入力", "参加したいルームIDを入力してください。");
            // Input is limited to six characters of integer content, and the text is passed to
            // Join as a string.
            dialogInput.SetInputField(string.Empty, 6, InputField.ContentType.IntegerNumber, true);
            dialogInput.Open(CommonDialogInputSelect.ButtonType.DECIDE_CANCEL);
        }

        /// <summary>
        /// Unlike the create path, the Guest side is written only on success, after the helper has
        /// already filled both player infos.
        /// </summary>
        void AfterConnectJoin(Exception Exception, CommonDialogInputSelect dialogInput)
        {
            if (Exception == null)
            {
                UnityEngine.Debug.Log("Success");

                SingletonMonoBehaviour<GameDataManager>.Instance.RoomBattlePlayerSide = RoomPlayerSide.Guest;

                GoToRoomBattle();
            }
            else
            {
                UnityEngine.Debug.Log("Input Error : " + dialogInput.ErrorType.ToString());
                UnityEngine.Debug.Log("Exception : " + Exception.Message);

                // Only this exact message opens the re-input dialog; any other failure goes to the
                // generic network error handler.
                if (Exception.Message.Equals("invalidRoomId"))
                {
                    GameObject go = UnityEx.CreateAddChild(this.gameObject, m_PrefabDialogReInput, false);
                    this.DialogReInputRoomID = go.GetComponent<DialogReInputRoomID>();
                    this.DialogReInputRoomID.Initialize(
                        // 存在しないのでダイアログを改めて出す
                        "入力されたルームIDのルームを\n見つけることができませんでした。\nルームIDが間違っていたか、\n入室できないルームの場合があります。",
                        (isReInput) =>
                        {
                            UnityEngine.Debug.Log("DialogReInputRoomID isReInput : " + isReInput);
                            // The re-input dialog is destroyed on both answers; a yes then calls
                            // EnterRoom, which reopens the shared input dialog from scratch.
                            UnityEngine.Object.Destroy(this.DialogReInputRoomID.gameObject);
                            if (isReInput)
                            {
                                EnterRoom();
                            }
                        });
                }
                else
                {
                    RoomBattleHelper.CommonProcessNetworkError(null, Exception, string.Empty , "エラー" );
                    return;
                }
            }
        }

        void GoToRoomBattle()
        {
            // The scene load waits for a 0.2 second fade; LoadScene binds its subscription to this
            // GameObject.
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
            {
                RoomBattleHelper.LoadScene("RoomBattle", this.gameObject);
            });
        }
    }
}
