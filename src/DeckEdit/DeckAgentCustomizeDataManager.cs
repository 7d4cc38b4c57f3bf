/*
 * Keeps a working copy of the current deck's agent and custom ID while the customize window is
 * open, as a lazily created singleton. Load copies the current deck data, and edits go into that
 * copy. Save pushes only agentID and customID back through UserDeckDataManager.ChangeAgent. The
 * derived properties look up the chosen agent's info and its position in the possessed list.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using System;
using System.Linq;

namespace DeckEdit
{
	[Serializable]
	public class DeckAgentCustomizeDataManager : IGameDataManager
	{
		private static DeckAgentCustomizeDataManager m_Instance = null;

		public static DeckAgentCustomizeDataManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new DeckAgentCustomizeDataManager();
				}
				return m_Instance;
			}
		}

		private DeckAgentCustomizeDataManager()
		{ }

		public UserDeckData userDeckData { get; private set; }

		/// <summary>
		/// Throws from First when no possessed agent has the working agentID.
		/// </summary>
		public PosessionAgentInfo posessionAgentInfo { get { return PossesionAgentManager.Instance.posessionAgentInfos.GetAgentInfo(userDeckData.agentID); } }

		public IUserJokers UserJokers { get { return Alralin.Modules.Managers.UserDataManager.Instance.JokerAbilities; } }

		/// <summary>
		/// The scroll view uses this index as its starting page.
		/// </summary>
		public int IndexOfPosessionAgent { get { return PossesionAgentManager.Instance.posessionAgentInfos.AgentList.ToList().IndexOf(posessionAgentInfo); } }

		public override void Initialize(GAME_TYPE gameType = default(GAME_TYPE))
		{
			// The flag is cleared and then set again by Load.
			m_IsInitialized = false;
			Load();
		}

		public override void Load()
		{
			userDeckData = new UserDeckData(UserDeckDataManager.Instance.CurrentDeckData);
			m_IsInitialized = true;
		}

		public override void Save()
		{
			UserDeckDataManager.Instance.ChangeAgent(userDeckData.agentID, userDeckData.customID);
		}
	}
}
