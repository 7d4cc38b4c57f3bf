/*
 * Shows tutorial text. Once the text has ended, it refreshes one player's hand from the
 * server-side battle data and plays a joker effect on the first joker card in that hand. Direction
 * steps through Start, Actis and End across Exec calls. The hand update, the decide sound and the
 * move to End all happen in the single call where TutorialController.IsEnd first reports true.
 * Param1 selects the side: 0 uses MyPlayer with PlayerSelf, and 1 uses OpponentPlayer with
 * PlayerOpponent. Exec stops early when the battle phase is End, and Leave hides the cursor only
 * if CursorClear is set.
 */
using UnityEngine ;
using Alralin.Modules.StaticData.Types ;

namespace Battle
{
    /// <summary>
    /// ジョーカーカードを更新する演出
    /// </summary>
    public class TutorialEventJokerCostDown : BaseBattleAction
    {
        private EDirectionState m_DirectionState = EDirectionState.Start;       // 演出ステート
        private TutorialDefine.BaseEventInfo m_Event = null;

        // コンストラクタ
        public TutorialEventJokerCostDown(TutorialDefine.BaseEventInfo e){ m_Event = e ; }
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
                        // Any Param1 other than 0 or 1 updates no hand, but the sound still plays
                        // and the state still moves to End.
                        if     ( m_Event.Param1 == 0 ){ UpdateJokerCard( Battle.Server.BattleServer.Instance.BattleInfo.MyPlayer       , SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf ) ; }
                        else if( m_Event.Param1 == 1 ){ UpdateJokerCard( Battle.Server.BattleServer.Instance.BattleInfo.OpponentPlayer , SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent ) ; }
                        SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kDecide ) ;
                        m_DirectionState = EDirectionState.End ;
                    }
                    break ;

                case EDirectionState.End: return true ;
            }
            return false ;
        }

        // ==================================================================================================================================
        // 手札を更新してジョーカーに演出を付ける
        private void UpdateJokerCard( Battle.Server.ServerPlayerInfo server , PlayerController client )
        {
            // Runs before the scan, so the loop reads the hand after ParameterUpdate has applied
            // server.HandInfo.
            client.Hands.ParameterUpdate( server.HandInfo ) ;
            // The loop stops at the first card whose category is Joker. For a hand of [non-joker,
            // joker, joker], only index 1 gets the effect; a hand with no joker gets no effect at
            // all.
            for( int i = 0 ; i < client.Hands.Hands.Count ; i ++ )
            {
                if( client.Hands.Hands[i].CardInfo.BaseCardInfo.Category == CardCategory.Joker )
                {
                    HandCardController card = client.Hands.Hands[i] ;
                    // The effect is placed at the card's current world position and sized by the
                    // hand's CardScale.
                    Vector3            pos  = card.transform.position ;
                    SingletonMonoBehaviour<UIEffectManager>.Instance.SetJokerDrawEffect( card , pos , client.Hands.CardScale ) ;
                    break ;
                }
            }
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
