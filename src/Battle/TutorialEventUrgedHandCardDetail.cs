/*
 * Shows tutorial text above the other UI, then points at one hand card and waits for the player to
 * open its card detail view. Start moves the tutorial controller to the last sibling slot, shows
 * the text, locks the detail view against closing and adjusts the hand lock. Actis, once the text
 * ends, turns on the CardDetail function lock with only hand card Param1 permitted and a unit
 * permit of 100, and attaches the tap cursor. Urged polls IsOpen, and End resets both permits to
 * -1 and CardDetail to false. The close lock stays set until TutorialEventUrgedCardDetailClose
 * clears it.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// 手札のカード詳細表示を促す演出
    /// </summary>
    public class TutorialEventUrgedHandCardDetail : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;
        /// <summary>
        /// Fetched in Entry. Start uses it to set the close lock, and Urged uses it to detect the
        /// open view.
        /// </summary>
        private CardDetailController m_Detail = null ;

        // コンストラクタ
        public TutorialEventUrgedHandCardDetail(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry()
        {
            m_Detail = BattleObjects.Get<CardDetailController>( EObject.CardDetail ) ;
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
                    // 一番上に描画
                    Transform parent = SingletonMonoBehaviour<TutorialController>.Instance.transform ;
                    // In Unity UI, later siblings are drawn over earlier ones, so index childCount
                    // - 1 puts this transform last. With five siblings, it becomes index 4.
                    parent.SetSiblingIndex( parent.parent.childCount - 1 ) ;

                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , m_Event.Text != string.Empty ) ;
                    // Still true when this event finishes, because no step here resets it.
                    m_Detail.SetIsCloseLock( true ) ;
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge( true ) ;
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease() ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() )
                    {
                        SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetail           = true ;
                        // Only the hand card at Param1 is permitted for the detail view, and 100
                        // is written as the unit permit.
                        SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetailHandPermit = m_Event.Param1 ;
                        SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetailUnitPermit = 100 ;
                        // The card is read from Hands at this moment, not in Entry, so the cursor
                        // follows whichever card holds index Param1 when the text ends.
                        SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.CardLarge_Tap , SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.Hands[m_Event.Param1].gameObject ) ;
                        m_DirectionState = EDirectionState.Urged ;
                    }
                    break ;

                case EDirectionState.Urged:
                    // Finishes on the first call where the view reports open, including a view
                    // that was already open.
                    if( m_Detail.IsOpen() ) { m_DirectionState = EDirectionState.End ; }
                    break ;

                case EDirectionState.End:
                    // Sets both permits back to -1 and turns CardDetail off, undoing the Actis
                    // settings.
                    SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetailHandPermit = -1 ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetailUnitPermit = -1 ;
                    SingletonMonoBehaviour<FunctionLockController>.Instance.CardDetail           = false ;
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
