/*
 * Scene singleton holding the prefabs for the room battle view, plus one entry per player side
 * carrying that side's name and side prefabs and its animator controller. Callers look up a side's
 * entry through GetRoomPlayerNameInfo.
 */
using UniRx;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoomBattle
{
    /// <summary>
    /// One row of the inspector list, matched to a player by m_PlayerSide.
    /// </summary>
    [Serializable]
    public class RoomPlayerResourceInfo
    {
        public RoomPlayerSide m_PlayerSide;

        public GameObject m_PrefabPlayerName;

        public GameObject m_PrefabPlayerSide;

        public RuntimeAnimatorController m_Controller;
    }

    public class RoomBattleResources : SingletonMonoBehaviour<RoomBattleResources>
    {
        public List<RoomPlayerResourceInfo> m_PrefabRoomPlayerNameInfos;
        public GameObject m_PrefabBattleRequest;
        public GameObject m_PrefabVS;
        public GameObject m_PrefabLoading;

        public RoomPlayerResourceInfo GetRoomPlayerNameInfo(RoomPlayerSide side)
        {
            if (m_PrefabRoomPlayerNameInfos != null)
            {
                // If several entries share a side, the first in list order wins; the method
                // returns null when the list is null or holds no entry for that side.
                RoomPlayerResourceInfo info = m_PrefabRoomPlayerNameInfos.Where(x => x.m_PlayerSide == side).FirstOrDefault();
                if (info != null)
                {
                    return info;
                }
            }

            return null;
        }
    }
}
