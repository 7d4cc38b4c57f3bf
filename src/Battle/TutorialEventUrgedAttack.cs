/*
 * Shows tutorial text, then points a cursor at one of the player's own units and waits until that
 * unit is no longer moving. Entry fixes the unit from Field.Units[Param1]. Start locks the hand
 * and sets FunctionLockController.UnitPermit to Param1. Actis adds the UnitAttack cursors once the
 * text ends. Urged polls Unit.IsMove; when it is false, Urged releases the hand lock, resets
 * UnitPermit to -1, hides the cursor if CursorClear is set and returns true. Exec finishes early
 * when the battle phase is End.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// ユニットの攻撃を促す演出
    /// </summary>
    public class TutorialEventUrgedAttack : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;
        /// <summary>
        /// Resolved once in Entry, so Urged keeps watching the same unit object even if the field
        /// list changes afterwards.
        /// </summary>
        private Unit m_Unit = null ;

        // コンストラクタ
        public TutorialEventUrgedAttack(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry() { m_Unit = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1] ; return true ; }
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
                    // The same Param1 index both picks m_Unit and is written as the permitted
                    // unit.
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitPermit = m_Event.Param1 ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() )
                    {
                        // The tracking cursor follows the unit's BpFrame, and SetCursor then
                        // places the same UnitAttack resource at Vector2.zero.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.UnitAttack , m_Unit.UI.BpFrame.gameObject , true ) ;
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursor( TutorialResource.ERes.UnitAttack , Vector2.zero ) ;
                        m_DirectionState = EDirectionState.Urged ;
                    }
                    break ;

                case EDirectionState.Urged:
                    // Polled from the first Urged call onward; if the unit is already not moving
                    // then, the event completes in that call.
                    if( m_Unit.IsMove == false ) 
                    {
                        m_DirectionState = EDirectionState.End ;
                        SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease() ;
                        // -1 is the value written when the permit is lifted, the same as in the
                        // End case.
                        SingletonMonoBehaviour<FunctionLockController>.Instance.UnitPermit = -1 ;
                        // When CursorClear is set, the cursor is hidden here as well as in Leave.
                        if( m_Event.CursorClear ){ SingletonMonoBehaviour<TutorialController>.Instance.HideCursor() ; }
                        return true ;
                    }
                    break ;

                case EDirectionState.End:
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease() ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitPermit = -1 ;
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
