/*
 * Shows tutorial text on the result screen after moving the tutorial controller under the screen
 * layer. Direction runs Start, Actis and End across Exec calls and completes once
 * TutorialController.IsEnd reports that the text is done. Unlike the other events, Exec here does
 * not check for the End battle phase, so finishing always depends on the text ending. Leave hides
 * the cursor when CursorClear is set.
 */
using UnityEngine ;

namespace Battle
{
    /// <summary>
    /// リザルト時のテキスト表示演出
    /// </summary>
    public class TutorialEventResult : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventResult(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
        // エントリ時処理
        protected override bool Entry() { return true ; }
        // 動作時処理
        protected override bool Exec() { return Direction() ; }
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
                // The controller transform is reparented under the LayerScreen object before the
                // text is set, and this class never moves it back. Transform.SetParent with one
                // argument keeps the world position.
                case EDirectionState.Start:
                    // リザルトのキャンバス化対応
                    SingletonMonoBehaviour<TutorialController>.Instance.transform.SetParent( BattleObjects.Get<Transform>( EObject.LayerScreen ) ) ;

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
