/*
 * Shows tutorial text, lifts the close lock on the card detail view and waits until that view is
 * closed. Entry fetches the CardDetailController. Start shows the text and calls
 * SetIsCloseLock(false); Actis waits for TutorialController.IsEnd; Urged polls IsOpen until it
 * returns false; End returns true. This clears the close lock that
 * TutorialEventUrgedHandCardDetail sets to true. Exec returns early once the battle phase is End.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// カード詳細を閉じるよう促す演出
    /// </summary>
    public class TutorialEventUrgedCardDetailClose : BaseBattleAction
    {
        private EDirectionState         m_DirectionState = EDirectionState.Start ;       // 演出ステート
        private TutorialDefine.BaseEventInfo    m_Event = null ;
        private CardDetailController    m_Detail = null ;

        // コンストラクタ
        public TutorialEventUrgedCardDetailClose( TutorialDefine.BaseEventInfo e ) { m_Event = e ; }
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
                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , m_Event.Text != string.Empty ) ;
                    // The lock is cleared in the first call, before Actis starts waiting on the
                    // text.
                    m_Detail.SetIsCloseLock( false ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.Urged ; }
                    break ;

                case EDirectionState.Urged: 
                    // If the view is already closed when Urged runs, the state moves to End in
                    // that call and the event finishes on the next one.
                    if( m_Detail.IsOpen() == false ) { m_DirectionState = EDirectionState.End ; }
                    break ;

                case EDirectionState.End: return true ;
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
