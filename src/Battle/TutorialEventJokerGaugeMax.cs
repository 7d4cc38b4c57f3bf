/*
 * Shows tutorial text. When the text ends, it pushes a joker value with power 100 to one player's
 * joker display. Direction moves through Start, Actis and End over successive Exec calls, and the
 * update happens in the call where TutorialController.IsEnd first returns true. Param1 0 targets
 * MyPlayer with PlayerSelf and 1 targets OpponentPlayer with PlayerOpponent; any other value only
 * moves the state to End. Exec finishes at once if the battle phase is End, and Leave hides the
 * cursor when CursorClear is set.
 */
namespace Battle
{
    /// <summary>
    /// ジョーカーゲージを最大にする演出
    /// </summary>
    public class TutorialEventJokerGaugeMax : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventJokerGaugeMax(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() )
                    {
                        if     ( m_Event.Param1 == 0 ){ UpdateJokerMax( Battle.Server.BattleServer.Instance.BattleInfo.MyPlayer       , SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf ) ; }
                        else if( m_Event.Param1 == 1 ){ UpdateJokerMax( Battle.Server.BattleServer.Instance.BattleInfo.OpponentPlayer , SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent ) ; }
                        m_DirectionState = EDirectionState.End ;
                    }
                    break ;

                case EDirectionState.End: return true ;
            }
            return false ;
        }

        // ==================================================================================================================================
        // ジョーカーゲージを最大で更新
        private void UpdateJokerMax( Battle.Server.ServerPlayerInfo server , PlayerController client )
        {
            // A new JokerInfo is filled from the server's JokerInfo through Convert. The power
            // override therefore goes onto this new object; this method does not assign it to
            // server.JokerInfo.
            JokerInfo info = new JokerInfo() ;
            info.Convert( server.JokerInfo ) ;
            // 100 is written whatever power the server reported.
            info.SetJokerPower( 100 ) ;
            // Only the client-side Joker receives the overridden value, through ParameterUpdate.
            client.Joker.ParameterUpdate( info ) ;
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
