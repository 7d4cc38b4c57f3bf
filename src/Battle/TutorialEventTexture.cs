/*
 * Shows a tutorial text and completes when TutorialController reports that it has ended; nothing
 * else in the battle is changed. Each Exec call runs one Direction step. Start sets the text,
 * Actis polls IsEnd, and End returns true. The End battle phase makes Exec return true without
 * running Direction, and Leave hides the cursor when CursorClear is set.
 */
namespace Battle
{
    /// <summary>
    /// テキスト表示演出
    /// </summary>
    public class TutorialEventTexture : BaseBattleAction
    {
        /// <summary>
        /// Start runs only once, because it moves straight to Actis in the same call.
        /// </summary>
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventTexture(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                    // Waits as many calls as needed; the switch to End takes effect on the next
                    // call, which then returns true.
                    if( SingletonMonoBehaviour<TutorialController>.Instance.IsEnd() ){ m_DirectionState = EDirectionState.End ; }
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
            End ,       // 終了
        }
    }
}
