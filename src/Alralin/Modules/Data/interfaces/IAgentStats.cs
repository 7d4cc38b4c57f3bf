namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// エージェント統計のインターフェース定義
	/// </summary>
	public interface IAgentStats {
		/// <summary>
		/// エージェントID
		/// </summary>
		int AgentId { get; }

		/// <summary>
		/// 使用数
		/// </summary>
		int Usage { get; }

		/// <summary>
		/// 勝利数
		/// </summary>
		int Win { get; }
	}
}
