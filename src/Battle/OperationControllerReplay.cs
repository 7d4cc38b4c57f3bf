/*
 * Operation controller for replay playback. Init builds a CommandData from the replay data held by
 * GameDataManager, then loads the replay controller resource. When it arrives, Init attaches it
 * under the canvas and moves the status button, card detail, cemetery window, their timers and the
 * option object under the replay's own containers; UniRx AddTo ties that subscription to this
 * component. Start locks the hand, field and turn-end button. UnLock never unlocks the hand or
 * field again, the hand lock variants only resize the window, and the other window and cemetery
 * operations do nothing. GetCommnad and DisConnectionCommand look up recorded commands by timing
 * and player index.
 */
using UnityEngine;
using Battle.Replay;
using General;
using UniRx;
using static Battle.BattleResource;

namespace Battle
{
    public class OperationControllerReplay : OperationControllerBase
    {
        /// <summary>
        /// Child names looked up under the loaded replay root; if one is missing, FindChild returns
        /// null and the GetComponent call that follows throws.
        /// </summary>
        private static readonly string ObjPath_BaseTouchArea = "BaseTouchArea";
        private static readonly string ObjPath_Windows = "Windows";
        private static readonly string ObjPath_CardDetail = "CardDetail";
        private static readonly string ObjPath_Menu = "Menu";
        /// <summary>
        /// These are assigned only inside the resource subscription callback in Init, so they stay
        /// null until that callback has run.
        /// </summary>
        private SelfHandWindowSwitchController m_HandWindow = null;
        private Transform m_RootObject = null;
        private Battle.Replay.ReplayBaseTouchAreaController m_BaseTouchArea = null;
        private Battle.Replay.ReplayWindowsController m_Windows = null;
        private Battle.Replay.ReplayCardDetailController m_CardDetail = null;
        private Battle.Replay.ReplayMenuController m_Menu = null;
        /// <summary>
        /// Built by LoadReplay at the start of Init; BaseData and GetCommnad read it.
        /// </summary>
        private CommandData m_CommandData;
        public Battle.Replay.ReplayBaseTouchAreaController BaseTouchArea { get { return m_BaseTouchArea; } }
        public Battle.Replay.ReplayMenuController Menu { get { return m_Menu; } }


        protected override void Init()
        {
            // Runs before the resource request, so the command data is ready even before the
            // replay UI exists.
            LoadReplay();

            // リプレイ用コントローラ読み込み
            ResourceManager<ERes, GameObject>
                .GetLoad(ERes.ReplayCtrl)
                .Subscribe(res =>
            {
                // 親を設定
                m_RootObject    = UnityEx.CreateAddChild(BattleObjects.Get(EObject.Canvas), res, true).transform;
                // Moves the replay root to LayerMenu's sibling index, which shifts LayerMenu one
                // place later, so the replay UI draws just beneath the menu layer.
                m_RootObject.SetSiblingIndex(BattleObjects.Get<Transform>(EObject.LayerMenu).GetSiblingIndex());

                m_HandWindow        = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
                m_BaseTouchArea     = m_RootObject.FindChild(ObjPath_BaseTouchArea).GetComponent<Battle.Replay.ReplayBaseTouchAreaController>();
                m_Windows           = m_RootObject.FindChild(ObjPath_Windows).GetComponent<Battle.Replay.ReplayWindowsController>();
                m_CardDetail        = m_RootObject.FindChild(ObjPath_CardDetail).GetComponent<Battle.Replay.ReplayCardDetailController>();
                m_Menu              = m_RootObject.FindChild(ObjPath_Menu).GetComponent<Battle.Replay.ReplayMenuController>();

                // SetParent with its default worldPositionStays keeps each moved object's world
                // position under its new parent.
                BattleObjects.Get<Transform>(EObject.SystemStatusButton).SetParent(m_BaseTouchArea.transform);
                BattleObjects.Get<Transform>(EObject.CardDetail).SetParent(m_CardDetail.transform);
                BattleObjects.Get<Transform>(EObject.CardDetailTimer).SetParent(m_CardDetail.transform);
                BattleObjects.Get<Transform>(EObject.CemeteryWindow).SetParent(m_Windows.transform);
                BattleObjects.Get<Transform>(EObject.CemeteryTimer).SetParent(m_Windows.transform);
                BattleObjects.Get<Transform>(EObject.Option).SetParent(m_Menu.transform);
                }).AddTo(this);
         }

        //MainBattleSequenceのStart処理内に入ると処理がおかしくなるためここに入れました
        private void Start()
        {
            // The hand and field are locked once at startup; UnLock in this class never unlocks
            // them, so they stay locked for the whole replay.
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(true);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(false);           
        }

        /// <summary>
        /// 入力を不能状態にする
        /// </summary>
        public override void Lock()
        {
            // タイマーを一旦止める
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerStop();
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(true);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.AlignCards();  // HandLockでなく単体で呼ぶのは、AlignCards()内でロック解除を見ているため
            SingletonMonoBehaviour<UITargetCursorManager>.Instance.Hide();
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.CpLarge.OnCardDragCPAnimationEnd();
        }

        /// <summary>
        /// 入力を可能状態にする
        /// </summary>
        public override void UnLock()
        {
            // タイマーを再開させる
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerResume();
            // Unlike the battle controller, the hand and field stay locked, while the turn-end
            // button gets its raycasts back even though Start turned them off.
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(true);
        }


        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public override void CloseWindow(bool isCemeteryClose = false)
        {
        }


        /// <summary>
        /// 手札カードを見れないようにする 
        /// デフォルトは全て隠す(Normalになる)
        /// </summary>
        public override void HandLock(bool isCardDetailLock = true)
        {
        }


        /// <summary>
        /// 最小表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockNormal(bool isCardDetailLock = true)
        {
            // Only resizes the window: there is no HandLock call, so the window stays visible and
            // no lock flag is recorded.
            m_HandWindow.LargeToNormal();
        }


        /// <summary>
        /// 中程度の表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockLarge(bool isCardDetailLock = true)
        {
            m_HandWindow.HandWindowNormalToLarge();
        }


        /// <summary>
        /// 手札を隠す ※最大表示
        /// </summary>
        public override void HandLockTriggerZone(bool isCardDetailLock = true)
        {
            m_HandWindow.TriggerZoneSmallToLarge();
        }


        /// <summary>
        /// 手札見れるようにする
        /// </summary>
        public override void HandLockRelease()
        {
        }

        public override void CemeteryButtonLock()
        {
        }

        public override void CemeteryButtonUnLock()
        {
        }

        /// <summary>
        /// 手札表示がロックされているか
        /// </summary>
        public override bool IsHandLock()
        {
            // Always false, so callers never treat the replay hand or card detail as locked.
            return false;
        }

        /// <summary>
        /// 詳細表示がロックされているか
        /// </summary>
        public override bool IsCardDetailLock()
        {
            return false;
        }

        public BattleLogData BaseData
        {
            get
            {
                // Read from the CommandData built from the replay data in Init.
                return m_CommandData.BaseData;
            }
        }

        private void LoadReplay()
        {
            m_CommandData = new CommandData(SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.ReplayData);
        }

        public BattleLogData.LogDataCommands.LogDataCommand GetCommnad(CommandData.Timing timing, int playerIndex)
        {
            // Always passes true as the third argument to CommandData.GetCommand.
            return m_CommandData.GetCommand(timing, playerIndex, true);
        }

        public void DisConnectionCommand()
        {
            // Player 0 is tried first, then player 1; the first one with a recorded DisConnection
            // command is used.
            int PlayerIndex = 0;
            var CommandStopWatch = GetCommnad(CommandData.Timing.DisConnection, PlayerIndex);
            //切断コマンドを見つからなかったら相手側も見る
            if (CommandStopWatch == null)
            {
                PlayerIndex = 1;
                CommandStopWatch = GetCommnad(CommandData.Timing.DisConnection, PlayerIndex);
                if(CommandStopWatch == null)
                {
                    // Neither side has a disconnection command, so this only logs and returns
                    // without notifying the listener.
                    Debug.Log("切断ではない");
                    return;
                }
            }

            // In NetworkEventSender, the same listener call receives the sender's own index, the
            // disconnected player and the remaining seconds; here those slots get the found player
            // index, Parameters[0] and the command's Time.
            Battle.Server.BattleServer.Instance.Listener.OnDisConnectionResult(PlayerIndex, CommandStopWatch.Parameters[0], CommandStopWatch.Time);
        }
    }
}
