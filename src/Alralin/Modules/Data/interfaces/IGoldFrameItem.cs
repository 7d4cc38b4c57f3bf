/*
 * Gold frame item with a string id, an icon id and a name.
 */
namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 金枠アイテムのインターフェース
	/// </summary>
	public interface IGoldFrameItem {
		string Id { get; }
		int IconId { get; }
		string Name { get; }

	}
}
