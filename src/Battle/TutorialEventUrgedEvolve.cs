/*
 * Shows tutorial text, then draws an arrow from one hand card to one of the player's units and
 * waits until that card stops moving. Param1 indexes the player's hand and Param2 indexes the
 * field units; both are resolved once in Entry. Start applies the large hand lock, permits only
 * that unit and that hand card, and turns unit attacks off. Actis sets up the arrow, the tracking
 * cursor and the range target once the text ends. Urged hides the cursor when the card's IsMove is
 * false, and End undoes every lock and returns true. Exec finishes early in the End battle phase.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// 手札のカードでユニットの進化を促す演出
    /// </summary>
    public class TutorialEventUrgedEvolve : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;
        private HandCardController m_Card = null ;
        private Unit m_Unit = null ;

        // コンストラクタ
        public TutorialEventUrgedEvolve(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry()
        {
            // Both indexes are read here, so every later step uses the card and unit that were
            // present at Entry.
            m_Card = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[m_Event.Param1] ;
            m_Unit = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param2] ;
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
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge( true ) ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitPermit = m_Event.Param2 ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.HandPermit = m_Event.Param1 ;
                    // Unit attacks stay off from Start until End, which writes true back.
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack = false ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() )
                    {
                        // The arrow runs from the card to the unit's UI object and uses the
                        // CardLarge_Drive resource.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTrackingArrow( TutorialResource.ERes.CardLarge_Drive ,m_Card.gameObject , m_Unit.UI.gameObject ) ;
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.CardLarge , m_Card.gameObject ) ;
                        // The range target is the RectTransform on the unit's
                        // UnitEvoluteAreaHandler. Passing true to GetComponentInChildren also
                        // searches inactive children.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetRangeTarget( TutorialResource.ERes.CardLarge , m_Unit.UI.GetComponentInChildren<UnitEvoluteAreaHandler>( true ) . GetComponent<RectTransform>() , TutorialResource.ERes.CardLarge_Drive ) ;
                        m_DirectionState = EDirectionState.Urged ;
                    }
                    break ;

                case EDirectionState.Urged:
                    // Polled from the first Urged call onward; a card that is already not moving
                    // ends the wait at once.
                    if( m_Card.IsMove == false ) 
                    {
                        // Hides the cursor without checking CursorClear, unlike Leave.
                        SingletonMonoBehaviour<TutorialController>.Instance.HideCursor() ;
                        m_DirectionState = EDirectionState.End ;
                    }
                    break ;

                case EDirectionState.End:
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease() ;
                    // Each permit goes back to -1 and UnitAttack goes back to true, whatever the
                    // values were before Start.
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitPermit = -1 ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.HandPermit = -1 ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack = true ;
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
