/*
 * After checking both LPs, switches the game to the result phase and queues a KO result task if
 * either player is at 0 LP; otherwise it does nothing.
 */
using Battle.Server.Ability;

namespace Battle.Server
{
	public class ServerTaskCheckKO : ServerTaskBase
	{
		public ServerTaskCheckKO()
		{
		}

		protected override bool Entry()
		{
			return true;
		}

		protected override bool Exec()
		{
			// KO
			if ((BattleServer.Instance.BattleInfo.FirstPlayerInfo.Lp == 0) || 
				(BattleServer.Instance.BattleInfo.SecondPlayerInfo.Lp == 0))
			{
				// ゲームが終わって点数表示になる
				BattleServer.Instance.BattleInfo.ProgressInfo.SetGameState(EGamePhase.Result);

				// 場合によってはLP0の方が勝利なのでKOでは判定せず、結果画面を呼んでから演出で判定する
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskResult(ResultType.KO));
			}
			return true;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
