/*
 * Runs the matchmaking screen. On Start it joins the matchmaking queue for the battle type chosen
 * earlier and subscribes to MatchManager events. A search ends in one of two ways: a real opponent
 * is accepted (OnGameAccepted) or the game is converted to a CPU game (OnGameToCpu). Both fill the
 * self and opponent battle data, unsubscribe, and move on to the Versus scene. Join failures and
 * accept errors schedule a rejoin, except for an "auth" error. ToBackScene cancels the search and
 * returns to DeckSelect; the paths out of the screen unsubscribe before leaving.
 */
using Alralin.Modules.Data;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Managers;
using General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Dortario.Utils.Logger;

#pragma warning disable 672

namespace Matching
{
    public class MatchingManager : MonoBehaviour
    {
		#region SERIALIZE_FIELD

		[SerializeField, Tooltip("TIPSコントローラー")]
		private MatchingTipsController m_TipsController = null;

		[SerializeField, Tooltip("戻るボタン")]
		private Button m_BackButton = null;

		[SerializeField, Tooltip("ステータスビューア")]
		private MatchingStatusViewer m_StatusViewer = null;

        [SerializeField, Tooltip("エージェントコントローラー")]
		private AgentController m_AgentController = null;

        [SerializeField, Tooltip("イベントタイトルコントローラー")]
        private EventTitleController m_EventTitleController = null;

        [SerializeField, Tooltip("アニメーター")]
		private Animator m_Animator = null;

		#endregion // SERIALIZE_FIELD

        /// <summary>
        /// True only while OnGameForceCPU is subscribed, so DeregisterMatchEvents removes that
        /// handler only when Start added it.
        /// </summary>
        private bool m_RegistedForceCPU = false;
        /// <summary>
        /// Filled in OnGameAccepted and given its turn in InitSelfBattleInfo, so those two must run
        /// in that order.
        /// </summary>
        private Battle.BattleUserData.InitParam selfInitParam;

        #region VIRTUAL_METHOD

        private void Start()
        {
            // -1 means no event; only event mode passes 1 to the title controller.
            int eventId = -1;
            Alralin.Modules.Data.Enums.BattleType battleType = Alralin.Modules.Data.Enums.BattleType.Casual;
            m_RegistedForceCPU = false;
            // ForceCPU is subscribed only for ranked matches; casual and event modes both join as
            // Casual.
            if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.RANK)
            {
                battleType = Alralin.Modules.Data.Enums.BattleType.Ranked;
                Alralin.Modules.Managers.MatchManager.Instance.ForceCPU += OnGameForceCPU;
                m_RegistedForceCPU = true;
            }
            else if(GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.EVENT)
            {
                eventId = 1;
            }

		    var tipsInitCoroutine = StartCoroutine(m_TipsController.Initialize());

		    m_StatusViewer.Initialize(30);  // Hard-coded 30 seconds waiting

		    var agentInitCoroutine = StartCoroutine(m_AgentController.Initialize(GameDataManager.Instance.AgentId, false, false));

            m_EventTitleController.Initialize(eventId);

            MatchingSEManager.Instance.Play(MatchingSEManager.CueId.kActisNavi);

            RegisterMatchEvents();

            // OnStartedJoin receives the join result and is reused as the callback of every
            // rejoin.
            Alralin.Modules.Managers.MatchManager.Instance.Join(battleType, SingletonMonoBehaviour<GameDataManager>.Instance.DeckId, false, OnStartedJoin);

		    SoundObjectManager.Instance.PlayBGM("bgm_007");

		    FadeManager.Instance.FadeIn(0.2f);

		    // Stops the tips and agent coroutines when this object is destroyed, for example on a
		    // scene change.
		    gameObject.OnDestroyAsObservable().Subscribe(_ =>
		    {
			    StopCoroutine(tipsInitCoroutine);
			    StopCoroutine(agentInitCoroutine);
		    }).AddTo(this);
        }

        private void RegisterMatchEvents()
        {
            Alralin.Modules.Managers.MatchManager.Instance.GameToCpu += OnGameToCpu;
            Alralin.Modules.Managers.MatchManager.Instance.QueueJoined += OnJoinQueue;
            Alralin.Modules.Managers.MatchManager.Instance.GameCreated += OnGameCreated;
            Alralin.Modules.Managers.MatchManager.Instance.GameAccepted += OnGameAccepted;
            Alralin.Modules.Managers.MatchManager.Instance.GameAcceptError += OnGameAcceptError;
        }

        private void DeregisterMatchEvents()
        {
            Alralin.Modules.Managers.MatchManager.Instance.GameToCpu -= OnGameToCpu;
            Alralin.Modules.Managers.MatchManager.Instance.QueueJoined -= OnJoinQueue;
            Alralin.Modules.Managers.MatchManager.Instance.GameCreated -= OnGameCreated;
            Alralin.Modules.Managers.MatchManager.Instance.GameAccepted -= OnGameAccepted;
            Alralin.Modules.Managers.MatchManager.Instance.GameAcceptError -= OnGameAcceptError;

            if (m_RegistedForceCPU)
            {
                Alralin.Modules.Managers.MatchManager.Instance.ForceCPU -= OnGameForceCPU;
                m_RegistedForceCPU = false;
            }
        }

        void OnGameToCpu(object sender, EventArgs e)
        {
            Log.Debug(Alralin.Modules.Managers.GameManager.Instance.OpponentData);
            Debug.Log("Game has been converted to CPU");
            // Locks the back button so ToBackScene cannot start a cancel while the scene change
            // below is under way.
            m_BackButton.interactable = false;

            int mock_enemyCharaId = RandomNumber.GetInt(1, 8);
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.CPU = mock_enemyCharaId;
            // Coin flip: a draw below 50 from RandomNumber.GetInt(0, 100) gives turn 0 to self and
            // any other draw gives 1, and the opponent below always takes the other value.
            var turn = RandomNumber.GetInt(0, 100) < 50 ? 0 : 1;                

            // Self uses the locally stored copy of the selected deck, while the CPU opponent's
            // start info is built from an empty card list. DateTime.Now.Millisecond is only the
            // 0–999 millisecond part of the current time.
            var deck =  DeckLoader.LoadDeckFromLocal(GameDataManager.Instance.DeckId);
            var selfSyncInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, deck);
            var selfInitInfo = selfSyncInfo.ToInitParam();
            selfInitInfo.turn = (Battle.Turn)turn;
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Initialize(selfInitInfo);

            var opponentSyncInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, new List<CardID>());
            var opponentInitInfo = opponentSyncInfo.ToInitParam();
            opponentInitInfo.turn = (Battle.Turn)(turn == 1? 0 : 1);
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataOpponent.Initialize(opponentInitInfo);

            // GameManager is cleaned up and MageNetwork switched off before leaving for the CPU
            // battle.
            Alralin.Modules.Managers.GameManager.Instance.Cleanup();
            Alralin.Modules.Managers.GameManager.Instance.MageNetwork = false;

            DeregisterMatchEvents();
            GotoNextScene();
        }

        void OnJoinQueue(object sender, EventArgs e)
        {
            Debug.Log("Matching Queue Joined");
        }

        /// <summary>
        /// The back button is disabled as soon as a game is created, before it is accepted.
        /// </summary>
        void OnGameCreated(object sender, EventArgs e)
        {
            m_BackButton.interactable = false;
        }

        void OnGameAccepted(object sender, EventArgs e)
        {
            Log.Info("Game Accepted");
            // Self data comes from the local deck. Opponent cards come from OpponentData, each id
            // marked gold when GoldCards contains it.
            var deck = DeckLoader.LoadDeckFromLocal(GameDataManager.Instance.DeckId);
            var selfSyncInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, deck);
            selfInitParam = selfSyncInfo.ToInitParam();

            PlayerData opponentInfo = GameManager.Instance.OpponentData;
            DeckInstance cardList = opponentInfo.Deck;
            List<CardID> opponentCards = new List<CardID>();
            foreach (int cardId in cardList.GetCards())
            {
                opponentCards.Add(new CardID((uint)cardId, opponentInfo.GoldCards.Contains(cardId)));
            }

            // InitSelfBattleInfo reads selfInitParam, which is set just above. The master client
            // takes turn 0 for itself and 1 for the opponent; a non-master takes the reverse.
            InitSelfBattleInfo();

            // Events are removed before moving on, so later MatchManager events do not reach this
            // screen.
            DeregisterMatchEvents();

            InitOpponentBattleInfo(new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, opponentCards));
            GotoNextScene();
        }

        void OnGameAcceptError(object sender, EventArgs e)
        {
            Log.Info("Game Accept Failed");
            // The back button is re-enabled so the player can cancel while the rejoin is pending.
            m_BackButton.interactable = true;
            Alralin.Modules.Managers.MatchManager.Instance.ScheduleRejoin(false, OnStartedJoin);
        }

        void OnGameForceCPU(object sender, EventArgs e)
        {
            // Rejoins with the first argument true, unlike the other rejoin paths, which pass
            // false.
            Alralin.Modules.Managers.MatchManager.Instance.ScheduleRejoin(true, OnStartedJoin);
        }

        void OnStartedJoin(Exception error)
        {
            // An error whose message is exactly "auth" is reported through ErrorLogging and ends
            // the retries. Any other error schedules another rejoin with this same callback, so
            // retries continue until a join succeeds or an auth error arrives.
            if (error != null)
            {
                Log.Error("Join Queue Failed", error);
                if (error.Message == "auth")
                {
                    Log.Info("Session Error, don't schedule a rejoin");
                    ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
                }
                else
                {
                    Alralin.Modules.Managers.MatchManager.Instance.ScheduleRejoin(false, OnStartedJoin);
                }
            }
            else
            {
                Log.Info("OnStartedJoin -> Joined Queue");
            }
        }

        void InitOpponentBattleInfo(Battle.Network.SyncBattleStartInfo opponentStartInfo)
        {
            var opponentInitInfo = opponentStartInfo.ToInitParam();
            // Mirror of InitSelfBattleInfo: the opponent gets 1 when this client is master, and 0
            // otherwise.
            opponentInitInfo.turn = (Battle.Turn)(Alralin.Modules.Managers.GameManager.Instance.IsMasterClient ? 1 : 0);
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataOpponent.Initialize(opponentInitInfo);
        }

        void InitSelfBattleInfo()
        {
            selfInitParam.turn = (Battle.Turn)(Alralin.Modules.Managers.GameManager.Instance.IsMasterClient ? 0 : 1);
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Initialize(selfInitParam);
        }

        public void ToBackScene()
        {
            // Events are removed before the cancel request, so a match arriving during the cancel
            // does not start a scene change. The button stays locked and a loading window covers
            // the screen until the callback runs.
            m_BackButton.interactable = false;
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            DeregisterMatchEvents();
            Alralin.Modules.Managers.MatchManager.Instance.Cancel((Exception cancelError) =>
                {
                    LoadingWindowManager.Instance.Close();
                    if (cancelError != null)
                    {
                        Log.Warning(cancelError);
                        // If a game was already accepted, the cancel is refused and the events are
                        // subscribed again, so the accepted game can still lead to the Versus
                        // scene.
                        if (cancelError.Message == "already accepted a game, can't cancel anymore")
                        {
                            Debug.Log("already accepted a game, can't cancel anymore");
                            RegisterMatchEvents();
                        }
                        else
                        {
                            ErrorLogging.Instance.OnNetworkErrorFromErrorList(cancelError.Message);
                        }
                    }
                    else
                    {
                        StartCoroutine(GotoBackScene());
                    }

                }
            );
        }
        #endregion // VIRTUAL_METHOD

        private void GotoNextScene()
        {
            // Shows the found status and fires the complete animation, then after
            // STATUS_COMPLETE_WAIT_TIME (3 s) fades out and loads Versus. The subscriptions are
            // tied to this component, so destroying it first drops the pending load.
            m_StatusViewer.SetStatusComplete();

			m_Animator.SetTrigger(MatchingDefine.STATUS_COMPLETE_ANIMATION_TRIGGER);

			var timeObservable = Observable.Timer(TimeSpan.FromSeconds(MatchingDefine.STATUS_COMPLETE_WAIT_TIME));
			
			timeObservable.Subscribe(_ =>
			{
				FadeManager.Instance.FadeOut(0.2f, () =>
				{
					AssetLoader.Instance.LoadScene("Versus").Subscribe().AddTo(this);
				});
			})
			.AddTo(this);
        }

        private IEnumerator GotoBackScene()
        {
            // Merge finishes only once both the out animation and the white fade have completed,
            // so DeckSelect loads after the longer of the two.
            var ie = Observable.Merge(
                Observable.FromCoroutine(PlayOutAnimation),
                Observable.FromCoroutine(FadeOut)
            );

            yield return ie.StartAsCoroutine();

			AssetLoader.Instance.LoadScene("DeckSelect").Subscribe().AddTo(this);
        }

		private IEnumerator PlayOutAnimation()
		{
			m_Animator.Play(MatchingDefine.OUT_ANIMATION_NAME);
			
			// Waits one frame so the end check does not run against the animator state from before
			// Play.
			yield return null;

			while(!m_Animator.IsAnimationEnd())
			{
				yield return null;
			}
		}

		private IEnumerator FadeOut()
		{
			// Fades toward white over 0.2 s, the same fade GoScene uses in WebViewController.
			FadeManager.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
			FadeManager.Instance.FadeOut(0.2f);

			while (!FadeManager.Instance.IsFadeEnd())
			{
				yield return null;
			}
		}
    }
}
