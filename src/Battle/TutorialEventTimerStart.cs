/*
 * Shows an optional tutorial text and sets the tutorial timer flag once the text has finished.
 * Direction moves through Start, Actis and End over Exec calls. FunctionLockController.Timer is
 * set to true only in the End step, after TutorialController.IsEnd has reported true. If the
 * battle phase is End, Exec returns true before Direction runs and Timer is left unchanged.
 * TutorialEventTimerStop is the counterpart that sets Timer to false.
 */
namespace Battle
{
    /// <summary>
    /// タイマーを開始する演出
    /// </summary>
    public class TutorialEventTimerStart : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventTimerStart(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                    // The third argument is false when Text equals string.Empty and true
                    // otherwise.
                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , m_Event.Text != string.Empty ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.End ; }
                    break ;

                case EDirectionState.End:
                    // Set in End rather than at Start, so Timer keeps its previous value while the
                    // text is shown.
                    SingletonMonoBehaviour<FunctionLockController>.Instance.Timer = true ;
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
