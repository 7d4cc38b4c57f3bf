/*
 * Runs the deck selection screen. Start wires the back button, and for friend and room battles it
 * prepares the network flag, footer cancel action, waiting dialog and manager event handlers. It
 * then runs Initialize, which loads the user's decks into the grid and fades the screen in.
 * Choosing a deck saves it and then branches on BattleMode: matchmaking modes move to "Matching",
 * CPU builds both sides' battle data locally and starts a CPU game, and friend and room battles
 * send the deck and wait for a start or cancel event. The three bool fields are shared by network
 * callbacks, a timer and event handlers, so that a late start or cancel is ignored once the screen
 * is already leaving or cancelling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Room.Data;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace DeckSelect
{
    public class DeckSelectController : MonoBehaviour
    {
        [Tooltip("データマネージャ")]
        [SerializeField]
        DeckSelectListDataManager m_DataManager;
        [Tooltip("グリッドマネージャ")]
        [SerializeField]
        DeckSelectGridManager m_GridManager;
        [Tooltip("戻るボタン")]
        [SerializeField]
        Button m_ButtonBack;
        [SerializeField]
        [Tooltip("フッター")]
        FooterController m_Footer;
        [SerializeField]
        [Tooltip("ダイアログ")]
        General.CommonDialogSimple m_Dialog;

        /// <summary>
        /// Set only when this client asks the server to cancel, in OnCancelFriendBattle or
        /// OnCancelRoomBattle. SetupCommonTaskCanceledHandler then returns early, because the own
        /// cancel path already handles navigation.
        /// </summary>
        bool m_IsCancel;
        /// <summary>
        /// Set by GotoScene as soon as a transition begins. The start handler and the friend error
        /// and timeout paths check it, so nothing else runs during or after the fade-out.
        /// </summary>
        bool m_MoveScene;
        /// <summary>
        /// Marks a friend battle as already cancelled, whether by error, by timeout or by a
        /// finished cancel request. It blocks the start handler, and it makes OnCancelFriendBattle
        /// show the cancel dialog instead of moving scene directly.
        /// </summary>
        bool m_FriendCancel;

        void Start()
        {
            General.SoundObjectManager.Instance.PlayBGM("bgm_001", true);

            // BattleMode is read when the button is clicked, not when the subscription is made, so
            // the destination follows the current mode.
            m_ButtonBack
                .OnClickAsObservable()
                .Subscribe(_ => BackScene(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode))
                .AddTo(this);

            m_Footer.Initialize();

            // Only friend and room battles reach this block, so the footer action set below is
            // never null here.
            if (IsDirectBattle(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode))
            {
                GameManager.Instance.Cleanup();
                GameManager.Instance.MageNetwork = true;
                m_Footer.Action = GetFooterAction(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode);
                // The dialog starts with no actions. SelectDeckFriendBattle and
                // SelectDeckRoomBattle later open it as a waiting dialog while the server
                // responds.
                m_Dialog.Initialize(null, null, null, true);

                // Handlers are attached before Initialize starts, so a start or cancel event that
                // arrives while decks are still loading is already handled.
                SetupBattleHandler(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode);
            }

            // The fade-in runs only after the Initialize coroutine completes, and only if the fade
            // is not already clear. Both subscriptions end when this component is destroyed.
            Observable
                .FromCoroutine(() =>
                {
                    return Initialize();
                })
                .Subscribe(_ =>
                {
                    if(!SingletonMonoBehaviour<General.FadeManager>.Instance.IsFadeClear())
                    {
                        SingletonMonoBehaviour<General.FadeManager>.Instance.SetColor(Color.white);
                        SingletonMonoBehaviour<General.FadeManager>.Instance.FadeIn(0.2f);
                    }
                })
                .AddTo(this);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator Initialize()
        {

            // Only EVENT mode uses event decks; every other mode lists the normal decks.
            DeckEdit.DeckEditDefine.DECK_TYPE deckType = SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.EVENT
                                                        ? DeckEdit.DeckEditDefine.DECK_TYPE.EVENT
                                                        : DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL;

            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);
            // The deck type is mapped back to the matching GAME_TYPE. The loading window stays
            // open until the data manager's coroutine finishes.
            yield return StartCoroutine(m_DataManager.Initialize(deckType == DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL
                                                                ? General.GAME_TYPE.NORMAL
                                                                : General.GAME_TYPE.EVENT));

            List<int> deckIds = GetDeckIds(deckType);

            // Ids keep the order returned by GetDeckIds, so the grid cell at position i shows the
            // i-th stored deck.
            var deckDataList = deckIds.Select(id => m_DataManager.GetDeckData(id, deckType)).ToList();

            m_GridManager.Initialize(deckDataList);
            // One frame passes after the grid cells are created before the loading window closes.
            yield return null;
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();

            // チュートリアルだったらチュートリアルマネージャにデータを渡す
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.TUTORIAL)
            {
                // The tutorial manager gets the position of the first usable deck, or -1 if the
                // grid has none.
                SingletonMonoBehaviour<DeckSelectTutorialManager>.Instance.Initialize(m_GridManager.GetPosIndexUsableDeck());
            }
            else if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CASUAL
                     || SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CPU)
            {
                // In casual and CPU modes the tutorial manager is started only when no deck is
                // usable, i.e. when pos is -1.
                int pos = m_GridManager.GetPosIndexUsableDeck();
                if(pos < 0) SingletonMonoBehaviour<DeckSelectTutorialManager>.Instance.Initialize(pos);
            }
        }

        /// <summary>
        /// デッキを選択した時
        /// </summary>
        /// <param name="deckID"></param>
        public void SelectDeck(int i_DeckID)
        {
            // The choice is written to PlayerPrefs before any branch runs, so every mode sees the
            // same stored deck id.
            m_DataManager.SelectDeck(i_DeckID);
            // These four modes leave through matchmaking; the grid cells are destroyed before the
            // fade-out starts.
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.TUTORIAL
                || SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.RANK
                || SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CASUAL
                || SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.EVENT)
            {
                //通常モード
                m_GridManager.UnLoad();
                GotoScene("Matching");
            }
            else if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.CPU)
            {
                //CPU戦
                SelectDeckCPUBattle(i_DeckID);
            }
            else if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.FRIEND)
            {
                //フレンド戦
                SelectDeckFriendBattle(i_DeckID);
            }
            else if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.ROOM)
            {
                //ルーム戦
                SelectDeckRoomBattle(i_DeckID);
            }
        }

        /// <summary>
        /// 選択されたデッキの構成枚数Dictionaryを取得
        /// </summary>
        /// <returns></returns>
        public Dictionary<CardColor, int> GetCardStructureDictionay(DeckEdit.UserDeckData i_Data)
        {
            return m_DataManager.GetCardStructureDictionay(i_Data);

        }

        /// <summary>
        /// BattleModeによって処理を変える
        /// </summary>
        /// <param name="battleMode"></param>
        private void SetupBattleHandler(General.GameDataManager.eBattleMode battleMode)
        {
            // Room battles listen to RoomManager. Every other mode that calls this (in Start, only
            // FRIEND) listens to FriendManager.
            if (battleMode == General.GameDataManager.eBattleMode.ROOM)
            {
                // Each handler is kept in a local so that the same delegate instance can be
                // removed on destroy; a newly created lambda would not match and the subscription
                // would stay.
                var startedHandler = CreateRoomBattleStartedHandler();
                var canceledHandler = CreateRoomBattleCanceledHandler();
                RoomManager.Instance.RoomBattleStart += startedHandler;
                RoomManager.Instance.RoomDeckSelectionCancel += canceledHandler;

                // Unsubscribing on destroy stops the singleton managers from calling into this
                // object after the scene has unloaded.
                this.OnDestroyAsObservable()
                    .Subscribe(_ =>
                    {
                        RoomManager.Instance.RoomBattleStart -= startedHandler;
                        RoomManager.Instance.RoomDeckSelectionCancel -= canceledHandler;
                    })
                    .AddTo(this);
            }
            else
            {
                var startedHandler = CreateFriendBattleStartedHandler();
                var canceledHandler = CreateFriendBattleCanceledHandler();
                FriendManager.Instance.BattleStarted += startedHandler;
                FriendManager.Instance.BattleCanceled += canceledHandler;

                this.OnDestroyAsObservable()
                    .Subscribe(_ =>
                    {
                        FriendManager.Instance.BattleStarted -= startedHandler;
                        FriendManager.Instance.BattleCanceled -= canceledHandler;
                    })
                    .AddTo(this);
            }
        }

        /// <summary>
        /// FooterControllerのボタンに登録するキャンセル処理
        /// </summary>
        /// <param name="battleMode"></param>
        /// <returns></returns>
        private UnityAction<string> GetFooterAction(General.GameDataManager.eBattleMode battleMode)
        {
            // Friend and room get a cancel action that receives the target scene name; any other
            // mode returns null and leaves the footer without one.
            if (battleMode == General.GameDataManager.eBattleMode.FRIEND)
            {
                //cancel friend
                return OnCancelFriendBattle;
            }
            else if (battleMode == General.GameDataManager.eBattleMode.ROOM)
            {
                //cancel room
                return OnCancelRoomBattle;
            }

            return null;
        }

        /// <summary>
        /// フレンド・ルーム戦かどうか
        /// </summary>
        /// <param name="battleMode"></param>
        /// <returns></returns>
        private bool IsDirectBattle(General.GameDataManager.eBattleMode battleMode)
        {
            return SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.FRIEND || SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.ROOM;
        }

        /// <summary>
        /// 戻るボタンを押した時の処理
        /// </summary>
        /// <param name="battleMode"></param>
        private void BackScene(General.GameDataManager.eBattleMode battleMode)
        {
            // Tutorial and rank return to "TopMenu"; casual, CPU and event return to "CasualMenu".
            // Friend and room first cancel with the server and then go to "TopMenu". Any other
            // mode does nothing.
            if (battleMode == General.GameDataManager.eBattleMode.TUTORIAL || battleMode == General.GameDataManager.eBattleMode.RANK)
            {
                this.GotoScene("TopMenu");
            }
            else if (battleMode == General.GameDataManager.eBattleMode.CASUAL || battleMode == General.GameDataManager.eBattleMode.CPU || battleMode == General.GameDataManager.eBattleMode.EVENT)
            {
                this.GotoScene("CasualMenu");
            }
            else if (battleMode == General.GameDataManager.eBattleMode.FRIEND)
            {
                this.OnCancelFriendBattle("TopMenu");
            }
            else if (battleMode == General.GameDataManager.eBattleMode.ROOM)
            {
                this.OnCancelRoomBattle("TopMenu");
            }
        }

        /// <summary>
        /// フレンドバトル開始時のデリゲート
        /// </summary>
        /// <returns></returns>
        private EventHandler CreateFriendBattleStartedHandler()
        {
            // Builds the battle data and moves to "Versus", then clears the pending friend request
            // info.
            return (sender, args) =>
            {
                SetupCommonTaskStartedHandler();

                SingletonMonoBehaviour<Friend.FriendBattleRequestReceiver>.Instance.ResetFriendRequestInfo();
            };
        }

        /// <summary>
        /// フレンド戦キャンセル時のデリゲート
        /// </summary>
        /// <returns></returns>
        private EventHandler CreateFriendBattleCanceledHandler()
        {
            return (sender, args) =>
            {
                // The cancel event is ignored while FriendManager.AcceptedBattleId is set.
                if (FriendManager.Instance.AcceptedBattleId != null)
                {
                    return;
                }

                SingletonMonoBehaviour<Friend.FriendBattleRequestReceiver>.Instance.ResetFriendRequestInfo();
 
                SetupCommonTaskCanceledHandler();
            };
        }

        /// <summary>
        /// ルームバトル開始時のデリゲート
        /// </summary>
        /// <returns></returns>
        private EventHandler CreateRoomBattleStartedHandler()
        {
            return (sender, args) =>
            {
                SetupCommonTaskStartedHandler();
            };
        }

        /// <summary>
        /// ルームバトルキャンセル時のデリゲート
        /// </summary>
        /// <returns></returns>
        private EventHandler<RoomIdArgs> CreateRoomBattleCanceledHandler()
        {
            // The RoomIdArgs payload is not read; any room cancel leads to the same shared
            // handling.
            return (sender, args) =>
            {
                SetupCommonTaskCanceledHandler();
            };
        }

        private void SetupCommonTaskStartedHandler()
        {
            // Skips the event if a scene move or a friend cancel has already started, so that
            // "Versus" is not entered during another transition.
            if (m_MoveScene || m_FriendCancel)
            {
                return;
            }

            // 自分情報
            var myCardIds = General.DeckLoader.LoadDeckFromLocal(SingletonMonoBehaviour<General.GameDataManager>.Instance.DeckId);
            // The first argument is the millisecond component of the current time, a value from 0
            // to 999.
            var myStartInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, myCardIds);
            var myInit = myStartInfo.ToInitParam();
            myInit.turn = GameManager.Instance.IsMasterClient ? Battle.Turn.First : Battle.Turn.Second;
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Initialize(myInit);

            // 相手情報
            PlayerData opponent = GameManager.Instance.OpponentData;
            DeckInstance enemyDeck = opponent.Deck;
            List<CardID> enemyCardIds = new List<CardID>();
            // Each opponent card becomes a CardID whose flag is true when the same id is in the
            // opponent's GoldCards.
            foreach (var cardID in enemyDeck.GetCards())
            {
                enemyCardIds.Add(new CardID((uint)cardID, opponent.GoldCards.Contains(cardID)));
            }
            var otherStartInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, enemyCardIds);
            var otherInit = otherStartInfo.ToInitParam();
            otherInit.turn = GameManager.Instance.IsMasterClient ? Battle.Turn.Second : Battle.Turn.First;
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataOpponent.Initialize(otherInit);

            // The grid is unloaded before GotoScene, which sets m_MoveScene and so blocks repeated
            // start events.
            m_GridManager.UnLoad();
            GotoScene("Versus");
        }

        private void SetupCommonTaskCanceledHandler()
        {
            // When this client started the cancel, the own cancel path already moves scene, so no
            // dialog is shown here.
            if (m_IsCancel)
            {
                return;
            }
                        
            // If the waiting dialog is open, the cancel dialog is opened from the second action
            // registered on it before it is closed, so the two dialogs are not shown at once.
            if (m_Dialog.gameObject.activeSelf)
            {
                m_Dialog.SetAction(null, () =>
                {
                    OpenDialogCancel();
                });
                m_Dialog.Close();
            }
            else
            {
                OpenDialogCancel();
            }
        }

        /// <summary>
        /// プレイヤーデッキのリストを取得
        /// </summary>
        /// <returns></returns>
        private List<int> GetDeckIds(DeckEdit.DeckEditDefine.DECK_TYPE type)
        {
            List<int> ids = new List<int>();
            // NORMAL maps to UserDeckType.Normal; every other type maps to Event.
            UserDeckType userDeckType = type == DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL
                                       ? UserDeckType.Normal
                                       : UserDeckType.Event;
            IDecks decks = UserDataManager.Instance.LoadDecks(userDeckType);
            // Ids are collected in the stored order of the decks. An empty deck list gives an
            // empty list, and the grid then shows only empty and lock cells.
            for (int i = 0; i < decks.Decks.Count; ++i)
            {
                ids.Add(decks.Decks[i].DeckId);
            }
            return ids;
        }

        /// <summary>
        /// CPU戦のデッキを選択した時の処理
        /// </summary>
        /// <param name="i_DeckID"></param>
        private void SelectDeckCPUBattle(int i_DeckID)
        {
            // The loading window stays open until StartCpuGame calls back, on either success or
            // error.
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

            //CPU決定
            int cpu = RandomNumber.GetInt(1, 8);
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.CPU = cpu;

            //ターン決定
            bool playerFirst = RandomNumber.GetInt(0, 100) < 50 ? true : false;

            //修練の場
            var myCardIds = General.DeckLoader.LoadDeckFromLocal(i_DeckID);
            var myStartInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, myCardIds);
            var myInit = myStartInfo.ToInitParam();
            myInit.turn = playerFirst == true ? Battle.Turn.First : Battle.Turn.Second;
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataSelf.Initialize(myInit);

            //CPU
            var dummyCpuCardId = new List<CardID>();
            var cpuStartInfo = new Battle.Network.SyncBattleStartInfo(DateTime.Now.Millisecond, dummyCpuCardId);
            var cpuInit = cpuStartInfo.ToInitParam();
            cpuInit.turn = playerFirst == true ? Battle.Turn.Second : Battle.Turn.First;
            SingletonMonoBehaviour<Battle.BattleUserDataController>.Instance.UserDataOpponent.Initialize(cpuInit);

            // The network flag is turned off, which is the opposite of what Start sets for friend
            // and room battles.
            GameManager.Instance.Cleanup();
            GameManager.Instance.MageNetwork = false;

            // On an error the loading window closes and the message goes to ErrorLogging, and the
            // screen stays. On success the grid is unloaded and the fade to "Versus" begins before
            // the loading window closes.
            GameManager.Instance.StartCpuGame(i_DeckID, (exception) =>
            {
                if (exception != null)
                {
                    SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
                    SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(exception.Message);
                }
                else
                {
                    this.m_GridManager.UnLoad();
                    GotoScene("Versus");
                    SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
                }
            });
        }

        /// <summary>
        /// フレンド戦で対戦相手を選択していない状態でデッキを選択した時の処理
        /// </summary>
        /// <param name="i_DeckID"></param>
        private void SelectDeckFriendBattle(int i_DeckID)
        {
            // The waiting dialog stays open until a start event, a cancel event, an error or the
            // timeout below.
            m_Dialog.Open();

            FriendManager.Instance.SelectBattleDeck(
                i_DeckID,
                exception =>
                {
                    if (exception != null)
                    {
                        // An error cancels only if nothing else has started. m_FriendCancel is set
                        // before OnCancelFriendBattle runs, so its callback shows the cancel
                        // dialog instead of moving scene directly.
                        if (!m_MoveScene && !m_FriendCancel)
                        {
                            m_Dialog.Close();

                            m_FriendCancel = true;
                            this.OnCancelFriendBattle("TopMenu");
                        }
                    }
                    else
                    {
                        // 30秒後対戦キャンセル
                        Observable
                            .Timer(TimeSpan.FromSeconds(30.0))
                            .Take(1)
                            .Subscribe(_ =>
                            {
                                if (!m_MoveScene && !m_FriendCancel)
                                {
                                    m_Dialog.Close();

                                    m_FriendCancel = true;
                                    this.OnCancelFriendBattle("TopMenu");
                                }
                            })
                            .AddTo(this);
                    }
                }
            );
        }

        /// <summary>
        /// ルームバトルで対戦相手を選択していない状態でデッキを選択した時の処理
        /// </summary>
        /// <param name="i_DeckID"></param>
        private void SelectDeckRoomBattle(int i_DeckID)
        {
            // The dialog is closed here only on error. Otherwise the room start or cancel event
            // decides what happens next.
            m_Dialog.Open();
            RoomBattle.RoomBattleHelper.SetDeckId(
                RoomBattle.RoomBattleHelper.GetRoomId(),
                i_DeckID,
                exception =>
                {
                    Debug.Log(string.Format("[SetDeckId] RoomId : {0}/DeckId : {1}/Exception : {2}",
                        RoomBattle.RoomBattleHelper.GetRoomId(), i_DeckID, exception == null ? "null" : exception.Message));
                    if (exception != null)
                    {
                        m_Dialog.Close();
                        SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(exception.Message);
                    }
                }
            );
        }

        /// <summary>
        /// シーン遷移
        /// </summary>
        /// <param name="i_Scene"></param>
        private void GotoScene(string i_Scene)
        {
            // The flag is set before the fade starts, so events that arrive during the 0.2 second
            // fade already see that a scene move is under way.
            m_MoveScene = true;
            // The fade colour is white with alpha 0. The scene is loaded only in the fade-out's
            // completion callback.
            SingletonMonoBehaviour<General.FadeManager>.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
            SingletonMonoBehaviour<General.FadeManager>.Instance.FadeOut(0.2f, () =>
            {
                SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(i_Scene)
                    .Subscribe(__ => { })
                    .AddTo(this);
            });
        }

        /// <summary>
        /// フレンド戦を自発的にキャンセルする方のみ呼ぶ
        /// </summary>
        private void OnCancelFriendBattle(string i_Scene)
        {
            // Set before the request, so the cancel event the server may send back is ignored by
            // SetupCommonTaskCanceledHandler.
            m_IsCancel = true;

            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

            // cancelError is never checked; the local request info is reset and navigation follows
            // even if the server call failed.
            FriendManager.Instance.CancelBattleRequest(
                FriendManager.Instance.AcceptedBattleId,
                cancelError =>
                {
                    SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();

                    SingletonMonoBehaviour<Friend.FriendBattleRequestReceiver>.Instance.ResetFriendRequestInfo();

                    // If m_FriendCancel is already set (error or timeout path), the cancel dialog
                    // is shown and leads to "TopMenu". Otherwise, as with the back button or the
                    // footer, the method moves straight to i_Scene.
                    if (m_FriendCancel)
                    {
                        OpenDialogCancel();
                    }
                    else
                    {
                        this.GotoScene(i_Scene);
                    }

                    m_FriendCancel = true;
                }
            );
        }

        /// <summary>
        /// ルーム戦を自発的にキャンセルする方のみ呼ぶ
        /// </summary>
        private void OnCancelRoomBattle(string i_Scene)
        {
            // Unlike the friend path, a failed room cancel reports the error and stays on this
            // screen without moving scene.
            m_IsCancel = true;

            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

            RoomManager.Instance.CancelDeckSelection(
                RoomManager.Instance.RoomId,
                (cancelError) =>
                {
                    SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
                    if (cancelError != null)
                    {
                        SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(cancelError.Message);
                        return;
                    }

                    this.GotoScene(i_Scene);
                }
            );
        }

        private void OpenDialogCancel()
        {
            // The shared OK dialog is used, and its second action sends the player to "TopMenu".
            var dialog = SingletonMonoBehaviour<General.CommonDialogManager>.Instance.DialogOK;

            dialog.SetAction(null, () =>
            {
                this.GotoScene("TopMenu");
            });

            dialog.SetInfo(DeckSelectDefine.TEXT_TITLE_DIALOG, DeckSelectDefine.TEXT_MESSAGE_DIALOG);
            dialog.Open(General.CommonDialogOK.ButtonType.CLOSE);
        }
    }
}
