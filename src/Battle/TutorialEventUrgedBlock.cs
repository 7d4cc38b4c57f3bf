/*
 * Shows tutorial text while pointing a Block cursor at one of the player's units. It also enables
 * the matching button on the block command window with its raycast turned off. Entry resolves the
 * unit from Field.Units[Param1] and the window from BattleObjects. Start locks the hand, places
 * the cursor, enables the button for Param1 and disables its raycast; Actis waits for IsEnd; End
 * turns the raycast back on and returns true. Exec finishes early when the battle phase is End,
 * and Leave hides the cursor if CursorClear is set.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// ブロックを促す演出
    /// </summary>
    public class TutorialEventUrgedBlock : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;
        private Unit m_Unit = null ;
        /// <summary>
        /// Looked up in Entry and reused by both Start and End, so the same window has its raycast
        /// turned off and then back on.
        /// </summary>
        private BlockCommandController m_BlockWindow = null ;

        // コンストラクタ
        public TutorialEventUrgedBlock(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry()
        {
            m_Unit = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1] ;
            m_BlockWindow = BattleObjects.Get<BlockCommandController>( EObject.BlockCommandWindow ) ;
            return true ;
        }
        // 動作時処理
        protected override bool Exec() { return Battle.Server.BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.End || Direction() ; }
        // 抜け時処理
        protected override bool Leave()
        {
            if( m_Event.CursorClear ){ SingletonMonoBehaviour<TutorialController>.Instance.HideCursor() ; }
            return true ;
        }

        // ==================================================================================================================================

        /// <summary>
        /// 演出処理
        /// </summary>
        private bool Direction()
        {
            switch( m_DirectionState )
            {
                case EDirectionState.Start:
                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , m_Event.Text != string.Empty ) ;
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal( true ) ;
                    SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.Block , m_Unit.UI.gameObject ) ;
                    // Param1 serves both as the unit index and as the button index passed to the
                    // window.
                    m_BlockWindow.TutorialButtonEnable( m_Event.Param1 ) ;
                    // The raycast is off only while the text is shown; End restores it by passing
                    // true.
                    m_BlockWindow.TutorialButtonRaycastEnable( m_Event.Param1 , false ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.End ; }
                    break;

                case EDirectionState.Urged:
                    break;

                case EDirectionState.End:
                    m_BlockWindow.TutorialButtonRaycastEnable( m_Event.Param1 , true ) ;
                    return true ;
            }
            return false ;
        }

        // ==================================================================================================================================

        // 演出ステート
        private enum EDirectionState
        {
            Start ,     // 開始
            Actis ,
            Urged ,
            End ,       // 終了
        }
    }
}
