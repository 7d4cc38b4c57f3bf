/*
 * Runs the main phase. Each frame it watches the turn timer, and once the time limit passes it
 * either ends the player's own turn or, on the opponent's turn with the connection up, asks the
 * listener to check the rival's connection. Entry clears m_IsTurnEnd, and both paths set it, so
 * the timeout acts once per entry. The phase advances only after OnTurnEnd() asks for the turn end
 * phase.
 */
using UnityEngine;
using System;
using System.Linq;
using General;
using Battle.Server;

namespace Battle
{
    public sealed class BattleMainPhaseTask : BattleTaskBase
    {
        public override TaskChangeRequest OwnTask
        {
            get
            {
                return TaskChangeRequest.ToMainPhase;
            }
        }

        private bool m_IsTurnEnd;
        public bool IsTurnEnd { get { return m_IsTurnEnd; } }

        void Awake()
        {
        }

        protected override void Start()
        {
            base.Start();
        }

        void Update()
        {
            if( m_IsTurnEnd == false )
            {
                if( UITurnEndChecker.Instance.IsTimeLimit() == true )
                {
                    if( BattleContext.Instance.IsSelfTurn() == true )
                    {
                        this.OnTurnEnd( true );
                    }
                    else
                    {
                        // If the connection is down nothing is set, so the timeout check repeats
                        // on the next frame.
                        if( Server.BattleServer.Instance.ConnectionCheck.IsConnection == true )
                        {
                            this.OnOpponentTurnEnd();
                        }
                    }
                }
            }
        }

        private TaskChangeRequest taskChangeRequest;

        public override void Entry()
        {
            this.taskChangeRequest = TaskChangeRequest.Keep;
            m_IsTurnEnd = false;
        }

        public override void Leave()
        {
        }

        public void OnTurnEndButtonDown()
        {
            this.OnTurnEnd( false );
        }

        /// <summary>
        /// isTimeLimit picks which Actis window plays. The turn end and the remaining centiseconds
        /// are sent only while it is still the player's own turn, and the button and auto-attack
        /// are turned off in either case.
        /// </summary>
        private void OnTurnEnd( bool isTimeLimit )
        {
            m_IsTurnEnd = true;

            if (isTimeLimit == true)
            {
                ActisWindowController.Instance.Play(ActisWindowController.Timing.LimitOver);
            }
            else
            {
                ActisWindowController.Instance.Play(ActisWindowController.Timing.TurnEnd);
            }

            if ( BattleContext.Instance.IsSelfTurn() == true )
            {
               BattleServer.Instance.Sender.SendTurnEnd( UITurnEndChecker.Instance.RemainingCentiSecond );
            }
            UITurnEndChecker.Instance.SetButtonActive( false );
			BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack).Hide();
		}

        private void OnOpponentTurnEnd()
        {
            m_IsTurnEnd = true;

            BattleServer.Instance.Listener.RivalConnectionCheck(
                BattleContext.Instance.PlayerOpponent.PlayerInfo.Index,
                Server.ConnectionCheck.RivalConnection.EType.TurnEnd
            );
        }

        /// <summary>
        /// This parameterless overload is the only place the phase request changes. It is separate
        /// from the private OnTurnEnd(bool), which only sends and updates the UI.
        /// </summary>
        public void OnTurnEnd()
        {
            this.taskChangeRequest = TaskChangeRequest.ToTurnEndPhase;
        }

        public override TaskChangeRequest GetTaskChangeRequest()
        {
            return this.taskChangeRequest;
        }
    }
}
