/*
 * Shows one tutorial text and waits for it to finish, with no cursor, lock or battle change.
 * Direction steps through Start, Actis and End on successive Exec calls. Start hands Text and
 * PrevTextClear to TutorialController, Actis polls IsEnd, and End returns true. Exec also finishes
 * as soon as the battle phase is End, and Leave hides the cursor when CursorClear is set.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// テキストのみ表示する演出
    /// </summary>
    public class TutorialEventTextOnly : BaseBattleAction
    {
        /// <summary>
        /// Never moves backwards; once End is reached, every later Direction call returns true.
        /// </summary>
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventTextOnly(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                // The third argument is fixed to true here, whereas the timer and urge events pass
                // true only for non-empty Text.
                case EDirectionState.Start:
                    SingletonMonoBehaviour<TutorialController>.Instance.SetActis( m_Event.Text , m_Event.PrevTextClear , true ) ;
                    m_DirectionState = EDirectionState.Actis ;
                    break ;

                case EDirectionState.Actis:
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
