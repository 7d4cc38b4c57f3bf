/*
 * Shows a tutorial text and points a tracking cursor at one of the player's own field units, with
 * the hand locked until the text has finished. Exec drives the private Direction state machine one
 * step per call. Start shows the text, locks the hand and attaches the cursor; Actis waits for
 * TutorialController.IsEnd; End releases the hand lock and reports completion. Exec returns true
 * at once when the battle phase is End, so Direction is not run in that case. Leave hides the
 * cursor only when the event's CursorClear flag is set.
 */
namespace Battle
{
    /// <summary>
    /// 特定ユニットが強調表示される演出
    /// </summary>
    public class TutorialEventEmphasisUnitLv : BaseBattleAction
    {
        /// <summary>
        /// Moves from Start to Actis to End, one step per Exec call, so the event needs at least
        /// three calls to finish.
        /// </summary>
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventEmphasisUnitLv(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                    // Param1 indexes the player's own Field.Units and is read here rather than in
                    // Entry, so the target is whichever unit holds that index when Start runs.
                    // LvUnit is the resource handed to the tracking cursor.
                    SingletonMonoBehaviour<TutorialController>.Instance.SetCursorTracking( TutorialResource.ERes.LvUnit , SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.Units[m_Event.Param1].UI.gameObject ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.End ; }
                    break ;

                case EDirectionState.End:
                    // Pairs with HandLockNormal(true) from Start, so the hand stays locked for the
                    // whole time the text is shown.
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
