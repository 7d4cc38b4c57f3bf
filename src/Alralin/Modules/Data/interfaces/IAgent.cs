/*
 * Read-only agent data: id, name, characteristic text and three icon file names.
 */
namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// Agent取得のインターフェース
	/// </summary>
	public interface IAgent {
		int Id { get; }
		string Name { get; }
		string Characteristic { get; }
		string IconFilename { get; }
		string FaceIconFileName { get; }
		string DeckListIconFileName { get; }
	}
}
