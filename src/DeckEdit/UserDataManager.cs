/*
 * Lazy singleton that starts the card, deck and agent managers together and waits for them.
 * Initialize stores the game type and passes it to each sub-manager in turn. CoWaitInitialize then
 * waits on the three of them in that order and only then marks itself initialized. Initialize must
 * run first: otherwise the three properties are still null when CoWaitInitialize uses them.
 */
using System.Collections;

using UnityEngine;

namespace DeckEdit {

	public class UserDataManager : IGameDataManager {

	    private static UserDataManager m_Instance = null;
	    public static UserDataManager Instance {
	        get {
	            // The instance is created on first access. The private constructor means this is
	            // the only way to get one.
	            if (m_Instance == null) {
	                m_Instance = new UserDataManager();
	            }
	            return m_Instance;
	        }
	    }

	    private UserDataManager() {
	    }

	    public bool m_IsCreateStarter { get; set; }
	    public General.GAME_TYPE m_GameType { get; set; }


	    public UserPossessionCardDataManager m_UserPossessionCardDataManager { get; set; }
	    public UserDeckDataManager m_UserDeckDataManager { get; set; }
	    public PossesionAgentManager m_PossesionAgentManager { get; set; }

	    public override void Initialize(General.GAME_TYPE gameType = General.GAME_TYPE.NORMAL) {

	        m_GameType = gameType;

	        m_UserPossessionCardDataManager = UserPossessionCardDataManager.Instance;
	        m_UserPossessionCardDataManager.Initialize(m_GameType);

	        m_UserDeckDataManager = UserDeckDataManager.Instance;
	        m_UserDeckDataManager.Initialize(m_GameType);

	        m_PossesionAgentManager = PossesionAgentManager.Instance;
	        m_PossesionAgentManager.Initialize(m_GameType);

	    }


	    /// <summary>
	    /// Each yield return runs the sub-manager's wait coroutine to its end before the next one
	    /// starts. So m_IsInitialized is set only after all three report ready.
	    /// </summary>
	    public override IEnumerator CoWaitInitialize() {

	        yield return m_UserPossessionCardDataManager.CoWaitInitialize();
	        yield return m_UserDeckDataManager.CoWaitInitialize();
	        yield return m_PossesionAgentManager.CoWaitInitialize();

	        m_IsInitialized = true;
	    }

	    public override void Load() { }
	    public override void Save() { }

	    /// <summary>
	    /// カード情報ＤＢの初期化
	    /// </summary>
	    private void InitializeCardInfoDB() {
	    }
	}

}
