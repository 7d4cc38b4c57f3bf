/*
 * Shows a tutorial text and attaches a tracking cursor to one of the player's own field units,
 * with the hand locked while the text is on screen. Direction advances one state per Exec call.
 * Start sets the text, the hand lock and the cursor; Actis polls TutorialController.IsEnd; End
 * releases the lock and returns true. When the battle phase is End, Exec returns true without
 * calling Direction. Leave hides the cursor if CursorClear is set.
 */
namespace Battle
{
    /// <summary>
    /// 特定ユニットが強調表示される演出
    /// </summary>
    public class TutorialEventEmphasisUnitNoAttack : BaseBattleAction
    {
        /// <summary>
        /// Only moves forward, Start then Actis then End. Once End is reached, each later Direction
        /// call returns true.
        /// </summary>
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventEmphasisUnitNoAttack(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry() { return true ; }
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
                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , true ) ;
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal( true ) ;
                    // The unit is taken from Field.Units[Param1] at the moment Start runs.
                    // BattleIcon is the resource given to the tracking cursor; that resource is
                    // the only difference from the Lv emphasis event.
                    SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.BattleIcon , SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1].UI.gameObject ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.End ; }
                    break ;

                case EDirectionState.End: 
                    // Undoes the HandLockNormal(true) from Start, only after IsEnd has reported
                    // that the text is done.
                    SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease() ;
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
            End ,       // 終了
        }
    }
}
