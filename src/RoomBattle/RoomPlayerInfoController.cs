/*
 * Builds one player's info panel, made of a bust-up character, a name plate, a rank display and a
 * battle-request marker. LoadPlayerInfo loads the character prefab from a path built from the
 * avatar id. It then adds the name and marker, initializes the agent with its Animator turned off,
 * and follows info.IsBattleRequested to show or hide the marker. UpdatePlayer disposes that
 * subscription and destroys the name, marker and bust-up children before it loads again.
 * PlayAnimation turns the Animator back on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using Alralin.Modules.Room.Data;
using Versus;
using General;
using UniRx;

namespace RoomBattle
{
    /// <summary>
    /// クライアントで使用される、ルームプレイヤーの情報を表示する際に使用されるコントローラ
    /// </summary>
    public class RoomPlayerInfoController : MonoBehaviour
    {
		[SerializeField] private GameObject m_BustupRoot = null;
		[SerializeField] private GameObject m_InfoRoot = null;
		[SerializeField] private GameObject m_RankRoot = null;
		[SerializeField] private GameObject m_ObjNameRoot = null;
		[SerializeField] private GameObject m_ObjBattleRequestRoot = null;
		GameObject m_ObjBattleRequest;
		/// <summary>
		/// Subscription from the latest load; it is disposed before reloading so the marker follows
		/// only the current info.
		/// </summary>
		System.IDisposable m_BattleRequestSubscription;
		/// <summary>
		/// Set in InitializeAgent; PlayAnimation and ChangeAnimatorController read it, so they need
		/// a finished load.
		/// </summary>
		VersusAgent m_Agent;
		private RoomPlayerInfo m_PlayerInfo;

		public IEnumerator Initialize(RoomPlayerInfo info)
		{
			// Must be set before LoadPlayerInfo, because ChangeAnimatorController reads it;
			// UpdatePlayer does not replace it.
			m_PlayerInfo = info;
			if (info.RoomPlayerSide == RoomPlayerSide.Guest)
			{
				RectTransform rect = m_BustupRoot.GetComponent<RectTransform>();
				if(rect != null)
				{
					// Guest bust-ups are moved to x = -624 inside their root.
					rect.anchoredPosition = new Vector2(-624, 0);
				}
			}
			yield return LoadPlayerInfo(info);
		}

		public IEnumerator UpdatePlayer(RoomPlayerInfo info)
		{
			if (m_BattleRequestSubscription != null)
			{
				m_BattleRequestSubscription.Dispose();
				m_BattleRequestSubscription = null;
			}
			DestroyChildren(m_ObjNameRoot);
			DestroyChildren(m_ObjBattleRequestRoot);
			DestroyChildren(m_BustupRoot);
			yield return LoadPlayerInfo(info);
		}

		private static void DestroyChildren(GameObject root)
		{
			// Destroy takes effect at the end of the frame, so the children can still be walked
			// while they are being destroyed.
			foreach (Transform child in root.transform)
			{
				Destroy(child.gameObject);
			}
		}

		/// <summary>マッチングが成立した時</summary>
		public void SetupMatchingSuccess()
		{
		}

		public void PlayAnimation()
		{
			Animator anim = m_Agent.GetComponent<Animator>();
			if (anim != null)
			{
				// Turns back on the Animator that InitializeAgent turned off, which starts the
				// character's animation.
				anim.enabled = true;
			}
		}

		#region Private methods

		IEnumerator LoadPlayerInfo(RoomPlayerInfo info)
		{
			GameObject agentPrefab = null;
			bool isHost = (info.RoomPlayerSide == RoomPlayerSide.Host);
			var playerData = info.GetPlayerData();
			// Without player data the panel stays empty and m_Agent is left unset.
			if (playerData == null)
			{
				yield break;
			}
			// The avatar id is parsed, raised by 1 and padded to two digits; for example, host
			// with AvatarId "4" gives Prefabs/Character/vs_bustup/player_bustup_05_00_00, and the
			// guest gets "enemy" in place of "player".
			string path = string.Format("Prefabs/Character/vs_bustup/" + (isHost ? "player" : "enemy") + "_bustup_{0:00}_00_00", (int.Parse(playerData.AvatarId)+1));

			// Waits for the load; the callback fills agentPrefab, which is then used by
			// InitializeAgent.
			yield return PrefabLoadManager.Instance.SetPrafab(path,
				(GameObject response) =>
				{
					agentPrefab = response;
				}
			);
			RoomPlayerResourceInfo resouceInfo = SingletonMonoBehaviour<RoomBattleResources>.Instance.GetRoomPlayerNameInfo(info.RoomPlayerSide);
			if (resouceInfo != null)
			{
				GameObject NameObj = UnityEx.CreateAddChild(m_ObjNameRoot, resouceInfo.m_PrefabPlayerName);
				if (NameObj.GetComponent<RoomPlayerNameObj>() != null)
					NameObj.GetComponent<RoomPlayerNameObj>().SetName(playerData.Name);
			}
			m_ObjBattleRequest = UnityEx.CreateAddChild(m_ObjBattleRequestRoot, SingletonMonoBehaviour<RoomBattleResources>.Instance.m_PrefabBattleRequest);
			// Starts hidden; the subscription below then sets its visibility.
			m_ObjBattleRequest.gameObject.SetActive(false);
			yield return InitializeAgent(playerData, agentPrefab);

            General.RankPrefabManger.SetRank(m_RankRoot, playerData.Rank);
			// ObserveEveryValueChanged checks IsBattleRequested every frame and emits the first
			// value and each change after it; AddTo ends it when this object is destroyed.
			m_BattleRequestSubscription = this.ObserveEveryValueChanged(_ => info.IsBattleRequested)
				.Subscribe(isBattleRequested =>
				{
					m_ObjBattleRequest.SetActive(isBattleRequested);
				}).AddTo(this);
		}

        IEnumerator InitializeAgent(RoomUserData playerData, GameObject agentPrefab)
        {
            GameObject agent = UnityEx.CreateAddChild(m_BustupRoot, agentPrefab);
            m_Agent = agent.GetComponent<VersusAgent>();
			// The side-specific controller is set right after creation, before the Animator is
			// turned off.
			ChangeAnimatorController();

			// Waits one frame before turning the Animator off, so the agent's own setup code can
			// run first.
			yield return null;
            agent.GetComponent<Animator>().enabled = false;
            // Loads the agent with the same two-digit id as the prefab path, for example "05" for
            // AvatarId "4".
            yield return m_Agent.Load(string.Format("{0:00}", (int.Parse(playerData.AvatarId) + 1)));
        }

		void ChangeAnimatorController()
		{
			if(m_PlayerInfo == null)
			{
				return;
			}
			Animator anim = m_Agent.GetComponent<Animator>();
			RoomPlayerResourceInfo resouceInfo = SingletonMonoBehaviour<RoomBattleResources>.Instance.GetRoomPlayerNameInfo(m_PlayerInfo.RoomPlayerSide);

			// The prefab's controller is replaced only when the agent has an Animator and the
			// side's resources supply a controller.
			if (anim != null && resouceInfo.m_Controller != null)
			{
				anim.runtimeAnimatorController = resouceInfo.m_Controller;
			}
		}

        #endregion
    }
}
