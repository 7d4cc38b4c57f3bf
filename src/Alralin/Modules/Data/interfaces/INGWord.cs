/*
 * Entry with an id, a word text and a descriptive comment.
 */
namespace Alralin.Modules.Data.interfaces {
	public interface INGWord {
		int Id { get; }
		string Text { get; }
		string Description { get; } // コメント
	}
}
