namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// DOBランクのインターフェース定義
	/// </summary>
	public interface IDobRank {
		/// <summary>
		/// A rank applies from MinPoint up; ApMultiplier scales the AP earned.
		/// </summary>
		string Id { get; }              // ランクID
		int MinPoint { get; }           // 最小ポイント数
		float ApMultiplier { get; }     // AP倍率

	}
}
