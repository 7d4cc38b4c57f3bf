/*
 * Manages one player slot of the room screen, one slot per side. Initialize first creates the
 * fixed side marker and, for the guest side, a loading indicator. It then builds a
 * RoomPlayerInfoController if player info exists. The indicator is shown only while the slot has
 * no player info. UpdatePlayer throws away the current info panel and loads a new one for the new
 * info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using General;
using Alralin.Modules.Room.Data;
using UnityEngine.Events;
using Versus;

namespace RoomBattle
{
    /// <summary>
    /// ルームバトルクライアントで使用される、ルームプレイヤーの表示などを管理するコントローラ
    /// </summary>
    public class RoomPlayerController : MonoBehaviour
    {
        [SerializeField] private GameObject m_PrefabRoomPlayerInfo = null;
        [SerializeField] private GameObject m_ObjRoomPlayerInfo = null;
        [SerializeField] private GameObject m_ObjLoadingRoot = null;
        [SerializeField] private GameObject m_ObjPlayerSideRoot = null;
        /// <summary>
        /// Created only for the guest side, so on the host side it stays null and ChangeDisplay
        /// does nothing.
        /// </summary>
        GameObject m_Loading;
        /// <summary>
        /// Null while no player info is loaded, so every public method checks it through
        /// IsExistController first.
        /// </summary>
        public RoomPlayerInfoController PlayerInfoController { get; private set; }

        public IEnumerator Initialize(RoomPlayerInfo info, RoomPlayerSide side)
        {
            yield return LoadFixedObj(info, side);
            yield return Load(info);
            // Runs after LoadFixedObj, so the loading indicator already exists when its visibility
            // is set.
            ChangeDisplay(info != null);
        }

        public void StartAnimation()
        {
            if (IsExistController() == true)
            {
                PlayerInfoController.PlayAnimation();
            }
        }

        public IEnumerator UpdatePlayer(RoomPlayerInfo info)
        {
            // A null info destroys the old panel and loads nothing, which leaves the slot empty
            // with the loading indicator shown.
            ChangeDisplay(info != null);
            if (IsExistController() == true)
            {
                Destroy(PlayerInfoController.gameObject);
                PlayerInfoController = null;
            }
            yield return Load(info);
        }

        /// <summary>マッチングが成立した時</summary>
        public void SetupMatchingSuccess()
        {

            if (IsExistController() == true)
            {
                PlayerInfoController.SetupMatchingSuccess();
            }
        }

        #region Private methods

        /// <summary>
        /// SideっぽいものとLoadingを表示するobjを生成
        /// </summary>
        IEnumerator LoadFixedObj(RoomPlayerInfo info, RoomPlayerSide side)
        {
            RoomPlayerResourceInfo resouceInfo = SingletonMonoBehaviour<RoomBattleResources>.Instance.GetRoomPlayerNameInfo(side);
            if (resouceInfo != null)
            {
                GameObject objSide = UnityEx.CreateAddChild(m_ObjPlayerSideRoot, resouceInfo.m_PrefabPlayerSide);
                // Host slots get no loading indicator, only guest slots do.
                if(side != RoomPlayerSide.Host)
                    m_Loading = UnityEx.CreateAddChild(m_ObjLoadingRoot, SingletonMonoBehaviour<RoomBattleResources>.Instance.m_PrefabLoading);
            }
            // Nothing in this method yields, so it finishes within the caller's frame.
            yield break;
        }

        IEnumerator Load(RoomPlayerInfo info)
        {
            // With null info no panel is created, and PlayerInfoController stays null.
            if (info == null)
            {
                yield break;
            }
            else
            {
                yield return LoadPlayerInfo(info);
            }
        }

        IEnumerator LoadPlayerInfo(RoomPlayerInfo info)
        {
            GameObject go = UnityEx.CreateAddChild(m_ObjRoomPlayerInfo.gameObject, m_PrefabRoomPlayerInfo);
            PlayerInfoController = go.GetComponent<RoomPlayerInfoController>();
            yield return PlayerInfoController.Initialize(info);
        }

        void ChangeDisplay(bool isValidPlayerInfo)
        {
            if (m_Loading != null)
            {
                // Inverse of the flag: with no player info the indicator is active, and with valid
                // info it is hidden.
                m_Loading.SetActive(isValidPlayerInfo == false);
            }
        }

        bool IsExistController()
        {
            return (PlayerInfoController != null);
        }
        #endregion
    }
}
