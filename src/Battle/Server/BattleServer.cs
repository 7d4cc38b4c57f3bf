/*
 * Runs the server side of a battle as a Unity component reached through a lazily cached singleton.
 * Awake builds the managers, wires the required sender and listener to the game manager's network
 * endpoints, and adds battle-manager and operation-controller components chosen from
 * GameDataManager. Start sets the local player's turn and queues the first server task, then
 * Update drives the task manager and the action queue every frame. MatchManager's no-contest
 * events are handled for the object's lifetime, and a no-contest is sent at most once.
 */
using System;
using UnityEngine;
using General;
using Alralin;
using Alralin.Modules.Managers;

namespace Battle.Server
{
	/// <summary>
	/// RequireComponent makes Unity add BattleServerSender and BattleServerListener to the object,
	/// which is what lets Awake fetch them with GetComponent.
	/// </summary>
	[RequireComponent(typeof(BattleServerSender))]
	[RequireComponent(typeof(BattleServerListener))]
	public class BattleServer : MonoBehaviour
    {
        private BattleServerTaskManager m_TaskManager;
        private BattleServerActionManager m_ActionManagerServer;
        private BattleActionManager m_ActionManager;
        private Ability.BattleServerAbilityManager m_AbilityManager;
        private BattleServerCPU m_CPUManager;
        private BattleServerSender m_Sender;
		private BattleServerListener m_Listener;
        private ServerBattleInfo m_BattleInfo;
        private IBattleManager m_BattleManager;
        private ConnectionCheck m_ConnectionCheck;
        private BattleServerMissionManager m_Mission;

        public BattleServerTaskManager TaskManager { get { return m_TaskManager; } }
        public BattleServerActionManager ActionManagerServer { get { return m_ActionManagerServer; } }
        public BattleActionManager ActionManager { get { return m_ActionManager; } }
        public Ability.BattleServerAbilityManager AbilityManager { get { return m_AbilityManager; } }
        public BattleServerCPU CPUManager { get { return m_CPUManager; } }
        public BattleServerSender Sender { get { return m_Sender; } }
		public BattleServerListener Listener { get { return m_Listener; } }
		public ServerBattleInfo BattleInfo { get { return m_BattleInfo; } }
		public ServerCardInfoFactory ServerCardInfoFactory { get; private set; }
        public IBattleManager BattleManager { get { return m_BattleManager; } }
        public ConnectionCheck ConnectionCheck { get { return m_ConnectionCheck; } }
        public BattleServerMissionManager Mission { get { return m_Mission; } }

        /// <summary>
        /// Unity's overloaded == treats a destroyed object as null, so the getter searches again
        /// once this cached instance is destroyed.
        /// </summary>
        private static BattleServer _instance;
        public static BattleServer Instance
        {
            get
            {
                if(_instance == null)
                {
                    // When the scene has no BattleServer, the getter logs an error and returns
                    // null, and the next access searches again.
                    _instance = FindObjectOfType<BattleServer>();
                    if(_instance == null)
                    {
                        Debug.LogError(typeof(BattleServer) + " is nothing");
                    }
                }
                return _instance;
            }
        }

        private void Awake()
        {
            // GameManager is initialized first because its EventListener and EventSender are read
            // further down, when the listener and sender are wired.
            Alralin.Modules.Managers.GameManager.Instance.Init();
            m_TaskManager = new BattleServerTaskManager();
            // BattleActionManager is looked up in the scene rather than created, and the same
            // reference is handed to the listener, so it is null for both if the scene has none.
            m_ActionManager = GameObject.FindObjectOfType<BattleActionManager>();
            m_ActionManagerServer = new BattleServerActionManager();
            m_AbilityManager = new Ability.BattleServerAbilityManager();
            m_CPUManager = new BattleServerCPU();
            m_BattleInfo = new ServerBattleInfo();
            m_ConnectionCheck = this.gameObject.AddComponent<ConnectionCheck>();
            m_Mission = this.gameObject.AddComponent<BattleServerMissionManager>();

            m_Sender = GetComponent<BattleServerSender>();
            m_Listener = GetComponent<BattleServerListener>();
            m_Listener.TaskManager = m_TaskManager;
            m_Listener.ActionManager = m_ActionManager;
            m_Listener.NetworkListener = Alralin.Modules.Managers.GameManager.Instance.EventListener;
            m_Sender.NetworkSender = Alralin.Modules.Managers.GameManager.Instance.EventSender;
            ServerCardInfoFactory = new ServerCardInfoFactory();

            //バトルマネージャ生成
            SetBattleManager();
            //操作コントローラ生成
            SetOperationController();
            //リタイア防止のハンドラを追加
            SetNoContestHandler();
        }

        /// <summary>
        /// Removes the MatchManager handlers registered in Awake, so events raised after this
        /// object is destroyed do not reach it.
        /// </summary>
        private void OnDestroy() {
            //リタイア防止のハンドラを削除
            ResetNoContestHandler();
        }
        
        void Start()
        {
            // Start runs after every Awake in the scene, and the turn is written into m_BattleInfo
            // before ServerTaskInitialize is queued.
            m_BattleInfo.SetMyPlayerTurn(SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn);
			//ロック解除
			SingletonMonoBehaviour<FunctionLockController>.Instance.AllActivate(true);
			//先攻後攻を決める
            m_TaskManager.AddTask(new ServerTaskInitialize());
        }

        void Update()
        {
            // Tasks are updated before the action queue, so an action queued during
            // m_TaskManager.Update() is already visible to the action manager in the same frame.
            m_TaskManager.Update();
            m_ActionManagerServer.Update();
        }

        /// <summary>バトルの種類に応じたバトル管理生成</summary>
        private void SetBattleManager()
        {
            var battleManager = BattleObjects.Get(EObject.BattleManager);
            GameDataManager manager = GameObject.FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
            // Without a GameDataManager in the scene, the CPU battle manager is used, the same
            // component the CPU mode picks.
            if (manager != null) {
                // Each listed mode adds one matching component to the BattleManager object; for
                // example, LOCAL_CPU adds BattleManagerLocalCPU while CPU adds BattlemanagerCPU.
                // Any other mode adds nothing and leaves m_BattleManager null.
                switch (manager.BattleMode) {
                case GameDataManager.eBattleMode.RANK:
                    m_BattleManager = battleManager.AddComponent<BattleManagerRankMatch>();
                    break;

                case GameDataManager.eBattleMode.CASUAL:
                    m_BattleManager = battleManager.AddComponent<BattleManagerCasualMatch>();
                    break;

                case GameDataManager.eBattleMode.CPU:
                    m_BattleManager = battleManager.AddComponent<BattlemanagerCPU>();
                    break;

                case GameDataManager.eBattleMode.STORY:
                    m_BattleManager = battleManager.AddComponent<BattleManagerStory>();
                    break;

                case GameDataManager.eBattleMode.EVENT:
                    m_BattleManager = battleManager.AddComponent<BattleManagerEventMatch>();
                    break;
                    
                case GameDataManager.eBattleMode.FRIEND:
                    m_BattleManager = battleManager.AddComponent<BattleManagerFriendMatch> ();
                    break;

                case GameDataManager.eBattleMode.TUTORIAL:
                    m_BattleManager = battleManager.AddComponent<BattleManagerTutorial> ();
                    break;
                    
                case GameDataManager.eBattleMode.ROOM:
                    m_BattleManager = battleManager.AddComponent<BattleManagerRoomMatch> ();
                    break;

                case GameDataManager.eBattleMode.LOCAL_CPU:
                    m_BattleManager = battleManager.AddComponent<BattleManagerLocalCPU>();
                    break;
                    
                default:
                    break;
                }
            } else {
                m_BattleManager = battleManager.AddComponent<BattlemanagerCPU>();
            }
        }

        /// <summary>操作種類に応じた操作コントローラを生成</summary>
        private void SetOperationController()
        {
            var battleManager = BattleObjects.Get(EObject.BattleManager);
            GameDataManager manager = GameObject.FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
            if(manager != null) {
                // BATTLE, REPLAY and SPECTATOR each add their own controller. There is no default
                // case, so any other value adds none, and the added component is not kept on this
                // class.
                switch(manager.BattleData.BattlePlayerMode) {
                case BattleData.eBattlePlayerMode.BATTLE:
                    battleManager.AddComponent<OperationControllerBattle>();
                    break;

                case BattleData.eBattlePlayerMode.REPLAY:
                    battleManager.AddComponent<OperationControllerReplay>();
                    break;
                    
                case BattleData.eBattlePlayerMode.SPECTATOR:
                    battleManager.AddComponent<OperationControllerSpectator>();
                    break;
                }
            } else {
                battleManager.AddComponent<OperationControllerBattle>();
            }
        }
        
        //リタイア防止フラグ
        private bool m_NoContested = false;

        /// <summary>リタイアを防止</summary>
        public void NoContest()
        {
            // The flag lets MatchManager.NoContest be called at most once per BattleServer,
            // whether the call comes from outside or from OnGameNoContest.
            if(!m_NoContested) {
                m_NoContested = true;
                MatchManager.Instance.NoContest(3); // 投了
            }
        }

        // リタイア
        private void OnGameNoContest(object sender, EventArgs e)
        {
            // The handlers are removed first, so only the first event is acted on. If no-contest
            // was not already sent, an error action is queued through ActionManagerServer, and
            // then NoContest sends the request and sets the flag.
            ResetNoContestHandler();
            if(!m_NoContested) {
                ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, "ReceiveNoContest");
                NoContest();
            }
        }

        // リタイア防止失敗
        private void OnGameNoContestError(object sender, EventArgs e)
        {
            // Both handlers are removed here too, so after a failure neither event is handled
            // again and nothing is retried.
            ResetNoContestHandler();
            Debug.LogWarning("***** OnGameNoContestError");
        }
        
        // リタイア防止登録
        private void SetNoContestHandler()
        {
            // These are removed in OnDestroy or by whichever handler fires first, and the -= lines
            // must name the same methods for removal to match.
            MatchManager.Instance.GameNoContest += OnGameNoContest;
            MatchManager.Instance.GameNoContestError += OnGameNoContestError;
        }

        // リタイア防止登録解除
        private void ResetNoContestHandler()
        {
            MatchManager.Instance.GameNoContest -= OnGameNoContest;
            MatchManager.Instance.GameNoContestError -= OnGameNoContestError;
        }
    }
}
