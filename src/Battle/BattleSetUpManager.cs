/*
 * Prepares a battle before its scene opens. It fills both players' entries in the shared
 * BattleData from replay logs, tutorial data, CPU tables or network player data. It then loads
 * every resource component on one persistent object and loads the Battle scene. Update runs a
 * small state machine in which the first frame fills the player data and starts the Load
 * coroutine, and later frames do nothing. Player data must be filled before loading starts,
 * because card image loading reads both players' deck lists from BattleData.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Managers;
using General;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// Takes its resource components from a GameObject found by name in Awake, so that object must
    /// exist in the scene before this component wakes.
    /// </summary>
    public class BattleSetupManager : MonoBehaviour
    {
        // ステート
        private enum State
        {
            /// <summary>
            /// Init lasts one frame only. Load is set just before the coroutine starts, so Init's
            /// work never repeats.
            /// </summary>
            Init,
            Load,
            End,
        }

        // ベースオブジェクトのパス
        private static readonly string ObjPath_Resources = "BattleResources";

        // デバッグリソースのパス
        private static readonly string ResPath_DebugAssetName = "Prefabs/Battle/BattleDebug/DebugResources.prefab.asset";
        private static readonly string ResPath_DebugPrefabName = "DebugResources";
        // チュートリアルリソースのパス
        private static readonly string ResPath_TutorialAssetName = "Prefabs/Battle/Tutorial/TutorialResources.prefab.asset";
        private static readonly string ResPath_TutorialPrefabName = "TutorialResources";

        private State               m_State;    // ステート
        /// <summary>
        /// Holds every resource component and is later kept alive across the scene load, together
        /// with any debug or tutorial objects parented under it.
        /// </summary>
        private GameObject          m_Object;

        private BattleResource      m_Battle;
        private ElementResource     m_Element;
        private SpecialEffectResource m_SpecialEffect;
        private TextureResources  m_Texture;
        private MeshResources  m_Mesh;
        private MaterialResources m_Material;
        private AtlasSpritesManager m_Atlas;
        private CardResourcesManager m_Card;
        private DebugResource m_Debug;
        private TutorialResource m_Tutorial;

        /// <summary>
        /// Grows with one line per finished loading step, in completion order. Steps run in
        /// parallel can therefore appear in any order.
        /// </summary>
        private string m_Log;
        /// <summary>
        /// 初期化処理を行います.
        /// </summary>
        void Awake()
        {
            // The atlas cache is cleared and the loading window opened here in Awake, before the
            // first Update starts any loading.
            m_State = State.Init;
            m_Object = UnityEx.FindObject(ObjPath_Resources);
            TextureAtlasManager.Instance.ClearAll();
            // ローディング
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.LOADING);
        }

        void Update()
        {
            switch (m_State)
            {
                // 初期化
                case State.Init:
                    // Runs before the component lookups and the coroutine, so BattleData holds
                    // both players when LoadCard reads their deck lists.
                    ParameterSet();
                    m_Battle        = m_Object.GetComponent<BattleResource>();
                    m_Element       = m_Object.GetComponent<ElementResource>();
                    m_SpecialEffect = m_Object.GetComponent<SpecialEffectResource>();
                    m_Texture       = m_Object.GetComponent<TextureResources>();
                    m_Mesh          = m_Object.GetComponent<MeshResources>();
                    m_Material      = m_Object.GetComponent<MaterialResources>();
                    m_Atlas         = m_Object.GetComponent<AtlasSpritesManager>();
                    m_Card = m_Object.GetComponent<CardResourcesManager>();

                    // ステートを進める
                    m_State = State.Load;

                    // The coroutine, not Update, later sets the state to End, after the scene load
                    // has been requested.
                    StartCoroutine(Load());

                    break;

                // ロード中
                case State.Load:
                    // Intentionally empty: the coroutine drives all loading progress.
                    break;

                // 終了
                case State.End:
                    break;
            }
        }

        private void ParameterSet()
        {
            BattleData data = GameDataManager.Instance.BattleData;
            // Both turns are read before branching. The replay branch ignores them and takes turns
            // from the log instead.
            Turn myTurn = BattleUserDataController.Instance.UserDataSelf.Param.turn;
            Turn opponentTurn = BattleUserDataController.Instance.UserDataOpponent.Param.turn;

            var ud = UserDataManager.Instance;

            // Replays rebuild both players entirely from the recorded log and return early, so the
            // battle mode checks below are skipped.
            if (data.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
            {
                BattleLogData replayData = GameDataManager.Instance.BattleData.ReplayData;

                // Player 0 in the log is taken as this side and player 1 as the opponent.
                BattleLogData.LogDataPlayers.LogDataPlayer myPlayerReplay = replayData.Players.Players[0];
                BattleLogData.LogDataPlayers.LogDataPlayer opponentPlayerReplay = replayData.Players.Players[1];

                data.MyPlayer = new BattleData.BattlePlayer((Turn)replayData.InitParam.MyTurn, myPlayerReplay.PlayerName, myPlayerReplay.PlayerId,
                    myPlayerReplay.AgentId, myPlayerReplay.JokerCustomId, myPlayerReplay.JokerLv, myPlayerReplay.DeckName, myPlayerReplay.Deck, myPlayerReplay.GoldCards);

                // The opponent's turn comes from MyTurn: a MyTurn of 0 gives the opponent
                // Second, and any other value gives First.
                data.OpponentPlayer = new BattleData.BattlePlayer(replayData.InitParam.MyTurn == 0 ? Turn.Second : Turn.First, opponentPlayerReplay.PlayerName, opponentPlayerReplay.PlayerId,
                    opponentPlayerReplay.AgentId, opponentPlayerReplay.JokerCustomId, opponentPlayerReplay.JokerLv, opponentPlayerReplay.DeckName, opponentPlayerReplay.Deck, opponentPlayerReplay.GoldCards);

                return;
            }

            if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
            {
                TutorialData tuturialData = TutorialDataLoader.GetData(GameDataManager.Instance.SelectTutorialBattleNo);
                var myplayer = tuturialData.MyPlayer;
                var opplayer = tuturialData.OpPlayer;
                // 1 + n - 1 is just the tutorial number, so tutorial 2 reads CPU info entry 2.
                int cpuId = 1 + GameDataManager.Instance.SelectTutorialBattleNo - 1;

                // CPUデータ取得
                var cpuInfo = new CPUInfo(CPUInfoDB.GetInfo(cpuId));
                // The player's own tutorial deck comes from the CPU deck table, chosen by the
                // tutorial's UseDeckNo.
                var cpuDeck = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(tuturialData.MyPlayer.UseDeckNo));
                var cpuDeckOp = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(cpuInfo.DeckId));

                // Both decks pass through Tumikomi, so the cards listed in each player's
                // StowageCard are moved to the top.
                var setMyDeck = Tumikomi(cpuDeck.CardIds.Select(id => (int)id.Val).ToList(), myplayer);
                var setOpDeck = Tumikomi(cpuDeckOp.CardIds.Select(id => (int)id.Val).ToList(), opplayer);

                // The player id is the turn value cast to int. Agent 1, joker 0 and level 0 are
                // fixed, and no gold cards are set.
                data.MyPlayer = new BattleData.BattlePlayer(myTurn, ud.User.Name, (int)myTurn, 1, 0, 0,
                    "スターターデッキ",
                    setMyDeck, new List<int>() );

                data.OpponentPlayer = new BattleData.BattlePlayer(opponentTurn, cpuInfo.Name, (int)opponentTurn, cpuInfo.CharacterId, cpuInfo.JokerCustomId, cpuInfo.JokerLv,
                    cpuDeckOp.Name,
                    setOpDeck, new List<int>());
            }
            else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.CPU
                || (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.NO_SELECT && !GameManager.Instance.MageNetwork)
                || GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.LOCAL_CPU)
            {
                var types = UserDeckType.Normal;
                var myDeckType = UserDataManager.Instance.LoadDeck(types, GameDataManager.Instance.DeckId);

                IUserInventory Invendont = UserDataManager.Instance.Inventory;
                var ids = myDeckType.Cards;
                var myDeck = new uint[40];
                var list = new List<int>();
                for (int i = 0; i < ids.Count; i++)
                {
                    myDeck[i] = (uint)ids[i];

                    int cardid = (int)myDeck[i];
                    IUserCard userCard = null;
                    userCard = Invendont.LoadCard(cardid);
                    // Gold-enabled cards are collected without duplicates, so two copies of one
                    // gold card add its id once.
                    if (userCard.IsGoldEnabled)
                    {
                        if (!list.Contains(cardid))
                        {
                            list.Add(cardid);
                        }
                    }
                }
                // 5 + CPU - 1, so CPU level 1 reads entry 5 and level 3 reads entry 7.
                int cpuId = 5 + BattleUserDataController.Instance.CPU - 1;

                var cpuInfo = new CPUInfo(CPUInfoDB.GetInfo(cpuId));
                var cpuDeck = new CPUDeckInfo(CPUDeckInfoDB.GetInfo(cpuInfo.DeckId));
                // The joker level is looked up from the user's joker abilities, using the deck's
                // agent id and joker ability id.
                data.MyPlayer = new BattleData.BattlePlayer(myTurn, ud.User.Name, (int)myTurn, myDeckType.AgentId, myDeckType.JokerAbilityId, ud.JokerAbilities.LoadJoker(myDeckType.AgentId, myDeckType.JokerAbilityId).Level,
                    myDeckType.Name, myDeckType.Cards.Select(num => num).ToList(), list);

                data.OpponentPlayer = new BattleData.BattlePlayer(opponentTurn, cpuInfo.Name, (int)opponentTurn, cpuInfo.CharacterId, cpuInfo.JokerCustomId, cpuInfo.JokerLv,
                    cpuDeck.Name, cpuDeck.CardIds.Select(id => (int)id.Val).ToList(), new List<int>());
            }
            else
            {
                // Any other mode takes both players, including decks and gold lists, from
                // GameManager's network player data.
                PlayerData self = GameManager.Instance.MyData;
                PlayerData enemy = GameManager.Instance.OpponentData;
                data.MyPlayer = new BattleData.BattlePlayer(myTurn, self.Name, (int)myTurn, self.JokerId, self.CustomId, self.JokerLevel,
                    self.Deck.Name, self.Deck.GetCards(), self.GoldCards);

                data.OpponentPlayer = new BattleData.BattlePlayer(opponentTurn, enemy.Name, (int)opponentTurn, enemy.JokerId, enemy.CustomId, enemy.JokerLevel,
                    enemy.Deck.Name, enemy.Deck.GetCards(), enemy.GoldCards);
            }
        }
        /// <summary>
        /// デッキをならべかえて して返す
        /// </summary>
        List<int> Tumikomi(List<int> deck, InitializePlayer player)
        {
            // Works on a copy, so the input list is left unchanged. Example: deck [10,20,30,40]
            // with StowageCard [2,0] marks slots 2 and 0, leaving [0,20,0,40] and collecting
            // [30,10]. Removing zeros gives [20,40], and the final deck is [30,10,20,40].
            List<int> newDeck = new List<int>();
            newDeck.AddRange(deck);
            List<int> addDeck = new List<int>();
            for(int i = 0; i < player.StowageCard.Count; ++i)
            {
                int add = deck[player.StowageCard[i]];
                addDeck.Add(add);
                // 0 marks a slot for removal, so any card id already 0 in the deck is dropped as
                // well.
                newDeck[player.StowageCard[i]] = 0;
            }

            for(int i = 0; i < newDeck.Count; ++i)
            {
                if(newDeck[i] == 0)
                {
                    newDeck.RemoveAt(i);
                    // Steps back after RemoveAt, because the next element has shifted into slot i
                    // and still needs checking.
                    i--;
                }
            }

            // Stowed cards go to the front in StowageCard order, not in their original deck order.
            newDeck.InsertRange(0, addDeck);
            return newDeck;
        }

        /// <summary>
        /// 読み込み関数.
        /// </summary>
        IEnumerator Load()
                {
            m_Log = "Load Start\n";
                               
            // Materials load alone and finish first, before the parallel group below starts.
            yield return StartCoroutine(m_Material.Load(() =>
            {
                m_Log += "LoadEnd Material\n";
            }));

            // Merge runs the atlas, battle, element, special-effect, texture, mesh and card loads
            // together. StartAsCoroutine waits until all of them complete.
            yield return Observable.FromCoroutine(() => m_Atlas.Load(() =>
            {
                m_Log += "LoadEnd Atlas\n";
            })).Merge( 
                Observable.FromCoroutine(() => m_Battle.Load(() =>
                    {
                        m_Log += "LoadEnd Battle\n";
                    })),
                Observable.FromCoroutine(() => m_Element.Load(() =>
                {
                    m_Log += "LoadEnd Element\n";
                })),
                Observable.FromCoroutine(() => m_SpecialEffect.Load(() =>
                {
                    m_Log += "LoadEnd SpecialEffect\n";
                })),
                Observable.FromCoroutine(() => m_Texture.Load(() =>
                {
                    m_Log += "LoadEnd Texture\n";
                })),
                Observable.FromCoroutine(() => m_Mesh.Load(() =>
                {
                    m_Log += "LoadEnd Mesh\n";
                })),
                Observable.FromCoroutine(() => LoadCard(() =>
                {
                    m_Log += "LoadEnd Card\n";
                }))
                ).StartAsCoroutine();
            
            // Runs after the parallel group, so tutorial resources load only once the base
            // resources are ready.
            yield return StartCoroutine(LoadDynamic(() =>
            {
                m_Log += "LoadEnd Dynamic\n";
            }));

            m_Log += "All Load End\n";
            // LoadScene is called before the state is set to End, once every load step above has
            // finished.
            LoadScene();

            // 終了ステート
            m_State = State.End;
        }

        private IEnumerator LoadCard(UnityEngine.Events.UnityAction callBack)
        {
            // The two decks load one after the other, this player's deck first.
            yield return StartCoroutine(LoadPlayerDeck(GameDataManager.Instance.BattleData.MyPlayer.DeckCards));
            yield return StartCoroutine(LoadPlayerDeck(GameDataManager.Instance.BattleData.OpponentPlayer.DeckCards));
            if (callBack != null) callBack();
            yield break;
        }

        private IEnumerator LoadPlayerDeck(List<int> cardList)
        {
            List<ICard> cards = new List<ICard>();
            for (int i = 0; i < cardList.Count; ++i)
            {
                CardID id = new CardID((uint)cardList[i],false);//控えカードはどうせ金じゃないし
                cards.Add(BaseCardInfoDB.GetInfo(id));
            }
            // Card images load first, then unit images, with empty completion callbacks for both.
            yield return StartCoroutine(m_Card.LoadCardImages(cards, () => { }));
            yield return StartCoroutine(m_Card.LoadUnitImages(cards, () => { }));
        }

        /// <summary>
        /// 追加読み込み関数.
        /// </summary>
        IEnumerator LoadDynamic(UnityEngine.Events.UnityAction callBack)
        {
            // Only tutorial battles load extra resources here. Every other mode goes straight to
            // the callback.
            if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
            {
                m_Log += "Tutorial create \n";
                yield return StartCoroutine(LoadTutorial());
                
            }

            if (callBack != null) callBack();
            yield break;
        }
        
        /// <summary>
        /// デバッグビルドのみ使用するシステム用リソース読み込み
        /// </summary>
        private IEnumerator LoadDebug()
        {
            // Both names are lowercased before the AssetLoader lookup.
            var assetName = ResPath_DebugAssetName.ToLower();
            var prefabName = ResPath_DebugPrefabName.ToLower();

            yield return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<GameObject>(assetName, prefabName)
                .StartAsCoroutine(res =>
                {
                    var newObj = Instantiate(res);
                    // Parenting under m_Object keeps the instance alive with it across the scene
                    // load.
                    newObj.transform.SetParent(m_Object.transform);
                    m_Debug = newObj.GetComponent<DebugResource>();
                });


            // m_Debug is assigned in the callback of the previous yield, which has to finish
            // before this line uses it.
            yield return StartCoroutine(m_Debug.Load(() =>
            {
                m_Log += "LoadEnd Debug\n";
            }));

            yield return ResourceManager<BattleResource.ERes, GameObject>.GetLoad(BattleResource.ERes.Debug_Command).StartAsCoroutine();
        }

        /// <summary>
        /// チュートリアル用リソース読み込み
        /// </summary>
        private IEnumerator LoadTutorial()
        {
            var assetName = ResPath_TutorialAssetName.ToLower();
            var prefabName = ResPath_TutorialPrefabName.ToLower();

            yield return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<GameObject>(assetName, prefabName)
                .StartAsCoroutine(res =>
                {
                    var newObj = Instantiate(res);
                    newObj.transform.SetParent(m_Object.transform);
                    m_Tutorial = newObj.GetComponent<TutorialResource>();
                });

            // m_Tutorial is set in the callback of the previous yield, so that asset must have
            // loaded before this line runs.
            yield return StartCoroutine(m_Tutorial.Load(() =>
            {
                m_Log += "LoadEnd Tutorial\n";
            }));
            yield return ResourceManager<BattleResource.ERes, GameObject>.GetLoad(BattleResource.ERes.TutorialCtrl).StartAsCoroutine();
        }

        /// <summary>
        /// バトルのシーンをロードする.
        /// </summary>
        void LoadScene()
        {
            // Keeps the resources object, and everything parented under it, when the Battle scene
            // replaces this one.
            DontDestroyOnLoad(m_Object);

            // AddTo(this) ties the subscription to this component, so it is disposed when this
            // component is destroyed.
            SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Battle", false)
                .Subscribe()
                .AddTo(this);
        }
    }
}
