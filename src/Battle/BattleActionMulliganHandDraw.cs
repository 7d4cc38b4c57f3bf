/*
 * Replaces a player's opening hand for a mulligan. Entry chooses self or opponent by comparing the
 * action's player index with the self player's index, clears that hand, and refreshes the library
 * and cemetery. Exec draws the server's card list and aligns the hand in one call. Leave reapplies
 * the server's hand parameters for replay redraws.
 */
using UnityEngine;

namespace Battle
{
	public class BattleActionMulliganHandDraw : BaseBattleAction
	{
		private Server.ActionInfoMulliganHandDraw m_Info;
		private PlayerController	 m_Player;

		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionMulliganHandDraw( Server.ActionInfoMulliganHandDraw info )
		{
			m_Info = info;
		}
		
		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// マリガンは全員同じタイミング
			bool isPlayerSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			// GetPlayer(true) gives the self player; false gives the opponent.
			m_Player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( isPlayerSelf );
			
			// マリガンなのでカードを引く前に手札のカードを削除しておく
			m_Player.Hands.Clear();

			// ライブラリパラメータ更新
			m_Player.Library.ParameterUpdate( m_Info.LibraryInfo );
			// 墓場パラメータ更新
			m_Player.Cemetery.ParameterUpdate( m_Info.CemeteryInfo );

			return true;
		}

		protected override bool Exec()
		{
			// カードドロー
			m_Player.DrawCards( m_Info.DrawCardList );
			
			// マリガンなのでパラメータを見ずにドローしたカードの情報を使って作成
			m_Player.Hands.AlignCards();

			return true;
		}

		protected override bool Leave()
		{
			// リプレイ用ロジック。ReDrawのためにパラメータやり直し
			m_Player.Hands.ParameterUpdate( m_Info.HandInfo );
			return true;
		}
	}
}
