/*
 * Starts a new turn. Entry stores the progress and both players' parameters, shows the local hand
 * mask only on the opponent's turn and sets each player's turn icon. Exec drives a state machine
 * one step per call: it plays the turn-change direction and waits for it. On the local player's
 * turn it then plays the turn-start Actis and a voice. Finally it unlocks hand movement and the
 * turn-end button.
 */
using Battle.Server;

namespace Battle
{
    /// <summary>
    /// ターン開始
    /// </summary>
    public class BattleActionTurnStart : BaseBattleAction
    {
        /// <summary>
        /// On the opponent's turn the sequence is Start, TurnChangeWait, End; ActisWait is used
        /// only on the local player's turn.
        /// </summary>
        private enum EDirectionState
        {
            Start = 0,
            TurnChangeWait,
            ActisWait,
            End,
        }
        private EDirectionState m_DirectionState;
        private TurnChangeUIController m_TurnChangeUI;

        private ActionInfoTurnStart m_Info;
        public BattleActionTurnStart(ActionInfoTurnStart info)
        {
            m_Info = info;
            m_TurnChangeUI = BattleObjects.Get<TurnChangeUIController>(EObject.TurnChange);
        }

        protected override bool Entry()
        {
            SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
            // 進行状況の更新
            SingletonMonoBehaviour<BattleContext>.Instance.SetProgress(m_Info.ProgressInfo);

            // プレイヤーの情報更新
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate(m_Info.SelfPlayerInfo);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate(m_Info.OpponentPlayerInfo);

            // The mask is visible while it is not the local player's turn, so it is hidden when
            // IsSelfTurn is true.
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.HandMaskVisibleChange(!SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());

            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.SetTurnIconView(SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.SetTurnIconView(!SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());
            m_DirectionState = EDirectionState.Start;
            return true;
        }

        protected override bool Exec()
        {
            return Direction();
        }

        protected override bool Leave()
        {
            return true;
        }

        private bool Direction()
        {
            switch (m_DirectionState)
            {
                case EDirectionState.Start:
                    // ターン変更演出
                    if(SingletonMonoBehaviour<BattleContext>.Instance.Progress.Round == 10
                        && SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn == Turn.First)
                    {
                        m_TurnChangeUI.SetFinalRound();
                    }
                    m_TurnChangeUI.SetTurn(SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn);
                    // Any open window is closed as the turn-change direction begins.
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.CloseWindow(false);

                    m_DirectionState = EDirectionState.TurnChangeWait;
                    break;
                case EDirectionState.TurnChangeWait:
                    if (m_TurnChangeUI.IsDirectionEnd())
                    {
                        m_TurnChangeUI.OnEnd();

                        if (SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
                        {
                            //ターン獲得時Actis
                            SingletonMonoBehaviour<ActisWindowController>.Instance.Play(ActisWindowController.Timing.TurnStart);
                            m_DirectionState = EDirectionState.ActisWait;
                        }
                        else
                        {
                            m_DirectionState = EDirectionState.End;
                        }
                    }
                    break;
                case EDirectionState.ActisWait:
                    // The action stays in ActisWait, returning false, while the Actis window is
                    // still playing; the voice is played only afterwards.
                    if (SingletonMonoBehaviour<ActisWindowController>.Instance.IsPlay()) return false;

                    SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayVoice(GetVoiceId(SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf, SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent));
                    // ターンチェンジ後ボイス再生
                    m_DirectionState = EDirectionState.End;
                    break;
                case EDirectionState.End:
                    // Hand cards become movable, and the turn-end button active, only when the new
                    // turn is the local player's.
                    SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsMove(SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());
                    SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonActive(SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());
                    SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(false);
                    return true;
            }
            // Every state except End returns false, so Exec keeps being called until End is
            // reached.
            return false;
        }

        /// <summary>
        /// Compares the two players' LP to pick the turn-start voice. For example, 8 against 5
        /// gives kAdvantagedTurnStart, 5 against 8 gives kDisadvantagedTurnStart, and equal values
        /// give kTurnStart. It is only called with the local player as turnPlayer, because
        /// ActisWait is reached only on the local turn.
        /// </summary>
        private CharaVoiceManager.CueId GetVoiceId(PlayerController turnPlayer, PlayerController notTurnPlayer)
        {
            var turnPlayerLp = turnPlayer.PlayerInfo.Lp;
            var notTrunPlayerLp = notTurnPlayer.PlayerInfo.Lp;

            CharaVoiceManager.CueId id = CharaVoiceManager.CueId.kTurnStart;

            if (turnPlayerLp == notTrunPlayerLp)
                id = CharaVoiceManager.CueId.kTurnStart;
            else if (turnPlayerLp > notTrunPlayerLp)
                id = CharaVoiceManager.CueId.kAdvantagedTurnStart;
            else
                id = CharaVoiceManager.CueId.kDisadvantagedTurnStart;
            return id;
        }
    }

}
